/// <summary>
/// A mutable pair of values kept in lists and found by its first value, e.g. a room id with the
/// time its invite was shown.
/// </summary>
public class DataItem<T1, T2>
{
    public DataItem(T1 item, T2 item1)
    {
        Item = item;
        Item1 = item1;
    }

    public T1 Item { get; set; }

    public T2 Item1 { get; set; }
}
