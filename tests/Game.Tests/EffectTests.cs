/*
 * Drives a ColorEffect through the engine loop by updating a static effect from a MonoBehaviour,
 * then checks fading, unscaled time, reversal and looping.
 */
using GameBasic.Effect;
using UnityEngine;
using Xunit;

public class EffectTests
{
    public class EffectTicker : MonoBehaviour
    {
        public static ColorEffect effect;
        void Update() { effect.Update(); }
    }

    /// <summary>
    /// Sets the static effect before Boot, whose factory creates the ticker object.
    /// </summary>
    static void Boot(ColorEffect effect)
    {
        Engine.Reset();
        EffectTicker.effect = effect;
        Engine.Boot("Test", () => new GameObject("Effect").AddComponent<EffectTicker>());
    }

    [Fact]
    public void FadeInRunsOnUnscaledTimeAndEndsOnce()
    {
        int ends = 0;
        var fade = ColorEffect.CreateFadeIn(1f);
        fade.onEnd = () => ends++;
        Boot(fade);
        // Stepping before Start leaves the effect done.
        Engine.Step(10);
        Assert.True(fade.IsDone());
        fade.Start();
        // With time scale 0 the alpha still reaches 0.5 of the way, so progress follows unscaled
        // time. onEnd runs once.
        Time.timeScale = 0;
        Engine.Step(30);
        Assert.Equal(0.5f, fade.current.a, 3);
        Engine.Step(40);
        Assert.Equal(1f, fade.current.a);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void ReverseMirrorsProgressAndAutoReverseLoops()
    {
        var fade = ColorEffect.CreateFadeOut(1f);
        Boot(fade);
        fade.Start();
        Engine.Step(15);
        // The fade-out is reversed a quarter of the way in, and its progress becomes the mirror,
        // 0.75. Finishing the reversed fade ends at full alpha.
        fade.Reverse();
        Assert.True(fade.IsReversed());
        Assert.Equal(0.75f, fade.Progress, 3);
        Engine.Step(16);
        Assert.True(fade.IsDone());
        Assert.Equal(1f, fade.current.a);
        var flick = ColorEffect.CreateFlicking(new Color(1, 1, 1, 0), 0.5f);
        Boot(flick);
        flick.Start();
        // After 31 steps the flicker has reversed on its own, and its alpha has started back down
        // from 1.
        Engine.Step(31);
        Assert.True(flick.IsReversed());
        Assert.True(flick.current.a < 1f);
    }
}
