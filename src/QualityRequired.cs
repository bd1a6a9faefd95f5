/// <summary>
/// The lowest Unity quality level an effect needs to be shown; compared with
/// QualitySettings.GetQualityLevel(), numbered like GameQualityLevel.
/// </summary>
public enum QualityRequired
{
    Fastest = (int)GameQualityLevel._Fastest,
    Fast = (int)GameQualityLevel.Fast,
    Simple = (int)GameQualityLevel._Simple,
    Good = (int)GameQualityLevel.Good,
    Beautiful = (int)GameQualityLevel._Beautiful,
    Fantastic = (int)GameQualityLevel.Fantastic
}
