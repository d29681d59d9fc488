/// <summary>
/// One seed duck as the settings screens edit it. priorities[i] is the row that priority button i
/// stands in, top first.
/// </summary>
public class DuckTraits
{
    public int bodySize;
    public int agilityGround;
    public int agilityWater;
    public int agilityAir;
    public int parenting;
    public int diseaseResist;
    public bool insectDigestion;
    public bool plantDigestion;
    public bool huddle;
    public int[] priorities;
}
