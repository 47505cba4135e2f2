/*
 * Reads a named button's pressed, held and released states from TeamUtility's InputManager for
 * player one, and keeps the base class's empty Update.
 */
using TeamUtility.IO;

namespace GameBasic.IO
{
	public class SimpleButton : AbstractButton
	{
		public SimpleButton ()
		{
			
		}

		public SimpleButton (string name)
		{
			this.name = name;
		}

		public override bool Down ()
		{
			return TeamUtility.IO.InputManager.GetButtonDown (name, PlayerID.One);
		}

		public override bool Active ()
		{
			return TeamUtility.IO.InputManager.GetButton (name, PlayerID.One);
		}

		public override bool Up ()
		{
			return TeamUtility.IO.InputManager.GetButtonUp (name, PlayerID.One);
		}
	}
}
