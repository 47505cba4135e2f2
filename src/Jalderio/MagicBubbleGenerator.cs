/*
 * Spawns one magic bubble for the player while the player stands in this generator's trigger area
 * and uses a totem or skill, and shows the bubble's remaining lifetime on a Text. Trigger enter
 * and exit events with the Player tag set and clear the tracked player. Update checks that no
 * generated bubble is alive and that the player is not already in one, then asks the player to
 * create a bubble from the prefab and copies bubbleMaxTime into it as its lifetime.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalderio
{
    public class MagicBubbleGenerator : MonoBehaviour
    {
        public MagicBubble prefab;
        public Text textTime;

        /// <summary>
        /// Copied into each generated bubble's lifeTimeMax; 0 gives bubbles no time limit and hides
        /// the countdown.
        /// </summary>
        [Range(0, 20)]
        public float bubbleMaxTime;

        public GameObjectAudio audioCtrl;
        

        private Player player;
        private MagicBubble generated;


        // Update is called once per frame
        void Update()
        {
            UpdateTimeText();
            // Under Unity's object equality, generated reads as null again once the bubble's
            // GameObject is destroyed, which re-enables spawning.
            if (player != null && generated == null &&
                player.passenger.IsInBubble() == false &&
                (player.IsUseTotem() || player.IsUseSkill()))
            {
                GenerateBubble();
            }
          
        }

        private void UpdateTimeText()
        {
            if (bubbleMaxTime == 0)
            {
                textTime.enabled = false;
                return;
            }
            textTime.enabled = true;

            if (generated != null)
            {
                float t = generated.GetLifetimeRemain();
                // Rounds the remaining time up to whole seconds but shows the full value at the
                // start: with max 5, t = 5 shows 5, t = 4.2 shows 5 and t = 0.3 shows 1.
                textTime.text = string.Empty + (t != bubbleMaxTime ? (int)(t + 1) : bubbleMaxTime);
            }
            else
            {
                textTime.text = string.Empty + bubbleMaxTime;
            }
        }

        private void GenerateBubble()
        {
           // CreateBubble may return null, so the lifetime is set only on a real bubble.
           generated = player.CreateBubble(prefab);
            if (generated != null)
            {
                generated.lifeTimeMax = bubbleMaxTime;
            }
            PlayGenerateAudio();
        }
        public void DestroyBubble()
        {
        }

        private void PlayGenerateAudio()
        {
            audioCtrl.PlayOneShot(0);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            string tag = collision.tag;
            if (tag == "Player")
            {
                Player p = collision.gameObject.GetComponent<Player>();
                if (p != null)
                {
                    player = p;
                }
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            string tag = collision.tag;
            if (tag == "Player")
            {
                // Clears the tracked player when any Player-tagged collider leaves.
                player = null;
            }
        }
    }
}
