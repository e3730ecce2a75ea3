/// <summary>
/// Grid coordinate with value equality: points with the same X and Y compare equal and hash alike,
/// which lets them serve as dictionary keys during path search. The hash mixes X and Y with fixed
/// multipliers, and ToString gives P(x, y).
/// </summary>
public class Point
{
    public int X { get; set; }
    public int Y { get; set; }

    public Point(int x, int y)
    {
        X = x;
        Y = y;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (obj is Point pointObj)
        {
            return this.X == pointObj.X && this.Y == pointObj.Y;
        }

        return false;
    }

    public override int GetHashCode()
    {
        unchecked // Allow arithmetic overflow, numbers will just "wrap around"
        {
            int hashCode = 6949;
            hashCode = (hashCode * 7907) + X.GetHashCode();
            return (hashCode * 7907) + Y.GetHashCode();
        }
    }

    public override string ToString()
    {
        return "P(" + this.X + ", " + this.Y + ")";
    }
}
