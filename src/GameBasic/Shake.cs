using System;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// 震动: moves a transform by a random offset each frame that fades out over the duration,
	/// then puts it back. The offset is added to the local position, so the transform can move
	/// meanwhile. The owner calls Update every frame.
	/// </summary>
	[Serializable]
	public class Shake
	{
		[Serializable]
		public class Properties
		{
			public float duration = 0.3f;
			public float amplitude = 0.2f;// 最大偏移
		}

		public Properties properties = new Properties();

		Transform target;
		Properties current;
		float time;
		Vector3 offset;

		public void Start(Transform target)
		{
			Start(target, properties);
		}

		/// <summary>
		/// A shake still running is ended first, so its offset is removed.
		/// </summary>
		public void Start(Transform target, Properties properties)
		{
			if (IsRunning())
				this.target.localPosition -= offset;
			offset = Vector3.zero;
			this.target = target;
			current = properties;
			time = 0f;
		}

		public void Update()
		{
			if (!IsRunning())
				return;

			time += Time.deltaTime;
			Vector3 next = Vector3.zero;
			if (time < current.duration)
			{
				float a = current.amplitude * (1f - time / current.duration);
				next = new Vector3(UnityEngine.Random.Range(-a, a), UnityEngine.Random.Range(-a, a), 0f);
			}
			target.localPosition += next - offset;
			offset = next;
			if (time >= current.duration)
				target = null;
		}

		public bool IsRunning()
		{
			return target != null;
		}
	}
}
