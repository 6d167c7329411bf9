// The settings dialog of the state UI, opened by UIStateManager.ShowDialog under this name.
public static class DialogSettings
{
    public const string DialogName = "DialogSettings";
}
