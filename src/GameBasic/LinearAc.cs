using System;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// 线性加减速: a speed that rises to max in acTime while aclering and falls to 0 in dcTime
	/// otherwise, e.g. max 10 and acTime 0.5 add 20 per second. A time of 0 jumps at once.
	/// </summary>
	[Serializable]
	public class LinearAc
	{
		public float value;// 当前速度
		public float max;
		public float acTime;// 加速时间
		public float dcTime;// 减速时间
		public bool aclering;// 是否加速

		public void Update()
		{
			float dt = Time.deltaTime;
			if (aclering)
			{
				value = acTime > 0f ? Mathf.Min(value + max * dt / acTime, max) : max;
			}
			else
			{
				value = dcTime > 0f ? Mathf.Max(value - max * dt / dcTime, 0f) : 0f;
			}
		}

		public void Stop()
		{
			value = 0f;
		}

		public void Set(float max, float acTime, float dcTime)
		{
			this.max = max;
			this.acTime = acTime;
			this.dcTime = dcTime;
		}

		public void Set(float value, float max, float acTime, float dcTime)
		{
			this.value = value;
			Set(max, acTime, dcTime);
		}

		public void Apply(LinearSpeedSetting setting)
		{
			Set(setting.max, setting.acTime, setting.dcTime);
			if (setting.applyStartSpeed)
			{
				value = setting.startSpeed;
			}
		}
	}
}
