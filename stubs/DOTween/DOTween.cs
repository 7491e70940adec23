// Stand-in for the DOTween tweening library, written from the game's calls. No art is drawn, so tweens have
// nothing to animate.
namespace DG.Tweening
{
    public static class DOTween
    {
        public static bool initialized { get; private set; }
        public static void Init() { initialized = true; }
    }
}
