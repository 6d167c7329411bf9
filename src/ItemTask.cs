// An achievement: id_big is its kind (6 special, 1 or more a money target, 0 otherwise), count the
// target and reward the money given when it is collected.
public class ItemTask
{
    public int id;
    public int id_big;
    public int count;
    public int reward;
}
