/*
 * A fire pillar switch counts as on when it is burning or holds a kindling in its socket, and it
 * passes that state to a list of platforms. Each frame, Update handles a touching player who uses
 * a skill or totem by moving kindling between the player and the socket. It then ticks a small
 * behavior tree: one behavior lights the pillar when the fire checker reports fire, and the other
 * refreshes animation, particles and platforms after the socket changes. The file also holds a
 * shooter that configures a laser gun's bullet, and a weather component that schedules thunder
 * strikes and fades a camera bloom with each one.
 */
using UnityEngine;
using System.Collections.Generic;
using GameBasic;

namespace Jalderio
{
    [RequireComponent(typeof(TriggerChecker))]
    public class FirePillarSwitch : MonoBehaviour, IPickableOwener
    {
        #region Animations And Hooks And Audio idx

        public const string ANIM_IDLE = "idle";
        public const string ANIM_ON_FIRE = "onFire";

        public const int AUDIO_SETUP_KINDLING = 0;

        public const string HOOK_FirePos = "Hook_FirePos";
        public const string HOOK_SockPos = "Hook_SockPos";

        #endregion

        public const int HINT_NEED_KINDLING = 0;   //Need kindling to turn this on
        public const int HINT_SOCKET_FULL = 1;     //Already turned on

        public List<A2PlatformCtrl> targetPlatforms;

        TriggerEventHandler playerChecker;
        public FireChecker fireChecker;
        public bool onFire = false;
        public FirePillarKindling kindling;

        GameObjectView view;
        Transform sockPos;
        GameObject fireParticle;
        GameObjectAudio audioCtrl;

        /// <summary>
        /// 用于探测状态改变，状态探测在Update循环，主要是用动画驱动真实状态是比较难的，事件驱动处理会
        /// 比较困难一点
        /// </summary>
        CountTrigger stateCheckTrigger = CountTrigger.CreateOneTime();

        /// <summary>
        /// Holds the two behaviors added in Start; it only runs when Update calls root.Update.
        /// </summary>
        BehaviorTree.BhvBase root = BehaviorTree.BhvBase.Root();

        // Use this for initialization
        void Awake()
        {
            var checker = GetComponent<TriggerChecker>();   //取勾选框
            // Keeps the handler that reports contact with objects tagged Player; Update polls it
            // every frame.
            playerChecker = checker.CheckTag("Player");     //取勾选框名字，判断是否为玩家
            view = GetComponent<GameObjectView>();
            audioCtrl = GetComponent<GameObjectAudio>();
        }

        // Use this for initialization
        void Start()
        {
            fireChecker.Init();

            view.FindHooks(transform);
            sockPos = view.GetHook(HOOK_SockPos);
            // The fire particle is spawned once here, and UpdateView only toggles it, so this has
            // to run before the first UpdateView below.
            fireParticle = view.CreateOnHook(0, HOOK_FirePos);

            //预摆放火的道具到摆放位置
            if (kindling != null)
            {
                // A kindling assigned in the inspector is taken over as if the player had placed
                // it, which also arms the state check.
                PickKindling(kindling);
            }

            UpdateView();

            //Using Behavior Tree to do the check
            root.Add(BhvLightUp, BhvActivateCheck);
        }

        // Update is called once per frame
        void Update()
        {
            //角色碰到开关，把火的道具（烤火棍）给摆上去。
            if (playerChecker.IsTouch())
            {
                Player player = GameMain.instance.player;
                // Without the kindling skill the player's kindling is limited to what they carry.
                // The newest item in fireKindling moves into an empty socket, or an occupied
                // socket hands its kindling back to a player who carries none.
                if (!player.HasFireKindlingSkill())
                {
                    if (player.IsUseTotem() ||
                        player.IsFireSkill() ||
                        player.IsUseSkill())
                    {
                        // For an empty list lastIndex is -1, so have is false and lastKin stays
                        // null. With three items lastIndex is 2 and the newest item is used.
                        int lastIndex = player.fireKindling.Count - 1;
                        bool have = lastIndex >= 0;
                        FirePillarKindling lastKin = !have ? null :
                            player.fireKindling[lastIndex].GetComponent<FirePillarKindling>();
                        //摆设火引的条件是，玩家有道具，开关没有道具，
                        if (have && lastKin == null) {
                            Debug.LogError(this + " player picked item has no " + typeof(FirePillarKindling) + " component");
                        }
                        if (kindling == null)
                        {
                            if (have)
                            {
                                //取得玩家最后的火种并摆上.
                                player.fireKindling.RemoveAt(lastIndex);
                                // The item leaves the player's list before PickKindling makes this
                                // switch its owner.
                                PickKindling(lastKin);
                                PlaySetupKindlingAudio();
                            }
                            else if (!onFire)
                            {
                                //玩家没有能供放上的道具的时候，开关未点燃，则提示需要道具
                                ShowHint(HINT_NEED_KINDLING);
                            }
                        }
                        else
                        {
                            if (have)
                            {
                                // This only logs; the player keeps the item when the socket is
                                // taken.
                                ShowHint(HINT_SOCKET_FULL);
                            }
                            else
                            {
                                // The socket reference is not cleared here; Drop is the method
                                // that sets kindling to null.
                                player.PickItem(kindling.item);
                                PlaySetupKindlingAudio();
                            }
                        }
                    }
                }
                else
                {
                    if (player.IsUseTotem() ||
                        player.IsFireSkill() ||
                        player.IsUseSkill())
                    {
                        // When the socket is empty, a new kindling is loaded from Resources and
                        // placed at the player's pet ball. When it holds one, the socket's kindling
                        // goes to the player and the player's newest item is destroyed.
                        if (kindling == null)
                        {
                            FirePillarKindling kin = null;
                            //直接生成，或者从玩家身上获取个新火条。

                            //Loading Pick Item Prefab
                            kin = Instantiate(Resources.Load<FirePillarKindling>("FirePillarKindling"));
                            // The spawned kindling starts at the player's pet ball, and
                            // PickKindling then makes it follow the socket hook.
                            kin.transform.position = player.petTraceBall.transform.position;
                            PickKindling(kin);
                        }
                        else {
                            player.PickItem(kindling.item);
                            Destroy(player.fireKindling[player.fireKindling.Count - 1].gameObject);
                        }
                        PlaySetupKindlingAudio();
                    }
                }
            }
            // The tree is ticked after the socket handling, so any PutOn made above is already set
            // when the start conditions are checked.
            root.Update();
        }

        /// <summary>
        /// 开关打开行为
        /// </summary>
        /// <returns></returns>
        BehaviorTree.Bhv BhvLightUp()
        {
            var bhv = new BehaviorTree.Bhv("Light Up");
            bhv.startCondition = delegate ()
            {
                // The pillar lights only while it is unlit. SetOnFire(true) also clears
                // fireChecker.check.
                return !onFire && fireChecker.touchFire;
            };
            // The one-second duration only keeps the behavior alive after its start hook; the work
            // itself happens in OnStart.
            bhv.Duration(1);
            bhv.OnStart(delegate ()
            {
                SetOnFire(true);
            });
            return bhv;
        }

        BehaviorTree.Bhv BhvActivateCheck()
        {
            var bhv = new BehaviorTree.Bhv("Collect FireKindling");
            // Starts when the trigger armed by PickKindling or Drop fires, so view and platforms
            // are refreshed after each socket change instead of at the moment of the change.
            bhv.startCondition = stateCheckTrigger.Perform;
            bhv.Duration(1);
            bhv.OnStart(delegate ()
            {
                if (kindling == null) {
                }
                CheckSwitchState();
            });
            return bhv;
        }

        void PickKindling(FirePillarKindling kindling) {
            this.kindling = kindling;
            // Makes this switch the item's owner and sends the kindling to follow the socket hook.
            // sockPos must already be set, and Start sets it before any call.
            kindling.item.SetOwner(this, true);
            kindling.SetTraceTarget(sockPos);
            stateCheckTrigger.PutOn();
        }

        #region IPickableOwener

        public void Drop(PickableItem item)
        {
            // Runs through IPickableOwener when the owned kindling leaves. The armed check then
            // applies the new state, which turns the switch off unless the pillar is burning.
            kindling = null;
            stateCheckTrigger.PutOn();
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        #endregion

        #region Inner Methods

        void SetOnFire(bool onFire) {
            this.onFire = onFire;
            // Fire detection is turned off while burning and on while not.
            fireChecker.check = !onFire;
            //入火状态改变之后，做一些相应的Update处理。
            CheckSwitchState();
        }

        /// <summary>
        /// 显示开关提示
        /// 提示消息问题预留。
        /// </summary>
        /// <param name="code"></param>
        void ShowHint(int code) {
            if (code == HINT_NEED_KINDLING)
            {
                Debug.Log("Need kindling to turn this on");
            }
            else if (code == HINT_SOCKET_FULL) {
                Debug.Log("Already turned on");
            }
        }

        public void CheckSwitchState()
        {
            UpdateView();
            UpdatePlatform();
        }

        void UpdateView() {
            view.PlayAnimation(IsSwitchOn() ? ANIM_ON_FIRE : ANIM_IDLE, 0.1f);
            fireParticle.SetActive(IsSwitchOn());
        }

        void UpdatePlatform()
        {
            foreach (var target in targetPlatforms)
            {
                // Every platform receives the same state on each check, even when nothing changed.
                target.TurnSwitch(IsSwitchOn());
            }
        }

        bool IsSwitchOn() {
            // Either source is enough. A socket holding kindling turns the platforms on even when
            // unlit, and a lit pillar stays on after its kindling is taken.
            return onFire || kindling != null;
        }

        #endregion

        #region Audios

        /// <summary>
        /// 放置火道具的音效
        /// </summary>
        public void PlaySetupKindlingAudio()
        {
            // Plays the clip at AUDIO_SETUP_KINDLING on the audio component found in Awake; it is
            // used both when kindling is placed and when it is taken.
            audioCtrl.PlayOneShot(AUDIO_SETUP_KINDLING);
        }

        #endregion
    }

    /// <summary>
    /// Sets up a laser gun spawned at its shoot hook so that the gun's bullet uses the inspector's
    /// damage settings and targets Player.
    /// </summary>
    public class MoltenShooter : MonoBehaviour {

        public const string HOOK_ShootPoint = "Hook_ShootPoint";

        public Bullet.DamageCalc damageCalc = Bullet.DamageCalc.Force;
        public Bullet.DamageType damageType = Bullet.DamageType.Fire;

        public GameObjectView view { get; set; }
        LaserBeanGun gun;

        private void Awake()
        {
            view = GetComponent<GameObjectView>();
        }

        // Use this for initialization
        void Start()
        {
            // view is assigned in Awake, which runs before Start, so it is ready here.
            view.FindHooks(view.root);
            var atkPoint = view.CreateOnHook(0, HOOK_ShootPoint);
            gun = atkPoint.GetComponent<LaserBeanGun>();
            // The Bullet sits on the gun's line renderer object, so the damage settings are
            // written there rather than on the gun.
            var bullet = gun.lineRender.GetComponent<Bullet>();
            bullet.damageCalc = damageCalc;
            bullet.damageType = damageType;
            bullet.SetEffectTarget("Player");
        }
    }
}

/// <summary>
/// Each strike spawns a lightning object and fades the main camera's bloom, using two short-lived
/// behaviors in this component's own tree. Strikes come from a timer that reschedules itself, or
/// from calling Create directly.
/// </summary>
public class WeatherThunder : MonoBehaviour
{
    public delegate void OnThunderStart();

    public const string HOOK_THUNDER = "HookThunder";

    public GameObjectView view;
    public GameObjectAudio audioCtrl;

    public OnThunderStart onThunderStart;

    [Range(0, 1.5f)]
    public float bloomTheshold;

    #region Auto Thunder Properties

    public bool auto = true;
    public float minInterval = 3;
    public float maxInterval = 12;

    GameBasic.TimedAction autoThunder = new GameBasic.TimedAction();

    #endregion

    public float duration = 2;

    public bool useBloom = true;

    [Range(0, 5)]
    public float bloomDuration = 0.5f;
    [Range(0, 2)]
    public float bloomIntensity = 0.5f;
    [Range(0, 5.5f)]
    public float bloomBlur = 3;
    [Range(0, 4)]
    public int bloomBlurIteration = 2;

    BehaviorTree.BhvBase root = BehaviorTree.BhvBase.Root();

    private void Awake()
    {
        // Registers itself on GameMain in Awake so other code can reach it before Start.
        GameMain.instance.weatherThunder = this;
    }

    // Use this for initialization
    void Start()
    {
        view.FindHooks(view.root);

        // The first strike waits minInterval. Each strike then picks the next wait in
        // [minInterval, maxInterval], which is 3 to 12 seconds with the defaults.
        autoThunder.startDelay = minInterval;
        autoThunder.act = delegate () {
            Create();

            autoThunder.startDelay = UnityEngine.Random.Range(minInterval, maxInterval);
            // Restarting inside act is what makes the timer repeat; without it only one automatic
            // strike would occur.
            autoThunder.Start();
        };
        autoThunder.pauseCondition = delegate () {
            // Setting auto to false pauses the countdown rather than cancelling it.
            return !auto;
        };
        autoThunder.Start();
    }

    // Update is called once per frame
    void Update()
    {
        autoThunder.Update();
        root.Update();
    }

    BehaviorTree.Bhv BhvThunderLight(CountTrigger trigger) {
        var bhv = new BehaviorTree.Bhv("Thunder");
        bhv.startCondition = trigger.Perform;
        GameObject lightingObj = null;
        bhv.OnStart(delegate ()
        {
            // duration is read on each start, so changes to it apply from the next strike.
            bhv.Duration(duration);
            lightingObj = view.CreateOnHook(0, HOOK_THUNDER);
        });
        bhv.OnStop(delegate ()
        {
            if (lightingObj != null)
            {
                Destroy(lightingObj);
            }
            // Flags the behavior for removal once it ends, since Create adds a new pair for every
            // strike.
            bhv.removeFlag = true;
        });
        return bhv;
    }

    BehaviorTree.Bhv BhvThunderBloom(CountTrigger trigger)
    {
        UnityStandardAssets.ImageEffects.BloomOptimized bloom = null;
        float timePast = 0;
        var bhv = new BehaviorTree.Bhv("Bloom");
        bhv.startCondition = trigger.Perform;
        bhv.OnStart(delegate ()
        {
            bhv.Duration(bloomDuration);
            bloom = GameMain.instance.camCtrl.mainCamBloom;
            if (useBloom) {
                bloom.enabled = true;
                bloom.threshold = bloomTheshold;
                bloom.blurSize = bloomBlur;
                bloom.blurIterations = bloomBlurIteration;
            }
        });
        bhv.OnAct(delegate ()
        {
            if (useBloom)
            {
                timePast += Time.deltaTime;
                // timePast belongs to this behavior's closure, so each strike fades from zero. The
                // intensity falls linearly: with bloomIntensity 0.5 and bloomDuration 0.5, after
                // 0.25 s progress is 0.5 and intensity is 0.25.
                float progress = Mathf.Clamp01(timePast / bloomDuration);
                bloom.intensity = bloomIntensity * (1 - progress);
            }
        });
        bhv.OnStop(delegate ()
        {
            bhv.removeFlag = true;
        });
        return bhv;
    }

    public void Create() {
        CountTrigger trigger = new CountTrigger();
        // Both behaviors use this one trigger as their start condition, and a life of 2 matches
        // the two of them.
        trigger.maxLife = 2;
        trigger.PutOn();

        root.Add(BhvThunderLight(trigger),BhvThunderBloom(trigger));
        // Sound and onThunderStart fire immediately. The light and bloom begin only when
        // root.Update next runs, which for an automatic strike is later in the same Update.
        audioCtrl.PlayOneShot(0);
        if (onThunderStart != null) {
            onThunderStart();
        }
    }

}
