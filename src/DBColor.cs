using UnityEngine;
using DragonBones;
using GameBasic;

/// <summary>
/// 龙骨颜色效果：让ColorTransform的alphaMultiplier在两个值之间往返变化(闪烁)
/// 每次Update后需要调用GameObjectView.ApplyColor才会显示
/// </summary>
public class DBColor
{
	ColorTransform color;
	float fromAlpha;
	float toAlpha;
	bool reversed;
	TimeCounter timer = new TimeCounter();

	DBColor(ColorTransform color, float fromAlpha, float toAlpha, float duration)
	{
		this.color = color;
		this.fromAlpha = fromAlpha;
		this.toAlpha = toAlpha;
		timer.SetTarget(duration);
	}

	/// <summary>
	/// alpha在duration秒内从fromAlpha变到toAlpha，再用同样时间变回来，如此反复
	/// </summary>
	public static DBColor Flickering(ColorTransform color, float fromAlpha, float toAlpha, float duration)
	{
		return new DBColor(color, fromAlpha, toAlpha, duration);
	}

	public void Start()
	{
		reversed = false;
		timer.Start();
		color.alphaMultiplier = fromAlpha;
	}

	public void Update()
	{
		// Each pass that reaches its end turns round, so the flicker never ends by itself.
		if (timer.ReachTarget())
		{
			reversed = !reversed;
			timer.Start();
		}
		timer.Update();
		float t = reversed ? 1 - timer.Completion : timer.Completion;
		color.alphaMultiplier = Mathf.Lerp(fromAlpha, toAlpha, t);
	}
}
