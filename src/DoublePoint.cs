/// <summary>
/// A mutable pair of values of any two types, set by the constructor.
/// </summary>
public class DoublePoint<T1, T2>
{
    public T1 item1;
    public T2 item2;

    public DoublePoint(T1 item1, T2 item2)
    {
        this.item1 = item1;
        this.item2 = item2;
    }
}
