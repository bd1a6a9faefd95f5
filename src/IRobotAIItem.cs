/// <summary>
/// An IAI that also holds a settable reference to its RobotAIManager.
/// </summary>
public interface IRobotAIItem : IAI
{
	RobotAIManager RobotAIManager { get; set; }
}
