/// <summary>
/// Property codes with explicit values; Exp is declared last but equals 13.
/// </summary>
public enum PropertyType
{
	oilDrum = 9,
	military,
	diamonds,
	honor = 15,
	blood = 18,
	n2o,
	quickReload,
	addFirepower,
	Exp = 13
}
