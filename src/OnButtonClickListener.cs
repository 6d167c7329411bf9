/// <summary>
/// Receives a button click identified by both a name and an integer id.
/// </summary>
public interface OnButtonClickListener
{
    void OnButtonClick(string buttonName, int buttonId);
}
