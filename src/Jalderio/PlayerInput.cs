/*
 * Turns input-manager axes and named buttons into player controls. Init, run by the constructor,
 * builds four buttons from the Horizontal and Vertical axes and three named buttons; Update
 * refreshes the clamped axis vector and the axis-derived buttons. Construction reads
 * GameMain.instance.player, so that instance and its player must already exist.
 */
using GameBasic.IO;
using TeamUtility.IO;
using UnityEngine;

namespace Jalderio {
    public class PlayerInput {
        
        public static string INPUT_CONFIG_PC = "KeyboardAndMouse";
        public static string INPUT_CONFIG_JOYSTICK = "Joystick";
        public static string INPUT_CONFIG_MOBILE = "Mobile";

        public static string HORIZONTAL = "Horizontal";
        public static string VERTICAL = "Vertical";
        public static string BTN_LEFT = "Left";
        public static string BTN_RIGHT = "Right";
        public static string BTN_UP = "Up";
        public static string BTN_DOWN = "Down";
        public static string BTN_JUMP = "Jump";
        public static string BTN_GRAB = "Grab";
        public static string BTN_SKILL_0 = "Skill_0";

        public Vector2 axis; 
        public AxisToButton btnLeft;
        public AxisToButton btnRight;
        public AxisToButton btnUp;
        public AxisToButton btnDown;
        public SimpleButton btnJump;
        public SimpleButton btnGrab;
        public SimpleButton btnSkill_0;

        private Player player;
        private bool jumpToggle = false;

        public PlayerInput()
        {
            Init();
        }

        public float Horizontal
        {
            get { return axis.x; }
        }

        public float Vertical
        {
            get { return axis.y; }
        }

        public void Init()
        {
            player = GameMain.instance.player;
            // This is computed once here, so a configuration change after Init leaves the buttons
            // with the old value.
            float axisButtonValve = AxisButtonValve();
            btnLeft = new AxisToButton(HORIZONTAL, true, axisButtonValve);
            btnRight = new AxisToButton(HORIZONTAL, false, axisButtonValve);
            btnUp = new AxisToButton(VERTICAL, false, axisButtonValve);
            btnDown = new AxisToButton(VERTICAL, true, axisButtonValve);
            btnJump = new SimpleButton(BTN_JUMP);
            btnGrab = new SimpleButton(BTN_GRAB);
            // The lambda is evaluated when queried, against the player captured above, so grab is
            // enabled only while that player's platformer is not on the ground.
            btnGrab.enabled = () => { return !player.platformer.IsOnGround(); };
            btnSkill_0 = new SimpleButton(BTN_SKILL_0);
        }

        float AxisButtonValve()
        {
            // Any configuration other than KeyboardAndMouse, such as Joystick or Mobile, gets
            // 0.35, and keyboard and mouse gets 0.
            if (InputManager.PlayerOneConfiguration.name != INPUT_CONFIG_PC)
            {
                return 0.35f;
            }
            return 0;
        }

        public void Update()
        {
            // A raw axis reading of 1.4 is clamped to 1, and -2 to -1.
            axis.x = Mathf.Clamp(InputManager.GetAxis(HORIZONTAL), -1, 1);
            axis.y = Mathf.Clamp(InputManager.GetAxis(VERTICAL), -1, 1);
            // Only the four axis-derived buttons are refreshed here, not the three named buttons.
            btnLeft.Update();
            btnRight.Update();
            btnUp.Update();
            btnDown.Update();
        }
    }
}
