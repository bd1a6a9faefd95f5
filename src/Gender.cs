/// <summary>
/// Gender codes: UNKNOW 0 as the default, MALE 1, FEMALE 2.
/// </summary>
public enum Gender
{
	UNKNOW,
	MALE,
	FEMALE
}
