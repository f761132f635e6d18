/// <summary>
/// Mutable pair of ints for grid coordinates and objective presets; prints as {x,y}.
/// </summary>
public struct IntInt
{
    public int x;
    public int y;

    public IntInt(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public override string ToString()
    {
        return "{" + x.ToString() + "," + y.ToString() + "}";
    }
}
