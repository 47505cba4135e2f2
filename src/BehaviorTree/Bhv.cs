/*
 * Bhv is an action node of the behavior tree: it holds a list of actions run on each update, an
 * optional duration and a cooldown. The constructor hooks the timer handling into the base class's
 * start, tick and stop callbacks. Update runs the actions and stops the node once its stop
 * condition holds or the duration runs out. IsOnCondition keeps the node from starting again while
 * its cooldown is still running.
 */
using UnityEngine;
using System.Collections.Generic;
using GameBasic;

namespace BehaviorTree
{
    /// <summary>
    /// 行为Bhv,主要的行为执行单位
    /// </summary>
    public class Bhv : BhvBase
    {
        /// <summary>
        /// 行为，一次持续过程中能包含多个行为，系统会轮流执行
        /// </summary>
        public List<System.Action> actions = new List<System.Action>();

        /// <summary>
        /// 持续计时器
        /// </summary>
        BehaviorTimer duration = new BehaviorTimer();

        /// <summary>
        /// 冷却计时器
        /// </summary>
        public CDTimer cdTimer = new CDTimer();

        /// <summary>
        /// 重置Duration错误，随机重置duration
        /// </summary>
        public class BehaviorTimer : TimeCounter {
            public float min;
            public float max;
            public bool random;

            public override bool HasTarget()
            {
                // In random mode a target exists only when min is below max and max is positive,
                // as with (2, 5). In fixed mode the target must be above zero, so Duration(0)
                // means no time limit and only stopCondition ends the behavior.
                return random ? min < max && max > 0 : target > 0;
            }

            public void SetRange(float min, float max) {
                this.min = min;
                this.max = max;
            }

            public void RandomTarget() {
                // Draws a new target in [min, max] and restarts the counter. Bhv calls this on
                // every start when random is set, so Duration(2, 5) gives each run its own length.
                target = Random.Range(min, max);
                Start();
            }

            public void RandomTarget(float min, float max) {
                SetRange(min, max);
                RandomTarget();
            }
        }

        public Bhv()
        {
            type = Type.Action;

            Init();
        }
        public Bhv(string name) : this()
        {
            this.name = name;
        }
        public Bhv(string name, params System.Action[] action) : this(name)
        {

            actions.AddRange(action);

        }


        /// <summary>
        /// 定时器初始化
        /// </summary>
        void Init()
        {
            //重置计时器
            OnStart(() =>
            {
                if (duration.HasTarget()) {
                    if (duration.random)
                    {
                        duration.RandomTarget();
                    }

                    duration.Start();
                }
                // With afterCast false the cooldown starts as the behavior begins. With afterCast
                // true, the default of CD, it starts from OnStop instead.
                if (!cdTimer.afterCast)
                {
                    cdTimer.Start();
                }
            });

            OnTimeTick(() =>
            {
                if (duration.HasTarget())
                {
                    duration.Update();
                }
                // The cooldown is advanced only when a non-zero CD was set.
                if (!cdTimer.IsZeroCD())
                {
                    cdTimer.Update();
                }
            });

            OnStop(() =>
            {
                if (cdTimer.afterCast)
                {
                    cdTimer.Start();
                }
            });
        }

        //执行行为
        public override void Update()
        {
            if (actions != null)
            {
                StopOnError(actions);
            }

            // The actions run before this check, so a behavior still performs its actions on the
            // tick in which it stops.
            if (stopCondition() || (duration.HasTarget() && duration.ReachTarget()))
            {
                Stop();
            }
        }

        public override bool IsOnCondition()
        {
            // A non-zero cooldown that has not reached its target blocks the start; otherwise the
            // base class's own start rules decide.
            if (!cdTimer.IsZeroCD() && !cdTimer.ReachTarget()) {
                return false;
            }
            return base.IsOnCondition();
        }

        /// <summary>
        /// 往行为添加一个行为
        /// </summary>
        /// <param name="act"></param>
        public void OnAct(System.Action act)
        {
            this.actions.Add(act);
        }

        /// <summary>
        /// 设置持续时长
        /// </summary>
        /// <param name="target">秒 sec</param>
        public void Duration(float target)
        {
            duration.target = target;
            duration.random = false;
        }

        /// <summary>
        /// Same as Duration(target), and it also replaces the counter's timer delegate with
        /// timerMode.
        /// </summary>
        public void Duration(float target, System.Func<float> timerMode)
        {
            duration.target = target;
            duration.timer = timerMode;
            duration.random = false;
        }

        public float GetDuration()
        {
            return duration.target;
        }

        public float Completion {
            get { return duration.Completion; }
        }

        /// <summary>
        /// This only switches to random mode. The target is drawn on each start, so until the next
        /// start GetDuration returns the previous value.
        /// </summary>
        public void Duration(float min, float max)
        {
            duration.SetRange(min, max);
            duration.random = true;
        }

        public BehaviorTimer GetDurationTimer() {
            return duration;
        }

        public void CD(float time, bool afterCast = true)
        {
            cdTimer.Set(time);
            cdTimer.afterCast = afterCast;
        }
    }
}
