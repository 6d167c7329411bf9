// One row of the Item table.
public class ItemInfo
{
    public int ItemID;
    public string ItemName;
    public string ItemTexName;
}
