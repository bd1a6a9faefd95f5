/// <summary>
/// Chat window placement: None 0, StartMenu 1, TeamMatch 2.
/// </summary>
public enum SmallChatWindowType
{
	None,
	StartMenu,
	TeamMatch
}
