/*
 * Each frame, Update switches the layer for ignore-ground, then refreshes ground contact, then
 * sums the velocity parts, so every part sees this frame's ground state. Start binds the parts to
 * this component and wires their hold and fixed-fall callbacks. Vertical speed comes from either
 * the curve jump or the jump-plus-fall pair, chosen by curveJump.enabled. Jump, HitBack and Grab
 * change part state that the next velocity pass uses. A Platform-tagged ground under the feet adds
 * its rigidbody velocity, and on take-off its horizontal part becomes decaying inertia.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameBasic;
using BehaviorTree;

namespace SimplePlatformer
{
    /// <summary>
    /// Drives the body by writing rb2d.velocity every frame from summed parts (move, inertia, jump
    /// or curve jump, fall, hit-back, platform, external moves), so Unity gravity is never used.
    /// </summary>
    public class Platformer : MonoBehaviour
    {
        // 引用
        internal Rigidbody2D rb2d;
        internal Collider2D cld2d;
        // 与地面碰撞检测
        public LayerMask checkMask;
        /// <summary>
        /// When false, contact info is reset and touchGround stays false every frame.
        /// </summary>
        public bool checkTouch = true;
        public bool touchGround;

        /// <summary>
        /// Excludes triggers and filters by checkMask; SetCheckMask hands it to contactChecker.
        /// </summary>
        private ContactFilter2D contactFilter;
        public ContactChecker contactChecker;
        public bool drawContactDebugLine;

        // power
        public PlatformerAction.Move move = new PlatformerAction.Move();
        private VMove hitBack = new VMove();// 击飞
        /// <summary>
        /// While this runs during a knock-back, horizontal move and inertia are dropped.
        /// </summary>
        private TimeCounter hitbackStunTimer = new TimeCounter();// 击飞僵直
        /// <summary>
        /// Carries a platform's horizontal speed after jumping off it; it only decays, because it
        /// has no trigger.
        /// </summary>
        private PlatformerAction.Move moveInertia = new PlatformerAction.Move();

        public PlatformerAction.PlatformerJump jump = new PlatformerAction.PlatformerJump();
        public PlatformerAction.PlatformerFall fall = new PlatformerAction.PlatformerFall();// 简易下落模式
        public PlatformerAction.CurveJump curveJump = new PlatformerAction.CurveJump();// 简易跳跃模式
        // grab
        public bool grabbing;
        // 特殊
        public Func<bool> triggerJumpHold;// 是否按下跳跃
        /// <summary>
        /// Fixed-speed falling also requires falling with negative vertical speed; a null callback
        /// is replaced by BhvBase.False on first read.
        /// </summary>
        public Func<bool> triggerFixedFall;// 是否限制下落速度

        // 与地面碰撞检测
        private int orignialLayer;
        /// <summary>
        /// Runs while ground collision is ignored; a target of zero means it was never set.
        /// </summary>
        private TimeCounter ignoreGroundTimer = new TimeCounter();

        // 外部调用的加速度
        private List<PlatformerAction.Move> externalMove = new List<PlatformerAction.Move>();

        /// <summary>
        /// contactChecker is created here because Start's SetCheckMask writes its filter.
        /// </summary>
        void Awake()
        {
            rb2d = GetComponent<Rigidbody2D>();
            cld2d = GetComponent<Collider2D>();
            contactChecker = new ContactChecker();
            contactChecker.cld2d = cld2d;
        }

        void Start()
        {
            contactFilter.useTriggers = false;
            contactFilter.useLayerMask = true;
            if (checkMask == LayerMask.GetMask("Nothing"))
            {
                checkMask = LayerMask.GetMask("Ground");
            }
            SetCheckMask(checkMask);
            // Restored whenever ignore-ground is off.
            orignialLayer = gameObject.layer;

            // Each part needs Init before its first Update, which reads rb2d and the platformer.
            jump.Init(this);
            curveJump.Init(this);
            curveJump.jumpHold = IsJumpHold;
            curveJump.isFixedSpeedFalling = IsFixedSpeedFalling;
            curveJump.fallingCondition = IsFalling;
            move.Init(this);
            moveInertia.Init(this);
            fall.Init(this);
            fall.isJumpHold = IsJumpHold;
            fall.isFixedSpeedFalling = IsFixedSpeedFalling;
        }

        /// <summary>
        /// Layer first, then contacts, then velocity, so parts read this frame's ground and falling
        /// state.
        /// </summary>
        void Update()
        {
            UpdateIgnoreGround();
            CheckTouch();
            UpdateVelocity();
        }

        public void UsePhysics(bool simulated)
        {
            rb2d.simulated = simulated;
            cld2d.enabled = simulated;
        }

        private void UpdateVelocity()
        {
            rb2d.gravityScale = 0;
            Vector2 xspeed = Vector2.zero;
            // 击飞逻辑
            hitBack.Update();
            Vector2 hitbackSpeed = hitBack.Velocity2;//击飞速度
            // move
            move.Update();
            xspeed = move.Value;
            // 平台
            Vector2 pSpeed = CalcPlatformVelocity();
            // 跳跃、下落逻辑
            Vector2 yspeed = Vector2.zero;
            // Read before jump.Update and jump.Value because reading jump.Value cancels the
            // trigger; the same flag later hands platform speed to inertia.
            bool jumpOff = IsJumpOff();
            if (curveJump.enabled)
            {
                // 时间曲线模式
                curveJump.Update();
                yspeed = curveJump.Value;
            }
            else
            {
                // 动力学模式
                float jumpSpeed = jump.speed;
                if (jumpOff)
                {// 跳跃开始,让平台也带动跳跃增加一点力量 201904021748
                    // Adds the platform's vertical speed only on the take-off frame, e.g. speed 13
                    // on a platform rising at 2 gives 15; the set speed is restored after this jump.
                    jump.speed += pSpeed.y;
                }
                jump.Update();
                fall.Update();
                jump.speed = jumpSpeed;
                yspeed = jump.Value + fall.Value;
            }
            // 平台加速度分解到 移动和惯性中
            if (pSpeed != Vector2.zero)
            {
                // On take-off, the platform's horizontal speed becomes inertia starting at full
                // magnitude and decaying over 0.5 if the player is moving, else 1.2, and pSpeed is
                // dropped. For example, a platform at (-4, 0) gives direction x -1 and inertia
                // starting at 4 leftward.
                if (jumpOff)
                {
                    moveInertia.SetDirection(pSpeed);
                    float x = Mathf.Abs(pSpeed.x);
                    moveInertia.xSpeed.Set(x, x, 0.1f, xspeed.x != 0 ? 0.5f : 1.2f);
                    pSpeed = Vector2.zero;
                }
                else if (IsFalling())
                {
                    // Still touching a moving platform but counted as falling clears inertia.
                    moveInertia.Stop();
                }
            }
            moveInertia.Update();
            xspeed += moveInertia.Value;
            // The stun timer advances only here, so it counts only during knock-back.
            if (IsHitback() && !hitbackStunTimer.ReachTarget())// 击退的硬直
            {
                hitbackStunTimer.Update();
                xspeed = Vector2.zero;
            }
            rb2d.velocity = xspeed + hitbackSpeed + yspeed + pSpeed + UpdateExternalMove();
        }
        // 外部速度 like 炮
        private Vector2 UpdateExternalMove()
        {
            // Invalid moves are removed before updating, and valid is checked again on each Value
            // read.
            externalMove.RemoveAll(IsInvalid);
            Vector2 velocity = Vector2.zero;
            for (int i = 0; i < externalMove.Count; i++)
            {
                externalMove[i].Update();
                velocity += externalMove[i].Value;
            }
            return velocity;
        }
        // 外部给她施加加速度 
        public void AddMove(PlatformerAction.Move move)
        {
            // Adding the same instance twice makes it update twice per frame.
            move.Init(this);
            externalMove.Add(move);
        }
        private bool IsInvalid(PlatformerAction.Move move)
        {
            return !move.IsValid();
        }

        // 根据所站的平台计算 附加的速度
        private Vector2 CalcPlatformVelocity()
        {
            // Only a ground collider tagged Platform with a Rigidbody2D contributes; otherwise
            // this returns zero.
            Vector2 vel = Vector2.zero;
            Rigidbody2D rg2d = null;
            Collider2D touchGround = GetTouchGround();
            if (touchGround != null && touchGround.gameObject.tag == "Platform")
            {
                rg2d = touchGround.gameObject.GetComponent<Rigidbody2D>();
            }
            if (rg2d != null)
            {
                vel = rg2d.velocity;
            }
            return vel;
        }

        // 接触检测
        void CheckTouch()
        {
            // Reapplies the mask when checkMask was changed directly, for example in the
            // inspector.
            if (checkMask != (int)contactFilter.layerMask)// layer changed
            {
                SetCheckMask(checkMask);
            }
            touchGround = false;
            if (!checkTouch)
            {
                contactChecker.info.Reset();
                return;
            }
            contactChecker.CheckTouch();
            if (drawContactDebugLine)
                contactChecker.DrawDebugLine();
            touchGround = contactChecker.info.HitGround;
        }

        public void SetCheckMask(LayerMask mask)
        {
            checkMask = mask;
            contactFilter.layerMask = mask;
            contactChecker.contactFilter = contactFilter;
        }

        public ContactInfo ContactInfo
        {
            get
            {
                return contactChecker.info;
            }
        }

        public Collider2D GetTouchGround()
        {
            return contactChecker.info.cldGround;
        }

        public bool IsOnGround()
        {
            return touchGround;
        }

        public bool IsOnOneWayGround(){
            return IsOneWayGround(GetTouchGround());
        }

        /// <summary>
        /// True only for ground with a PlatformEffector2D using one-way; null ground returns false.
        /// </summary>
        public bool IsOneWayGround(Collider2D ground){
            if(ground == null)
                return false;
            PlatformEffector2D platform = ground.gameObject.GetComponent<PlatformEffector2D>();
            if(platform!=null && platform.useOneWay){
                return true;
            }
            return false;
        }

        /// <summary>
        /// The layer is rewritten every frame, so a layer set elsewhere is replaced by
        /// orignialLayer when ignore-ground is off.
        /// </summary>
        void UpdateIgnoreGround()
        {
            ignoreGroundTimer.Update();
            if (IsIgnoreGround())
            {
                gameObject.layer = LayerMask.NameToLayer("IgnoreGround");
            }
            else
            {
                gameObject.layer = orignialLayer;
            }
        }

        // 忽略碰撞检测 貌似会复位
        public void SetIgnoreGround(bool ignore = true, float time = 0.1f)
        {
            // Calling again while active restarts the timer with the new time; passing false ends
            // it at once.
            if (ignore)
            {
                ignoreGroundTimer.SetTarget(time);
                ignoreGroundTimer.Start();
            }
            else
            {
                ignoreGroundTimer.End();
            }
        }

        public bool IsIgnoreGround(){
            // target > 0 keeps a never-set timer from counting as ignoring.
            return ignoreGroundTimer.target > 0
                && !ignoreGroundTimer.ReachTarget();
        }

        public Vector2 GetVelocity()
        {
            return rb2d.velocity;
        }

        public bool IsHorizontalMoving()
        {
            return move.xSpeed.value != 0;
        }

        // -----------------------------击飞的表现-----------------------------
        // 将人物击飞
        public void HitBack(Vector2 dir, float speed, float distance)
        {
            // Stun lasts half the value Impluse returns, but at least 0.1: 0.6 gives 0.3 and 0.1
            // gives 0.1. Move speed, grab and all vertical part velocities are then cleared.
            float maxTimer = hitBack.Impluse(dir, speed, distance);
            // 击中的硬直
            hitbackStunTimer.SetTarget(Mathf.Max(maxTimer * 0.5f, 0.1f));
            hitbackStunTimer.Start();
            move.Stop();
            Grab(false);
            jump.Reset();
            fall.Reset();
            curveJump.Reset();
        }

        // 是否处于击飞状态
        public bool IsHitback()
        {
            return hitBack.IsMoving();
        }

        // -----------------------------跳跃逻辑-----------------------------
        // 跳跃
        public void Jump()
        {
            // 有两种弹跳模式
            if (curveJump.enabled)
            {
                // Jump checks neither ground nor grab; DefaultJumpOffCondtion gives the usual
                // condition.
                curveJump.Perform();
            }
            else
            {
                jump.Perform();
            }
            grabbing = false;// 跳时不抓
            Vector2 currSpeed = GetVelocity();
            // A tiny positive y zeroes any downward speed before the jump applies.
            currSpeed.y = 0.0001f;// activate
            rb2d.velocity = currSpeed;
        }

        // 指定跳跃速度 跳
        public void Jump(float speed)
        {
            // The new speed stays set for later jumps too.
            jump.speed = speed;
            Jump();
        }

        // 松开跳跃
        public bool IsJumpOff()
        {
            return jump.IsJumpOff() || curveJump.IsJumpOff();
        }

        // 通用模式 能否跳跃
        public bool DefaultJumpOffCondtion()
        {
            return IsOnGround() || IsGrabbing();
        }

        // 是否按下跳跃
        private bool IsJumpHold()
        {
            if (triggerJumpHold == null)
            {
                triggerJumpHold = ConstValue.TRUE;
            }
            return triggerJumpHold();
        }

        // 是否正在自由下落 , 下落超了一定速度后 下落的速度要保持一样
        private bool IsFixedSpeedFalling()
        {
            if (triggerFixedFall == null)
            {
                triggerFixedFall = BhvBase.False;
            }
            return IsFalling()
                && rb2d.velocity.y < 0
                && triggerFixedFall();
        }

        // 是否在下落 buff up
        public bool IsFalling()
        {
            // A vertical speed below 0.02 counts as falling; for example, 0.01 while airborne
            // counts, but 0.05 does not.
            return !IsGrabbing() && !IsOnGround() && GetVelocity().y < 0.02f;// y轴加速度为0 or 下落时
        }



        // ---------------------------------抓紧动作--------------------
        public bool IsGrabbing()
        {
            return grabbing;
        }

        /// <summary>
        /// Grabbing stops the body and ends both jump modes; releasing only clears the flag.
        /// </summary>
        public void Grab(bool grabbing)
        {
            this.grabbing = grabbing;
            if (grabbing)
            {
                rb2d.velocity = Vector2.zero;
                jump.Cancel();
                curveJump.StopJump();
            }
        }
    }//end class
}//end namespace
