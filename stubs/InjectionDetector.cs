// Stand-in for the anti-cheat toolkit's injection detector, which is not rebuilt: it checks nothing.
namespace CodeStage.AntiCheat.Detectors
{
    public static class InjectionDetector
    {
        public static void StartDetection(System.Action p_onDetected)
        {
        }
    }
}
