// The player, as ItemManager.GetUser gives it: the equipped car is GamePreferences.UserCarIndex.
public class GameUser
{
    public int GetCarIndex()
    {
        return GamePreferences.Instance.UserCarIndex;
    }

    public void SetCarIndex(int carIndex)
    {
        GamePreferences.Instance.UserCarIndex = carIndex;
    }
}
