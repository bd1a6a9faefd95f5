/// <summary>
/// ISkill with an added Fire overload that takes a long aimed-user ID.
/// </summary>
public interface ITechSkill : ISkill
{
	void Fire(long aimedUser);
}
