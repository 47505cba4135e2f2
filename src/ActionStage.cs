/*
 * Times one action through five ordered stages (Charge, Cast, Active, Post, Recover) and fires
 * listener lists as each stage begins. Start arms the trigger and resets the clock. Each Update
 * then adds Time.deltaTime to currentTime, fires onStart on the first tick, steps the stage
 * forward when currentTime passes the next stage's start in animPosition, and fires onEnd once
 * currentTime exceeds Duration. Stage starts come from animPosition and the total length from
 * durations; both are multiplied by timeScale, which the Duration setter derives so the whole
 * action can be stretched or squeezed. InitDurationByPosition fills durations from animPosition
 * and a clip length, and the string lookups map animation names to stage indices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 相同 Action 在 向前 &时间断点方向&time 顺序 不同的效果下，用于标记当前是第几段效果
/// Charge Cast Active Post Recover
/// </summary>
public class ActionStage
{
    /// <summary>
    /// Lower-case stage names in StageName order, used as the default animNames; SetAnimName swaps
    /// in a new array rather than editing this shared one.
    /// </summary>
    public static string[] animNameLower = { StageName.Charge.ToString().ToLower(),StageName.Cast.ToString().ToLower(),StageName.Active.ToString().ToLower(),
                                StageName.Post.ToString().ToLower(),StageName.Recover.ToString().ToLower() };
    /// <summary>
    /// Unscaled seconds since Start, compared against the scaled stage starts and the scaled
    /// Duration.
    /// </summary>
    public float currentTime;
    /// <summary>
    /// None (-1) means no stage has begun; Update moves it to 0 once currentTime passes the Charge
    /// start.
    /// </summary>
    public StageName stage = StageName.None;
    public float timeScale = 1;

    /// <summary>
    /// Unscaled length of each stage, indexed by StageName value 0..4; their sum is DurationSum.
    /// </summary>
    public float[] durations = new float[5];
    /// <summary>
    /// Unscaled start time of each stage within the animation, with the same indexing;
    /// GetStageStartPosition multiplies it by timeScale.
    /// </summary>
    public float[] animPosition = new float[5];


    private string[] animNames = animNameLower;

    private GameBasic.CountTrigger trigger = GameBasic.CountTrigger.CreateOneTime(false);
    public List<Action> onStart = new List<Action>();
    public List<Action> onCharge = new List<Action>();
    public List<Action> onCast = new List<Action>();
    public List<Action> onActive = new List<Action>();
    public List<Action> onPost = new List<Action>();
    public List<Action> onRecover = new List<Action>();
    public List<Action> onEnd = new List<Action>();

    public void Update()
    {
        // Nothing advances until Start has put the trigger on.
        if (!trigger.IsTriigerOn())
        {
            return;
        }
        // currentTime is still 0 only on the first Update after Start, so onStart fires once per
        // run.
        if(currentTime == 0)
        {
            onStart.ForEach(OnStageEvent);
        }
        currentTime += Time.deltaTime;
        // At most one stage step per call: with stage None (-1) the start checked is Charge's, and
        // once at Recover (4) there is no further start to check.
        int stageIndex = (int)stage;
        if (stageIndex < animPosition.Length - 1 && 
            currentTime > GetStageStartPosition(stageIndex + 1))
        {
            stage = (StageName)(stageIndex + 1);
            StageEventDispatch();
        }
        // The end is measured against the scaled sum of durations, not against any stage start.
        if (currentTime > Duration)
        {
            onEnd.ForEach(OnStageEvent);
            trigger.Perform();
        }
    }
    
    /// <summary>
    /// Fires the list for the stage just entered; None has no case and fires nothing.
    /// </summary>
    private void StageEventDispatch()
    {
        switch (stage)
        {
            case StageName.Charge:
                onCharge.ForEach(OnStageEvent);
                break;
            case StageName.Cast:
                onCast.ForEach(OnStageEvent);
                break;
            case StageName.Active:
                onActive.ForEach(OnStageEvent);
                break;
            case StageName.Post:
                onPost.ForEach(OnStageEvent);
                break;
            case StageName.Recover:
                onRecover.ForEach(OnStageEvent);
                break;
        }
    }

    private void OnStageEvent(Action action)
    {
        action.Invoke();
    }

    /// <summary>
    /// enable ActionStage and reset flags
    /// </summary>
    public void Start()
    {
        trigger.PutOn();
        currentTime = 0;
        stage = StageName.None;
    }

    /// <summary>
    /// Scaled total length. Setting it keeps durations unchanged and rescales time instead: with
    /// durations summing to 2 s, Duration = 1 gives timeScale 0.5, so every stage start and stage
    /// duration halves. If the sum is 0, the scale falls back to 1.
    /// </summary>
    public float Duration
    {
        get
        {
            return DurationSum * timeScale;
        }
        set
        {
            timeScale = DurationSum != 0 ? value / DurationSum : 1;
        }
    }

    /// <summary>
    /// 指定时间所在阶段
    /// </summary>
    /// <param name="time"></param>
    public void SetStage(float time)
    {
        // A time outside 0..Duration leaves stage unchanged. The loop takes the last stage whose
        // scaled start is below time, as Update does.
        if (time >= 0 && time <= Duration)
        {
            for (int i = animPosition.Length - 1; i >= 0; i--)
            {
                if (time > GetStageStartPosition(i))
                {
                    stage = (StageName)i;
                    break;
                }
            }
        }
    }

    public float DurationSum
    {
        get
        {
            // Unscaled; all five entries are read, so the array must hold at least five.
            return durations[0] + durations[1] + durations[2] + durations[3] + durations[4];
        }
    }
    /// <summary>
    /// stageIndex must be 0..4; StageName.None's -1 lies outside the array.
    /// </summary>
    public float GetStageStartPosition(int stageIndex)
    {
        return animPosition[stageIndex] * timeScale;
    }
    public float GetStageStartPosition(StageName stage)
    {
        return GetStageStartPosition((int)stage);
    }

    public float GetDuration(int stageIndex)
    {
        return GetDuration((StageName)stageIndex);
    }
    public float GetDuration(StageName stage)
    {
        return durations[(int)stage] * timeScale;
    }

    /// <summary>
    /// Scaled span from Cast's start to Recover's start, i.e. Cast, Active and Post together;
    /// positions {0, 0.2, 0.5, 0.9, 1.2} at scale 1 give 1.0.
    /// </summary>
    public float GetActDuration()
    {
        return GetStageStartPosition(StageName.Recover) - GetStageStartPosition(StageName.Cast);
    }

    /// <summary>
    /// Stores the unscaled value; timeScale still applies when it is read back.
    /// </summary>
    public void SetDuration(StageName stage, float duration)
    {
        int index = (int)stage;
        durations[index] = duration;
    }
    public void SetDuration(string name, float duration)
    {
        // Unknown names give -1 and are ignored.
        int index = GetStageIndex(name);
        if (index != -1)
        {
            durations[index] = duration;
        }
    }

    /// <summary>
    /// Compares exactly and case-sensitively against animNames (the defaults or the names from
    /// SetAnimName) and returns the matching position, or -1 when none matches.
    /// </summary>
    public int GetStageIndex(string animationName)
    {
        if (animationName == animNames[0])
        {
            return 0;
        }
        for (int i = 0; i < animNames.Length; i++)
        {
            if (animationName == animNames[i])
            {
                return i;
            }
        }
        return -1;
    }
    public string GetStageName(int index)
    {
        return ((StageName)index).ToString();
    }


    public void SetAll(float charge, float cast, float active, float post, float recover)
    {
        durations[0] = charge;
        durations[1] = cast;
        durations[2] = active;
        durations[3] = post;
        durations[4] = recover;
    }
    /// <summary>
    /// Arguments must follow StageName order so that GetStageIndex and GetAnimName map each name to
    /// the right stage.
    /// </summary>
    public void SetAnimName(string charge, string cast, string active, string post, string recover)
    {
        animNames = new string[] { charge, cast, active, post, recover };
    }

    public string GetAnimName(StageName stage)
    {
        return animNames[(int)stage];
    }

    /// <summary>
    /// 通过预设的动画长度，动画的断点(无通用默认值)，用于匹配决定stage duration(秒)
    /// Q:charge持续时间是断点中点至 cast开始点的间隔，但charge开始无动画。
    ///   根据概念charge durations 是通过断点计算出来的。
    /// A: 封装细节，对数据无影响
    /// </summary>
    /// <param name="animDuration"></param>
    public void InitDurationByPosition(float animDuration)
    {
        // Each stage lasts until the next one starts, and Recover lasts until the clip ends:
        // positions {0, 0.2, 0.5, 0.9, 1.2} with animDuration 1.5 give durations {0.2, 0.3, 0.4,
        // 0.3, 0.3}, which sum to 1.5 minus the Charge start.
        for (int i = 0; i < animPosition.Length; i++)
        {
            if (i == animPosition.Length - 1)
            {
                durations[i] = animDuration - animPosition[i];
            }
            else
            {
                durations[i] = animPosition[i + 1] - animPosition[i];
            }
        }
    }

    public override string ToString()
    {
        string info = "Duration: " + Duration + "\n";
        for (int i = 0; i < animPosition.Length; i++)
        {
            info += GetStageName(i) + ": " + GetStageStartPosition(i) + ", ";
        }
        return info;
    }

    /// <summary>
    /// The values double as indices into durations, animPosition and animNames; None sits outside
    /// them at -1.
    /// </summary>
    public enum StageName
    {
        None = -1,
        Charge = 0,
        Cast = 1,
        Active = 2,
        Post = 3,
        Recover = 4
    }

}
