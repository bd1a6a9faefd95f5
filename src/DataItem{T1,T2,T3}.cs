/// <summary>
/// A mutable triple of values kept in lists and found by its first values, e.g. a ladder player's
/// server index, team and death count.
/// </summary>
public class DataItem<T1, T2, T3>
{
    public DataItem(T1 item, T2 item1, T3 item2)
    {
        Item = item;
        Item1 = item1;
        Item2 = item2;
    }

    public T1 Item { get; set; }

    public T2 Item1 { get; set; }

    public T3 Item2 { get; set; }
}
