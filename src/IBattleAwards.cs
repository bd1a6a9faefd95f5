/// <summary>
/// Battle award data that exposes a single success flag.
/// </summary>
public interface IBattleAwards
{
	bool IsSuccess { get; }
}
