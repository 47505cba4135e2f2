/*
 * Combines buttons with OR: the group is down, active or up when any member's enabled-gated state
 * is.
 */
using System.Linq;
using System.Collections.Generic;

namespace GameBasic.IO
{
	/// <summary>
	/// 用多个按键组成一个新的按键
	/// </summary>
	public class ButtonGroup : AbstractButton
	{
		public List<AbstractButton> buttons = new List<AbstractButton>();

		public ButtonGroup (params AbstractButton[] buttons)
		{
			// Takes the first button's name, so at least one button must be passed or indexing
			// throws.
			name = buttons [0].name;
			this.buttons.AddRange (buttons);
		}

		/// <summary>
		/// 按键是否一直按下
		/// </summary>
		public override bool Active ()
		{
			return buttons.Any (b => b.active);
		}

		/// <summary>
		/// 按键是否按下
		/// </summary>
		public override bool Down ()
		{
			return buttons.Any (b => b.down);
		}
		/// <summary>
		/// 按键是否松开
		/// </summary>
		public override bool Up ()
		{
			return buttons.Any (b => b.up);
		}

		public void Add (AbstractButton button)
		{
			buttons.Add (button);
		}

		public override void Update ()
		{
			foreach (var button in buttons) {
				// Forwards Update so that members such as axis buttons sample their input.
				button.Update ();
			}
		}
	}
}
