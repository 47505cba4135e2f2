// Stands in for Unity Standard Assets' BloomOptimized image effect: a camera Behaviour whose
// settings the game writes; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : UnityEngine.MonoBehaviour
    {
        public float threshold;
        public float intensity;
        public float blurSize;
        public int blurIterations;
    }
}
