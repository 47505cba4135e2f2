// Stand-in for the Unity engine's per-frame upkeep of the input device and of the clock that
// legacy animations and particle systems play by. The engine's loop calls it.

namespace UnityEngine
{
    internal static class Upkeep
    {
        /// <summary>Scaled game seconds that animations and particle systems have played.</summary>
        internal static float playTime;

        /// <summary>At the start of each frame, after Time has advanced and before any script.</summary>
        internal static void BeginFrame()
        {
            playTime += Time.deltaTime;
            InputDevice.NextFrame();
        }

        internal static void Reset()
        {
            playTime = 0;
            InputDevice.Reset();
            AudioListener.volume = 1f;
            AudioListener.pause = false;
        }
    }
}
