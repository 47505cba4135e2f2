// Stands in for the DragonBones runtime's AnimationState: one playing animation, its time, play
// count and speed; it sends the frame events it passes.
namespace DragonBones
{
    public class AnimationState
    {
        public float timeScale = 1;
        public readonly string name;
        public readonly AnimationData animationData;
        public readonly int playTimes;
        readonly Armature _armature;
        bool _playing = true;
        bool _completed;
        bool _started;
        /// <summary>Seconds played since the start, over all loops.</summary>
        float _time;

        internal AnimationState(Armature armature, string name, AnimationData data, int playTimes)
        {
            _armature = armature;
            this.name = name;
            animationData = data;
            this.playTimes = playTimes;
        }

        public bool isPlaying { get { return _playing && !_completed; } }
        public float totalTime { get { return animationData != null ? animationData.duration : 0; } }

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }

        internal void AdvanceTime(float passedTime)
        {
            if (!isPlaying) return;
            float d = totalTime;
            float from = _time;
            bool first = !_started;
            _started = true;
            _time += passedTime * timeScale;
            float end = playTimes > 0 ? playTimes * d : float.MaxValue;
            bool complete = _time >= end;
            if (complete) _time = end;
            if (d > 0)
            {
                // Only frame events are sent here. The DragonBones runtime also sends start,
                // loop-complete and complete events from its animation state, and this stub never
                // dispatches them.
                for (int loop = (int)(from / d); loop * d <= _time && isPlaying; loop++)
                {
                    foreach (var frame in animationData.frames)
                    {
                        float t = loop * d + frame.position;
                        if ((t > from || (first && t == from)) && t <= _time && t < end)
                        {
                            foreach (var e in frame.events)
                            {
                                if (isPlaying) Dispatch(e.name);
                            }
                        }
                    }
                }
            }
            if (complete && isPlaying) _completed = true;
        }

        void Dispatch(string eventName)
        {
            _armature.proxy.DispatchDBEvent(EventObject.FRAME_EVENT, new EventObject { name = eventName });
        }
    }
}
