/// <summary>
/// Module IDs: shop 1, VIP 2, Oil 11, FirstCharge 12; zero has no name.
/// </summary>
public enum Module
{
	shop = 1,
	VIP,
	Oil = 11,
	FirstCharge
}
