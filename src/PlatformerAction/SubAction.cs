/*
 * Velocity parts for a 2D platformer body, each built on PlatformerVelocity. The owner calls Init
 * once, then Update every frame, then reads Value, which yields the part's velocity only while
 * valid allows. CurveJump rises along an AnimationCurve and handles its own fall, while
 * PlatformerJump gives a take-off speed and PlatformerFall adds state-scaled gravity. Move and
 * PlatformerMove turn trigger input into signed speed through LinearAc ramps. Parts read ground,
 * grab and falling state from the platformer and the rigidbody, but never write the rigidbody
 * themselves.
 */
using System;
using GameBasic;
using UnityEngine;

namespace PlatformerAction
{
    // 按时间去修改跳跃运动
    [Serializable]
    public class CurveJump : PlatformerVelocity
    {
        public const float DEFAULT_JUMP_CD = 0.1f;
        public bool enabled;
        /// <summary>
        /// Multiplies both height and duration; for example, scale 2 turns 3 units over 1.5 seconds
        /// into 6 units over 3 seconds.
        /// </summary>
        public float scale = 1;
        public float height = 3;
        public float duration = 1.5f;
        /// <summary>
        /// Sampled at elapsed time divided by Duration, with value differences multiplied by
        /// Height; it needs at least 3 keys or the jump is stopped.
        /// </summary>
        public AnimationCurve curve = new AnimationCurve();
        private TimeCounter timeCount = new TimeCounter();
        private CDTimer cd = new CDTimer();
        // 下落属性设置
        public bool enableFall = true;
        public float gravityScale = 1;// 自由下落缩放
        public float maxFallSpeed = 90;// 下落极限速度
        public float fixedFallSpeed = 3;// 修正之后速度
        /// <summary>
        /// Platformer.Start replaces these with its own callbacks; the defaults apply only to an
        /// unwired instance.
        /// </summary>
        [HideInInspector]
        public Func<bool> jumpHold = ConstValue.TRUE;
        public Func<bool> isFixedSpeedFalling = ConstValue.FALSE;
        public Func<bool> fallingCondition = ConstValue.TRUE;

        public CurveJump()
        {
            cd.Set(DEFAULT_JUMP_CD);
        }

        /// <summary>
        /// Vertical velocity is rebuilt each frame: it is zeroed, then set by the curve while the
        /// clock runs, or by gravity afterwards.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (!enabled)
            {
                StopJump();
                return;
            }
            velocity.y = 0;
            cd.Update();
            if (IsJump())
            {
                // JumpUpdate indexes keys[1] and keys[length-2], so a curve with fewer than 3 keys
                // ends the jump instead.
                if (IsLegalCurve())
                {
                    JumpUpdate();
                }
                else
                {
                    StopJump();
                }
            }// 这里只能 if else ,不能然下落的第一帧刚好会继承当前y速度
            // Falling runs only when no jump is in progress and fallingCondition holds; the
            // platformer wires that condition to its IsFalling.
            if (enableFall && !IsJump() && fallingCondition.Invoke())
            {
                FallUpdate();
            }
        }

        /// <summary>
        /// Rise this frame is y = (curve(t1/D) - curve(t0/D)) × Height, and velocity y / dt covers
        /// it in one frame. For example, Height 3 with curve values 0.50 then 0.60 and dt 0.02
        /// gives y 0.3 and velocity 15.
        /// </summary>
        private void JumpUpdate()
        {
            float height = Height;
            float duration = Duration;
            float dt = Time.deltaTime;
            float timer = timeCount.GetTime();// 上一帧时间
            float currentTimer = timer + dt;// 当前帧时间
            timeCount.SetTarget(duration);// 每帧设置一次
            timeCount.Update();
            // For example, keys at 0, 0.3, 0.7 and 1 with Duration 1.5 give evalMin 0.45 and
            // evalMax 1.05.
            float evalMin = curve.keys[1].time * duration;
            float evalMax = curve.keys[curve.length - 2].time * duration;
            // 计算变化值
            float v0 = curve.Evaluate(timer / duration);
            float v1 = curve.Evaluate(timeCount.GetTime() / duration);
            float y = (v1 - v0) * height;
            // 是否松开跳跃
            bool jumpHoldOff = !jumpHold.Invoke() && currentTimer < evalMin;// currentTimer 的作用是 防止单帧跳跃,否则在 Update()前是不会知道是否jumpHold
            // Releasing jump before evalMin halves this frame's rise and advances the clock a
            // second time, so part of the rising segment is skipped.
            if (jumpHoldOff)
            {
                y *= 0.5f;
                timeCount.Update();// 临时加速效果
            }
            // 跳跃上升中按下跳跃不低于evalMax (这个条件会导致跳跃后接着加速,要时间流逝后才到evalMin)
            bool pressHold = currentTimer > evalMax;
            // Past evalMax the jump ends early once fixed-speed falling applies; velocity still
            // takes this frame's curve value.
            if (pressHold && isFixedSpeedFalling.Invoke())// 一直按住
            {
                StopJump();
            }
            velocity.y = y / dt;
        }

        // time deltatime 下落速度edit
        private void FallUpdate()
        {
            if (isFixedSpeedFalling.Invoke()) // 下落中速度保持恒定
            {
                velocity.y = -fixedFallSpeed;
            }
            else
            {
                // Gravity accumulates onto the rigidbody's current vertical speed. For example,
                // gravity -9.81 × gravityScale 1 with dt 0.02 adds -0.196 per frame, and the
                // result is clamped at -maxFallSpeed.
                float gravity = GetGravity();
                float GravityAccelerator = gravity * Time.deltaTime;// 重力加速度是叠加性的
                float fallSpeed;// 当前运动速度
                fallSpeed = rb2d.velocity.y + GravityAccelerator;
                if (platformer.IsOnGround())
                {
                    // While grounded, a downward speed restarts from one frame of gravity, so it
                    // does not keep growing against the floor.
                    if (rb2d.velocity.y < 0)
                    {
                        fallSpeed = GravityAccelerator;
                    }
                }
                if (platformer.IsGrabbing())
                {
                    fallSpeed = 0;
                }
                velocity.y = fallSpeed;
            }
            velocity.y = Mathf.Max(-maxFallSpeed, velocity.y);//极限下落
        }

        private float GetGravity()
        {
            return Physics2D.gravity.y * gravityScale;
        }

        // 执行跳跃,跳跃开始
        public void Perform()
        {
            // The clock restarts with the current Duration only when cd has reached its target;
            // otherwise the call does nothing.
            if (cd.ReachTarget())
            {
                timeCount.Start();
                timeCount.SetTarget(Duration);
                cd.Start();
            }
        }

        // 曲线是否合法
        bool IsLegalCurve()
        {
            return curve.length >= 3;
        }

        // 正在启动跳跃过程
        public bool IsJump()
        {
            return !timeCount.ReachTarget();
        }

        // 是否跳跃,跳跃开始到结束
        public bool IsJumpOff()
        {
            return timeCount.IsStart();
        }

        public void StopJump()
        {
            timeCount.End();
        }

        public float Duration
        {
            get { return scale * duration; }
        }

        public float Height
        {
            get { return scale * height; }
        }
    }// end class CurveJump

    // 水平移动
    [Serializable]
    public class Move : PlatformerVelocity
    {
        public Func<Vector2> trigger;
        public LinearAc xSpeed = new LinearAc();
        public LinearAc ySpeed = new LinearAc();
        private Vector2 direction = new Vector2(1, 1);// x方向上总是>0,需要乘direction

        public Move()
        {
        }

        // time deltatime edit 移动逻辑
        public override void Update()
        {
            base.Update();
            velocity.x = velocity.y = 0;
            Vector2 move = Vector2.zero;//xzy轴主角移动
            if (trigger != null)
            {
                move = trigger();
            }
            SetDirection(move);
            xSpeed.aclering = move.x != 0;
            ySpeed.aclering = move.y != 0;
            xSpeed.Update();
            ySpeed.Update();
            // LinearAc values are magnitudes and direction supplies the sign; for example, input
            // (-1, 0) with xSpeed.value 4 gives velocity.x -4.
            velocity.x = xSpeed.value * direction.x;
            velocity.y = ySpeed.value * direction.y;
        }
        // 获取方向
        public Vector2 GetDirection()
        {
            return direction;
        }
        public void SetDirection(Vector2 move)
        {
            if (move == Vector2.zero)
            {
                return;
            }
            // A zero component keeps its previous direction, so that axis decelerates the same way.
            direction.x = move.x > 0 ? 1 : move.x < 0 ? -1 : direction.x;
            direction.y = move.y > 0 ? 1 : move.y < 0 ? -1 : direction.y;
        }

        // 设置速度,用最大速度,加速时间,减速时间设置
        public void SetSpeed(float max, float acTime, float dcTime)
        {
            xSpeed.Set(max, acTime, dcTime);
            ySpeed.Set(max, acTime, dcTime);
        }
        // 设置速度,用当前速度 最大速度 加速时间 减速时间
        public void SetSpeed(float value, float max, float acTime, float dcTime)
        {
            xSpeed.Set(value, max, acTime, dcTime);
            ySpeed.Set(value, max, acTime, dcTime);
        }

        public void Stop()
        {
            xSpeed.value = 0;
            ySpeed.value = 0;
        }

        public bool IsMoving()
        {
            return IsXMoving() || IsYMoving();
        }

        public bool IsXMoving()
        {
            return xSpeed.value != 0;
        }

        public bool IsYMoving()
        {
            return ySpeed.value != 0;
        }
    } // end class Move

    [System.Serializable]
    public class PlatformerFall : PlatformerVelocity
    {
        /// <summary>
        /// Both callbacks must be set before Update runs; Platformer.Start wires them to its
        /// IsJumpHold and IsFixedSpeedFalling.
        /// </summary>
        public Func<bool> isJumpHold;
        public Func<bool> isFixedSpeedFalling;
        public bool enabled = true;
        public float maxFallSpeed = 50;// 下落极限速度
        [Range(0, 10)]
        public float jumpGravityScale = 1;// 跳跃上升
        [Range(0, 10)]
        public float cancelGravityScale = 1.8f;// 松开跳跃键
        [Range(0, 10)]
        public float fallGravityScale = 2;// 松开跳跃键 t超过时间
        public float fixedFallSpeed = 3;// 下落中速度保持恒定
        private float jumpSpeed;//跳跃速度

        /// <summary>
        /// Vertical speed builds on this part's own value from the previous frame rather than the
        /// rigidbody's, so Reset restarts it from zero.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (!enabled) // 是否启用自主判定改变速度
            {
                velocity.y = 0;
            }
            // 下落中速度保持恒定
            else if (isFixedSpeedFalling.Invoke())
            {
                velocity.y = -fixedFallSpeed;
            }
            else
            {
                // 跳跃开始方瞬间 的速度
                if (platformer.jump.IsJumpOff())
                {
                    // This copies the take-off speed while the jump trigger is still on, before
                    // the platformer reads jump.Value and cancels it.
                    jumpSpeed = platformer.jump.speed;
                }
                // 重力系数
                float gravity = GetGravity();
                float GravityAccelerator = gravity * Time.deltaTime;// 重力加速度是叠加性的
                float fallSpeed = velocity.y;// 当前运动速度
                // 根据状态,计算出下落速度
                if (jumpSpeed > 0)// 跳跃中的 加速度
                {
                    // While rising, the take-off speed decays here by gravity each frame; for
                    // example, 13 with gravity -9.81 and dt 0.02 becomes about 12.80. Once the
                    // body stops rising it restarts from zero and turns negative.
                    if (rb2d.velocity.y <= 0)// 已上升到最大高度
                    {
                        jumpSpeed = 0;
                    }
                    jumpSpeed += GravityAccelerator;
                    fallSpeed = jumpSpeed;
                }
                else if (platformer.IsFalling())// 自由落体时的 加速度
                {
                    fallSpeed += GravityAccelerator;//x速度<0时是叠加性的
                }
                if (platformer.IsOnGround() && fallSpeed < 0)
                {
                    fallSpeed = GravityAccelerator;// y点的速度在一定的时间内会 减小到0,然后跳动,不然只会持续叠加
                }
                if (platformer.IsGrabbing())
                {
                    fallSpeed = 0;
                }
                velocity.y = fallSpeed;
            }
            velocity.y = Mathf.Max(-maxFallSpeed, velocity.y);//暂时限定下落最大速度
        }

        /// <summary>
        /// Returns zero when disabled or in fixed-speed fall, where Update sets the speed directly.
        /// </summary>
        public float GetGravity()
        {
            if (!enabled || isFixedSpeedFalling.Invoke())
            {
                return 0;
            }
            return Physics2D.gravity.y * SMBGravityScale();
        }

        // 超级马里奥的跳跃,下落效果
        private float SMBGravityScale()
        {
            // Rising with jump held uses jumpGravityScale, rising after release uses
            // cancelGravityScale, falling uses fallGravityScale, and exactly zero speed uses 1.
            // With the defaults and gravity -9.81, a released rise pulls at about -17.66.
            bool jumpHolding = false;
            bool jumpping = false;
            bool falling = false;
            if (rb2d.velocity.y > 0)
            {
                if (isJumpHold.Invoke())
                {
                    jumpHolding = true;
                }
                else
                {
                    jumpping = true;
                }
            }
            else if (rb2d.velocity.y < 0)
            {
                falling = true;
            }
            // 超级马里奥的跳跃,下落效果
            float scale = 1;
            if (jumpHolding)//只是按下的话高度不变	isJumpOff
            {
                scale = jumpGravityScale;
            }
            else if (jumpping)//松开,当前上升速度  isJumpOff
            {
                scale = cancelGravityScale;
            }
            else if (falling)
            {
                scale = fallGravityScale;
            }
            return scale;
        }
    }// end class PlatformerFall

    [System.Serializable]
    public class PlatformerJump : PlatformerVelocity
    {
        public float speed = 13;
        private CDTimer cd = new CDTimer();
        private CountTrigger jumpTrigger = CountTrigger.CreateOneTime();//跳跃开关

        public PlatformerJump()
        {
            cd.Set(0.05f);
        }


        // time deltatime edit 跳跃逻辑
        public override void Update()
        {
            // Emits speed for a single frame when the trigger is on and cd allows, then restarts
            // cd; every other frame contributes zero.
            base.Update();
            cd.Update();
            if (IsJumpOff() && cd.ReachTarget())
            {
                velocity.y = speed;
                cd.Start();
            }
            else
            {
                velocity.y = 0;
            }
        }

        /// <summary>
        /// Reading Value consumes the trigger, so a Perform not turned into a take-off by the
        /// preceding Update is dropped.
        /// </summary>
        protected override Vector2 GetValue()
        {
            jumpTrigger.Cancel();
            return base.GetValue();
        }

        // 跳跃开始
        internal void Perform()
        {
            jumpTrigger.PutOn();
        }

        // 取消跳跃
        internal void Cancel()
        {
            jumpTrigger.Cancel();
        }

        public bool IsJumpOff()
        {
            return jumpTrigger.IsTriigerOn();
        }
    }
    [System.Serializable]
    public class PlatformerMove : PlatformerVelocity
    {
        /// <summary>
        /// Only the sign of this input matters; any non-zero value accelerates.
        /// </summary>
        [HideInInspector]
        public Func<float> trigger;
        /// <summary>
        /// Chooses which axis receives the speed; the other axis stays zero.
        /// </summary>
        [HideInInspector]
        public bool isVertical = false;
        public LinearAc speed = new LinearAc();
        private int speedDir = 1;// x轴方向

        public PlatformerMove()
        {
        }


        // time deltatime edit deltatime 移动逻辑
        public override void Update()
        {
            base.Update();
            velocity.x = velocity.y = 0;
            float move = 0;//xzy轴主角移动
            if (trigger != null)
            {
                move = trigger();
            }
            // Zero input keeps the previous direction, so decelerating speed continues the same way.
            speedDir = move > 0 ? 1 : move < 0 ? -1 : speedDir;
            // For example, move -0.5 with speed.value 6 gives -6, since only the input's sign is
            // used.
            speed.aclering = move != 0;
            speed.Update();
            float v = speed.value * speedDir;
            if (isVertical)
            {
                velocity.y = v;
            }
            else
            {
                velocity.x = v;
            }
        }

    }
    // 后期速度计算的基类
    public abstract class PlatformerVelocity
    {
        protected Rigidbody2D rb2d;
        protected SimplePlatformer.Platformer platformer;
        protected Vector2 velocity = Vector2.zero;// 起力
        public Func<bool> valid = ConstValue.TRUE;// 是否生效

        protected PlatformerVelocity()
        {
        }

        /// <summary>
        /// Takes the rigidbody from the platformer, so the platformer's Awake must have run first;
        /// SubInit then lets a part finish its own setup.
        /// </summary>
        internal void Init(SimplePlatformer.Platformer platformer)
        {
            this.platformer = platformer;
            rb2d = platformer.rb2d;
            SubInit();
        }

        public void Reset()
        {
            velocity = Vector2.zero;
        }

        protected virtual void SubInit()
        {
        }

        // 主逻辑
        public virtual void Update()
        {
        }

        public bool IsValid()
        {
            return valid == null || valid();
        }

        internal Vector2 Value
        {
            get
            {
                if (valid == null || valid())
                    return GetValue();
                else
                    return Vector2.zero;
            }
            set { velocity = value; }
        }

        protected virtual Vector2 GetValue()
        {
            return velocity;
        }
    }

}
