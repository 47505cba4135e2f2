/*
 * Inspector-tuned horizontal speed: a run speed plus acceleration and deceleration times, one pair
 * for ground and one for air.
 */
using System;
using UnityEngine;

namespace SimplePlatformer
{
    [Serializable]
    public class PlatformerSpeedSetting
    {
        [Range(0, 400)]
        public float runSpeed = 6;
        // 地面
        [Range(0.01f, 5)]
        public float groundAcTimeH = 0.1f;
        [Range(0.01f, 5)]
        public float groundDcTimeH = 0.05f;
        // 空中
        [Range(0, 3)]
        public float jumpAcTimeH = 0.05f;
        [Range(0, 3)]
        public float jumpDcTimeH = 0.4f;
    }
}
