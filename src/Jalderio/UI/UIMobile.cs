/*
 * Holds the mobile on-screen controls and makes them reachable through a static instance set in
 * Awake. Each frame it ticks a timed action and drives the jump button's guide animation from
 * unscaled time. Other methods show or hide the controls and swap the jump button's sprites
 * according to the player's air state.
 */
using UnityEngine;
using UnityEngine.UI;

using GameBasic;
using GameBasic.IO;
using Jalderio.UI;

namespace Jalderio.UI
{
    public class UIMobile : MonoBehaviour
    {
        public static string NAME_Joystick = "VirtualJoystick";
        public static string NAME_JumpButton = "JumpButton";

        public VirtualJoystick virtualJoystick;
        [Header("Jump Button")]
        public VirtualButton jumpButton;
        public Animation jumpBtnAnim;
        AnimationState animState;
        public Sprite[] jumpButtonImages;
        [Header("Skill Button")]
        public VirtualButton skillButton;

        TimedAction updateJumpBtn;

        string inputConfig;

        public static UIMobile instance = null;

        private void Awake()
        {
            instance = this;
        }

        // Use this for initialization
        void Start()
        {
            updateJumpBtn = new TimedAction(() =>
            {
                var player = GameMain.instance.player;
                if (player != null)
                {
                }
            },
                0, 0.1f);

            // Fetches the state of the UI_TipsGuide clip so that Update can set its position by
            // hand.
            animState = jumpBtnAnim["UI_TipsGuide"];
        }

        // Update is called once per frame
        void Update()
        {
            //control timer
            updateJumpBtn.Update();

            // Unscaled time keeps the hint moving while the game is paused; at speed 0.5 it
            // advances half a clip length per second.
            SetJumpAnimSetting(0.5f);
        }

        void UpdateJumpButton(Player player)
        {
            Sprite setSprite = null, setDefaultSprite = null;

            // jumpButtonImages needs at least four entries. Entries 0 and 1 are used on the ground
            // and 2 and 3 while jumping off or falling; the first of each pair is the pressed
            // sprite and the second the resting one.
            if (player.platformer.IsJumpOff() || player.platformer.IsFalling())
            {
                setSprite = jumpButtonImages[2];
                setDefaultSprite = jumpButtonImages[3];
            }
            else
            {
                setSprite = jumpButtonImages[0];
                setDefaultSprite = jumpButtonImages[1];
            }

            Image btnImage = jumpButton.button.image;
            btnImage.sprite = setDefaultSprite;
            SpriteState spState = new SpriteState();
            spState.pressedSprite = setSprite;
            jumpButton.button.spriteState = spState;
        }

        /// <summary>
        /// The skill button is not included.
        /// </summary>
        public void Show(bool show)
        {
            virtualJoystick.gameObject.SetActive(show);
            jumpButton.gameObject.SetActive(show);
        }

        public void SetJumpAnimSetting(float speed = 1)
        {
            animState.normalizedTime = Time.unscaledTime * speed;
        }

        public void PlayJumpBtnAnim()
        {
            jumpBtnAnim.Play();
        }

        public void StopJumpAnim()
        {
            jumpBtnAnim.Stop();
            jumpButton.button.image.color = Color.white;
        }

    }

}
