/// <summary>
/// A metal map prop (a fence or railing): a tank scraping along it throws sparks from a
/// "MetalParticleEmitter" at the contact point (MapItemBebaviour.OnMapItemCollisionStay).
/// </summary>
public class MapFreeseItem : MapEffBase
{
}
