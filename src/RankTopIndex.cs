/// <summary>
/// The three top ranking places, shown with medals.
/// </summary>
public enum RankTopIndex
{
    TopOne = 1,
    TopTwo = 2,
    TopThere = 3
}
