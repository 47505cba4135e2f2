namespace GameBasic
{
	/// <summary>
	/// A helper class to count the fps of the current game.
	/// </summary>
	public class FPSCounter
	{
        /// <summary>
        /// Update the fps every 0.25 second by default
        /// </summary>
        public const float DEFAULT_REFRESH_TIME = 0.25f;
        private TimedAction updater;

		public int fps;
		
		public FPSCounter ()
		{
			fps = 0;
			int frameRendered = 0;
			float time = UnityEngine.Time.realtimeSinceStartup;
			updater = new TimedAction (()=>{
				//read now time, then subtract the last counted time
				float deltaTime = UnityEngine.Time.realtimeSinceStartup - time;
				// A zero or negative elapsed time falls back to the interval, which avoids
				// dividing by zero.
				deltaTime = deltaTime <= 0 ? updater.interval : deltaTime;
				//subtract the frame rendered 
				fps = (int)((UnityEngine.Time.renderedFrameCount - frameRendered)/deltaTime);
				
				//set the frame and time
				time = UnityEngine.Time.realtimeSinceStartup;
				frameRendered = UnityEngine.Time.renderedFrameCount;
			},0,DEFAULT_REFRESH_TIME);
			updater.Start();
		}

        public float UpdateInterval{
            get{
                return updater.interval;
            }
            set{
                updater.interval = value;
            }
        }
	
		/// <summary>
		/// Must be called every frame, or fps is never recalculated.
		/// </summary>
		public void Update ()
		{
            updater.Update();
		}
	}
}
