/*
 * Base for input buttons: subclasses report raw Down, Active and Up, and the lowercase properties
 * gate them with enabled.
 */
using System;

namespace GameBasic.IO
{
	/// <summary>
	/// 一个抽象的按键类允许你使用一个公共的接口与按键进行交互
	/// </summary>
	public abstract class AbstractButton
	{
		public string name = null;
		
		/// <summary>
		/// 按钮是否按下
		/// </summary>
		public abstract bool Down();
		
		/// <summary>
		/// 按钮是否已经按下,并且还没有松开
		/// </summary>
		public abstract bool Active();

		/// <summary>
		/// 按钮是否松开
		/// </summary>
		public abstract bool Up();
		
		public Func<bool> enabled = ConstValue.TRUE;
		
		public bool down {
			get {
				// The && short-circuits, so a disabled button never queries its input and reports
				// false.
				return enabled() && Down();
			}
		}
		
		public bool active {
			get {
				return enabled() && Active();
			}
		}

		public bool up {
			get {
				return enabled() && Up();
			}
		}

		public virtual void Update(){
		}
	}
}
