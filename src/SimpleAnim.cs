/*
 * Static helpers over a DragonBones UnityArmatureComponent. They start an animation with a fade-in
 * unless it is already current, look up animation data by name, read its duration, and turn its
 * frame events into an ActionStage. GetAnimTime and BuildActionStage both go through GetAnim, so a
 * null component, a null name or an unknown animation yields 0 or an empty ActionStage instead of
 * an error.
 */
using DragonBones;

/// <summary>
/// 简单的Anim管理类,用来播放龙骨,获取龙骨信息
/// 持续更新
/// </summary>
public class SimpleAnim
{
    /// <summary>
    /// 播放龙骨动画
    /// </summary>
    /// <param name="armatureComponent"></param>
    /// <param name="animName"></param>
    /// <param name="fadeInTime"></param>
    /// <param name="playTimes"></param>
    /// <returns>动画播放状态,用来设置回调等信息</returns>
    public static AnimationState Play(UnityArmatureComponent armatureComponent, string animName, float fadeInTime = 0.2f, int playTimes = -1)
    {
        // 如果动画没播放或者当前不在播放该动画,实例化动画
        if (armatureComponent != null && animName != null && armatureComponent.animationName != animName)
        {
            // Skipped when animationName already equals animName, so calling this every frame does
            // not restart the clip; null is returned in that case.
            return armatureComponent.animation.FadeIn(animName, fadeInTime, playTimes);
        }
        return null;
    }

    /// <summary>
    /// 获取龙骨动画
    /// </summary>
    /// <returns>龙骨动画,null表示没有找到</returns>
    public static AnimationData GetAnim(UnityArmatureComponent armatureComponent, string animName)
    {
        AnimationData data = null;
        if (armatureComponent != null && animName != null && armatureComponent.animation.animations.ContainsKey(animName))
        {
            data = armatureComponent.animation.animations[animName];
        }
        return data;
    }

    /// <summary>
    /// 得到龙骨动画的长度
    /// </summary>
    /// <returns></returns>
    public static float GetAnimTime(UnityArmatureComponent armatureComponent, string animName)
    {
        float time = 0;
        AnimationData data = GetAnim(armatureComponent, animName);
        if (data != null)
        {
            time = data.duration;
        }
        return time;
    }

    /// <summary>
    /// 构建Action时间节点
    /// </summary>
    /// <returns></returns>
    public static ActionStage BuildActionStage(UnityArmatureComponent armatureComponent, string animName)
    {
        ActionStage actionStage = new ActionStage();
        AnimationData data = GetAnim(armatureComponent, animName);
        if (data != null) {
            string lastEvent = null;
            for (int i = 0; i < data.frames.Count; i++)
            {
                AnimationFrameData afd = data.frames[i];
                // Only the first event of each frame counts, and repeats are collapsed, so events
                // A, A, B record A at its first frame and then B; frames without events do not
                // reset this.
                if (afd.events.Count <= 0 || lastEvent == afd.events[0].name)
                {
                    continue;
                }

                lastEvent = afd.events[0].name;
                // Event names ActionStage does not know give -1 and are ignored; a later
                // non-adjacent repeat of a name overwrites the earlier position.
                var stageIndex = actionStage.GetStageIndex(lastEvent);
                if (stageIndex != -1)
                {
                    actionStage.animPosition[stageIndex] = afd.position;//获取播放到该局时动画进度
                }
                
            }
            // Runs only when the animation was found, so a missing clip returns a fresh, untouched
            // ActionStage.
            actionStage.InitDurationByPosition(data.duration);
        }
        return actionStage;
    }
}
