/*
 * Lets an object ride inside at most one magic bubble and learn when that bubble pops. When
 * captureBubble is set, touching a bubble parents it to this object and hands the bubble this
 * passenger. When the bubble's life hits zero, it calls BubbleExplodeInform and then
 * SetBubble(null), which runs onBubbleExplode and frees the slot.
 */
using System;
using UnityEngine;

namespace Jalderio
{
    public class MagicBubblePassenger : MonoBehaviour
    {
        /// <summary>
        /// Turns on capture in OnTriggerEnter2D.
        /// </summary>
        public bool captureBubble;

        private MagicBubble bubble;

        public Action onBubbleExplode;

        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public bool IsInBubble()
        {
            return bubble != null;
        }
        public MagicBubble GetBubble()
        {
            return bubble;
        }
        public void SetBubble(MagicBubble bubble)
        {
            this.bubble = bubble;
        }

        public void BubbleExplodeInform()
        {
            if (onBubbleExplode != null)
            {
                onBubbleExplode.Invoke();
            }
        }

        public void CaptureBubble(MagicBubble bubble)
        {
            // An existing bubble is kept, and colliders without a MagicBubble component give null
            // and are ignored.
            if (this.bubble != null || bubble == null)
            {
                return;
            }
            this.bubble = bubble;
            // Parenting at local zero lets the kinematic bubble move with this object;
            // ResetPassenger then makes it a trigger and stops its velocity.
            bubble.transform.parent = this.transform;
            bubble.transform.localPosition = Vector3.zero;
            bubble.ResetPassenger(this);

        }
        private void ReleaseBubble()
        {
            if (bubble != null)
            {
                bubble.ResetPassenger(null);
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (captureBubble)
            {
                MagicBubble bubble = collision.gameObject.GetComponent<MagicBubble>();
                CaptureBubble(bubble);
            }
        }

    }
}
