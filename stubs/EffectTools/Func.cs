// Stand-in for the EffectTools effect library: only the delegate type the game names.
namespace EffectTools.Common
{
    /// <summary>The library's own one-argument function delegate.</summary>
    public delegate TResult Func<in T, out TResult>(T arg);
}
