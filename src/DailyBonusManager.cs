// The daily bonus dialog of the state UI, opened by UIStateManager.ShowDialog under this name.
public static class DailyBonusManager
{
    public const string DialogName = "DialogDailyBonus";
}
