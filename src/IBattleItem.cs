/// <summary>
/// Battle object that reports through IsAimAble whether it can be aimed at.
/// </summary>
public interface IBattleItem
{
	bool IsAimAble();
}
