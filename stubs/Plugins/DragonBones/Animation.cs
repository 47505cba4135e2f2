// Stands in for the DragonBones runtime's Animation: plays one animation state at a time on an
// armature, by name, and advances it with the armature's clock.
using System.Collections.Generic;

namespace DragonBones
{
    public class Animation
    {
        public float timeScale = 1;
        readonly Armature _armature;
        AnimationState _lastState;

        internal Animation(Armature armature)
        {
            _armature = armature;
        }

        public Dictionary<string, AnimationData> animations { get { return _armature.armatureData.animations; } }
        public AnimationState lastAnimationState { get { return _lastState; } }

        /// <summary>
        /// Starts the named animation from its beginning, replacing the current one. playTimes -1
        /// takes the animation's own count, 0 loops forever. Returns null for a name the armature
        /// does not have; an armature without data is a blank placeholder that plays any name for
        /// zero seconds. The fade itself is only looks and is not modelled.
        /// </summary>
        public AnimationState FadeIn(string animationName, float fadeInTime = -1, int playTimes = -1, int layer = 0, string group = null, AnimationFadeOutMode fadeOutMode = AnimationFadeOutMode.SameLayerAndGroup)
        {
            AnimationData data = null;
            if (_armature.armatureData.animations.Count > 0 && !_armature.armatureData.animations.TryGetValue(animationName, out data))
            {
                return null;
            }
            if (_lastState != null)
            {
                _lastState.Stop();
            }
            _lastState = new AnimationState(_armature, animationName, data, playTimes < 0 ? (data != null ? data.playTimes : 1) : playTimes);
            return _lastState;
        }

        /// <summary>Plays the named animation at once.</summary>
        public AnimationState Play(string animationName, int playTimes = -1)
        {
            return FadeIn(animationName, 0, playTimes);
        }

        internal void AdvanceTime(float passedTime)
        {
            if (_lastState != null)
            {
                _lastState.AdvanceTime(passedTime * timeScale);
            }
        }
    }
}
