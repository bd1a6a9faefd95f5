/// <summary>
/// The shield add-on: a shield model fitted in the tank's ShieldContainer. It has no action of its
/// own; like every add-on it is shown only while its owner is alive and visible.
/// </summary>
public class ShieldTechnical : TechnologyBaseInfo
{
}
