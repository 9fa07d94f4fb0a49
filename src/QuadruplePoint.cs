/// <summary>
/// A mutable holder of four values of any types, each a public field the constructor sets.
/// </summary>
public class QuadruplePoint<T1, T2, T3, T4>
{
    public T1 item1;
    public T2 item2;
    public T3 item3;
    public T4 item4;

    public QuadruplePoint(T1 item1, T2 item2, T3 item3, T4 item4)
    {
        this.item1 = item1;
        this.item2 = item2;
        this.item3 = item3;
        this.item4 = item4;
    }
}
