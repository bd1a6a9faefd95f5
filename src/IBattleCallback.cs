/// <summary>
/// Callback with a queue check, an Execute step and a completion hook.
/// </summary>
public interface IBattleCallback
{
	bool IsQueue();

	void Execute();

	void OnComplete();
}
