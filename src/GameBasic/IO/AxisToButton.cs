/*
 * Turns an analog axis into a button: each Update samples the axis, compares it to Valve, and
 * derives one-frame down and up edges from the change in on.
 */
using System;
using UnityEngine;

namespace GameBasic.IO
{
	/// <summary>
	/// 轮轴转换而成的按钮
	/// </summary>
	public class AxisToButton : AbstractButton
	{
		
		public const int STATE_OFF = 0;
		public const int STATE_DOWN = 0;
		public const int STATE_ACTIVE = 0;
		public const int STATE_UP = 0;
		
		/// <summary>
		/// Inputs the value.
		/// </summary>
		public Func<float> valueInput;
		
		/// <summary>
		/// 是否是负轴，方向为反
		/// </summary>
		public bool negative;
		
		/// <summary>
		/// 当前按键是否按下
		/// </summary>
		bool on;
		
		/// <summary>
		/// 当前按键首次从关闭切换到打开状态下
		/// </summary>
		bool isDown;
		
		/// <summary>
		/// 当前按键从打开状态切换到关闭状态下
		/// </summary>
		bool isUp;
		
		/// <summary>
		/// 知道当前按键被按下或松开,以及触发阀值。
		/// </summary>
		float _valve = 0.35f;
		
		public AxisToButton() {}
		
		public AxisToButton(string name){
			this.name = name;
		}
		
		public AxisToButton(string name, bool negative = false, float valve = 0.35f, Func<float> valueInput = null){
			//默认值0.35f估计UI界面，可以设置更高；游戏界面，可根据项目需要自行修改
			this.name = name;
			Valve = valve;
			this.negative = negative;
			this.valueInput = valueInput;
		}

		public float Valve {
			get {
				return _valve;
			}
			set {
				// Clamped to 0.1 through 1, so 0.05 becomes 0.1 and 2 becomes 1.
				_valve = Mathf.Clamp(value, 0.1f, 1);
			}
		}
		/// <summary>
		/// 设置按钮状态
		/// </summary>
		public override void Update ()
		{
			// While disabled, the edge flags keep their last values, but the public properties
			// still return false through enabled.
			if (!enabled())
				return;
			// A supplied valueInput replaces reading the named axis for player one.
			float value = (valueInput != null) ? valueInput() : TeamUtility.IO.InputManager.GetAxis (name, TeamUtility.IO.PlayerID.One);
			bool lastOn = on;
			if (negative)
				on = value <= -Valve;
			else
				on = value >= Valve;

			// With Valve 0.35, a previous value of 0.2 and a current value of 0.5 set isDown for
			// this Update only.
			isDown = !lastOn && on;

			isUp = lastOn && !on;
		}
		
		override public bool Down ()
		{
			return isDown;
		}
		
		override public bool Active ()
		{
			return on;
		}

		override public bool Up ()
		{
			return isUp;
		}
	}
}
