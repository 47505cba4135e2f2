/*
 * Drives a bubble that drifts at a fixed speed, can be shoved by the player and can carry a
 * passenger. It pops when a bullet hits it, when it touches a monster, when it touches a trap
 * while empty, or when its lifetime runs out. Start builds a behaviour tree in which a die branch,
 * gated on Life reaching 0, is listed ahead of a born-then-idle sequence, and the idle step counts
 * the lifetime and calls Kill. Each frame, Update either applies the player push or lets a timed
 * updater restore the travel speed, then ticks the tree. Every death goes through the Life setter,
 * which tells the passenger once; the die behaviour then disables physics, plays the broken sound
 * and destroys the GameObject.
 */
using GameBasic;
using UnityEngine;

namespace Jalderio
{
    public class MagicBubble : BulletMaster
    {
        public const string ANIM_BORN = "start";
        public const string ANIM_IDLE = "loop";
        public const string ANIM_DIE = "end";

        public const int AUDIO_BROKEN = 0;

        public GameObjectView view;
        public GameObjectAudio audioCtrl;

        private Rigidbody2D rb2d;
        private Collider2D cld2d;

        private TimedAction moveUpdater;

        [Range(0, 20)]
        public float lifeTimeMax;
        /// <summary>
        /// Kept within 0..1; any value above 0 means alive.
        /// </summary>
        private float _life = 1;

        public float moveSpeed = 6;

        /// <summary>
        /// Set by the latest collision with the player, along with the contact normal used for the
        /// push.
        /// </summary>
        private bool _playerPush;
        private Vector2 _playerPushNormal = Vector2.zero;

        private MagicBubblePassenger passenger;

        private TimeCounter lifeTime = new TimeCounter();

        private BehaviorTree.BhvBase root = BehaviorTree.BhvBase.Root();

        private void Awake()
        {
            if (view == null)
            {
                view = GetComponent<GameObjectView>();
            }
            if (audioCtrl == null)
            {
                audioCtrl = GetComponent<GameObjectAudio>();
            }
        }
        // Start is called before the first frame update
        void Start()
        {
            // Init runs first so the physics components and view are ready before the behaviour
            // factories read animation times.
            Init();

            AttachChildrenBullets();
            // Any bullet reported through the base class's damage list pops the bubble.
            onReceiveDamage.Add(OnReceiveBullet);

            // BhvDie comes first under Preority and starts on Life <= 0, the same condition that
            // stops BhvIdle.
            root.Add(
                BehaviorTree.BhvBase.Preority(
                    BhvDie(),
                    BehaviorTree.BhvBase.Sequence(
                        BhvBorn(),
                        BhvIdle())
                )
            );
        }

        public void Init()
        {
            if (rb2d == null)
            {
                rb2d = GetComponent<Rigidbody2D>();
            }
            if (cld2d == null)
            {
                cld2d = GetComponent<Collider2D>();
            }
            if (view.HasArmature() == false)
            {
                view.InitObjectRoot();
            }
            // Runs only after rb2d and cld2d are fetched, because ResetPassenger writes to both.
            if (passenger == null)
            {
                ResetPassenger(null);
            }

            moveUpdater = new TimedAction(
                UpdateMovement,
                0.25f, 0.25f)
            {

            };

        }
        // Update is called once per frame
        void Update()
        {
            // While pushed, the push velocity is reapplied every frame and the speed updater is
            // not ticked.
            if (_playerPush)
            {
                PlayerPushMoveUpdate();
            }
            else
            {
                moveUpdater.Update();
            }

            root.Update();
        }
        private void PlayerPushMoveUpdate()
        {
            Vector2 normal = _playerPushNormal;
            float x = normal.x;
            float y = normal.y;
            float xAbs = Mathf.Abs(x);
            float yAbs = Mathf.Abs(y);

            // Keeps only the dominant axis of the contact normal, and the vertical case takes the
            // absolute value, so a vertical push always moves up. At moveSpeed 6, normal (-0.8,
            // 0.6) gives (-4.8, 0) and normal (0.3, -0.95) gives (0, 5.7).
            bool isHorizontal = xAbs > yAbs;
            normal.x = isHorizontal ? normal.x : 0;
            normal.y = isHorizontal ? 0 : yAbs;

            rb2d.velocity = normal * moveSpeed;
        }
        private void UpdateMovement()
        {
            // A stopped bubble stays stopped; otherwise direction is kept and speed restored, e.g.
            // (3, 4) becomes (3.6, 4.8) at moveSpeed 6.
            if (rb2d.velocity == Vector2.zero)
            {
                return;
            }

            var dir = rb2d.velocity.normalized;
            rb2d.velocity = dir * moveSpeed;
        }

        private BehaviorTree.Bhv BhvBorn()
        {
            // Born lasts exactly as long as the ANIM_BORN animation.
            float duration = view.GetAnimTime(ANIM_BORN);
            var bhvBorn = new BehaviorTree.Bhv("Born");
            bhvBorn.Duration(duration);
            bhvBorn.OnStart(() =>
            {
                view.PlayAnimation(ANIM_BORN, 0.1f, -1, 1);
            });
           
            return bhvBorn;
        }
        private BehaviorTree.Bhv BhvDie()
        {
            float duration = view.GetAnimTime(ANIM_DIE);
            var bhvDie = new BehaviorTree.Bhv("Die");
            bhvDie.startCondition = () =>
            {
                return Life <= 0;
            };
            bhvDie.Duration(duration);
            bhvDie.OnStart( () =>
            {
                view.PlayAnimation(ANIM_DIE, 0, -1, 1);
                // Physics and collider are switched off first, so the popping bubble neither moves
                // nor collides any more.
                rb2d.simulated = false;
                cld2d.enabled = false;
                ActiveBulletHitPoints(false);

                PlayBrokenAudio();
            });
            // The GameObject is destroyed only when the die behaviour stops, after the ANIM_DIE
            // animation's length.
            bhvDie.OnStop(() =>
            {
                Destroy(this.gameObject);
            });
            return bhvDie;
        }
        private BehaviorTree.Bhv BhvIdle()
        {
            var bhvIdle = new BehaviorTree.Bhv("Idle");
            bhvIdle.stopCondition = () =>
            {
                return Life <= 0;
            };
            bhvIdle.OnStart(() =>
            {
                view.PlayAnimation(ANIM_IDLE, 0.1f, -1, 1);
            });
            bhvIdle.OnAct(() =>
            {
                // lifeTimeMax 0 means no time limit; the target is reassigned on every tick, so a
                // changed lifeTimeMax takes effect at once.
                if (lifeTimeMax != 0)
                {
                    lifeTime.target = lifeTimeMax;
                    lifeTime.Update();
                    if (lifeTime.ReachTarget())
                    {
                        Kill();
                    }
                }
            });
            return bhvIdle;
        }

        public bool IsEmpty()
        {
            return passenger == null;
        }
        /// <summary>
        /// Needs rb2d and cld2d from Init. With a passenger, the bubble becomes a kinematic trigger
        /// at rest with any push cancelled, so only its transform, which CaptureBubble parents to
        /// the passenger, moves it; without one it is a dynamic, solid body again.
        /// </summary>
        public void ResetPassenger(MagicBubblePassenger passenger)
        {
            this.passenger = passenger;
            cld2d.isTrigger = passenger != null;
            if (passenger == null)
            {
                rb2d.isKinematic = false;
                cld2d.isTrigger = false;
            }
            else
            {
                rb2d.isKinematic = true;
                cld2d.isTrigger = true;
                _playerPush = false;
                SetVelocity(Vector2.zero);
            }
        }

        public void ResetLifetime()
        {
            lifeTime.Start();
        }
        public float GetLifetimeRemain()
        {
            return lifeTimeMax - lifeTime.GetTime();
        }

        public float Life
        {
            get { return _life; }
            set
            {
                // OnLifeZero fires only on the crossing from alive to dead, checked before
                // clamping, so calling Kill on a dead bubble does nothing more. Setting Life = -3
                // informs the passenger once and stores 0.
                if (_life > 0 && value <= 0)
                {
                    OnLifeZero();
                }
                _life = Mathf.Clamp(value, 0, 1);
            }
        }
        public bool IsAlive()
        {
            return Life > 0;
        }
        public void Kill()
        {
            Life = 0;
        }
        private void OnLifeZero()
        {
            if (passenger != null)
            {
                // The passenger is informed before it is detached, so its callback still finds
                // itself in the bubble.
                passenger.BubbleExplodeInform();
                passenger.SetBubble(null);
            }
        }

        private void OnReceiveBullet(BulletHitInfo hitInfo) 
        {
            Kill();
        }

        public void SetMoveDirection(Vector2 dir)
        {
            SetVelocity(dir * moveSpeed);
        }
        private void SetVelocity(Vector2 v)
        {
            rb2d.velocity = v;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            string tag = collision.gameObject.tag;
            int groundLayer = LayerMask.NameToLayer("Ground");

            
            if (tag == "Player")
            {
            }
            else if (tag == "Trap")
            {
                // An occupied bubble passes through traps intact.
                if (IsEmpty())
                {
                    Kill();
                }
            }
            else if (groundLayer == collision.gameObject.layer)
            {
                // Touching ground only stops the bubble.
                SetVelocity(Vector2.zero);
            }
        }
        private void OnCollisionEnter2D(Collision2D collision)
        {
            string tag = collision.gameObject.tag;
            if (tag == "Player")
            {
                // The first contact's normal becomes the push direction for PlayerPushMoveUpdate.
                _playerPushNormal = collision.contacts[0].normal;
                _playerPush = true;
            }
            else if (tag == "Monster")
            {
                Kill();
            }
            else
            {
                // Any other collision ends the push; a monster pops the bubble without clearing
                // the push flag.
                _playerPush = false;
            }
        }

        private void PlayBrokenAudio()
        {
            audioCtrl.PlayOneShot(AUDIO_BROKEN);
        }
    }
}
