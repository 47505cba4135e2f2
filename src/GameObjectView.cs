using System.Collections.Generic;
using UnityEngine;
using DragonBones;

/// <summary>
/// 物体的显示：龙骨armature或普通物体根节点，按名字(Hook*)查找挂点，在挂点上创建额外的预设
/// </summary>
public class GameObjectView : MonoBehaviour
{
	public const string HOOK_PREFIX = "Hook";

	/// <summary>
	/// 显示的根节点：龙骨所在的物体，没有龙骨时是物体自己
	/// </summary>
	public Transform root;
	public SpriteRenderer sprite;
	public UnityArmatureComponent armature;
	/// <summary>
	/// CreateOnHook(int, ...) 按序号使用的额外预设
	/// </summary>
	public List<GameObject> otherPrefab = new List<GameObject>();

	/// <summary>
	/// 修改后调用ApplyColor才会作用到龙骨上
	/// </summary>
	public ColorTransform armatureColor = new ColorTransform();

	Dictionary<string, Transform> hooks = new Dictionary<string, Transform>();

	void Awake()
	{
		// The armature sits on this object or one level below it, as LoadPrefab places it.
		if (armature == null)
		{
			armature = GetComponent<UnityArmatureComponent>();
		}
		if (armature == null)
		{
			armature = this.GetComponentInDirectChildren<UnityArmatureComponent>();
		}
		if (root == null)
		{
			root = HasArmature() ? armature.transform : transform;
		}
		if (sprite == null)
		{
			sprite = GetComponentInChildren<SpriteRenderer>();
		}
	}

	public bool HasArmature()
	{
		return armature != null;
	}

	/// <summary>
	/// 没有龙骨时使用普通物体作为根节点，并查找其下的挂点
	/// </summary>
	public void InitObjectRoot()
	{
		if (root == null)
		{
			root = transform;
		}
		if (sprite == null)
		{
			sprite = root.GetComponentInChildren<SpriteRenderer>();
		}
		FindHooks(root);
	}

	/// <summary>
	/// 从Resources加载显示预设，放在自己下面作为新的根节点
	/// </summary>
	public void LoadPrefab(string prefabName)
	{
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null)
		{
			return;
		}
		GameObject obj = Instantiate(prefab, transform);
		obj.transform.localPosition = Vector3.zero;
		root = obj.transform;
		armature = obj.GetComponent<UnityArmatureComponent>();
		if (armature == null)
		{
			armature = obj.GetComponentInDirectChildren<UnityArmatureComponent>();
		}
	}

	/// <summary>
	/// 换成另一个显示预设：旧的根节点和挂点被丢弃
	/// </summary>
	public void ChangeArmature(string resourcePath)
	{
		if (root != null && root != transform)
		{
			Destroy(root.gameObject);
		}
		root = null;
		armature = null;
		hooks.Clear();
		LoadPrefab(resourcePath);
		if (root == null)
		{
			root = transform;
		}
		ApplyColor();
	}

	public void SetVisible(bool visible)
	{
		// A root of its own is switched on or off; on this object itself only the picture is.
		if (root != null && root != transform)
		{
			root.gameObject.SetActive(visible);
		}
		else
		{
			if (armature != null)
			{
				armature.enabled = visible;
			}
			if (sprite != null)
			{
				sprite.enabled = visible;
			}
		}
	}

	/// <summary>
	/// 图片默认朝右，朝左时水平翻转
	/// </summary>
	public void SetFacing(bool right)
	{
		if (armature != null)
		{
			armature.armature.flipX = !right;
		}
		if (sprite != null)
		{
			sprite.flipX = !right;
		}
	}

	/// <summary>
	/// 记录parent下所有名字以Hook开头的物体，同名的后找到的覆盖先找到的
	/// </summary>
	public void FindHooks(Transform parent)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name.StartsWith(HOOK_PREFIX))
			{
				hooks[child.name] = child;
			}
			FindHooks(child);
		}
	}

	public void FindHooksUnderRoot()
	{
		FindHooks(root);
	}

	public void FindHooksUnderArmature()
	{
		FindHooks(HasArmature() ? armature.transform : root);
	}

	/// <summary>
	/// 没找到返回null
	/// </summary>
	public Transform GetHook(string hookName)
	{
		Transform hook = null;
		hooks.TryGetValue(hookName, out hook);
		return hook;
	}

	/// <summary>
	/// 在挂点上创建otherPrefab中的第prefabIndex个预设；挂点不存在时放在自己下面
	/// </summary>
	public GameObject CreateOnHook(int prefabIndex, string hookName)
	{
		return CreateOnHook(otherPrefab[prefabIndex], hookName);
	}

	/// <summary>
	/// 在挂点上创建Resources中名为prefabName的预设
	/// </summary>
	public GameObject CreateOnHook(string prefabName, string hookName)
	{
		return CreateOnHook(Resources.Load<GameObject>(prefabName), hookName);
	}

	GameObject CreateOnHook(GameObject prefab, string hookName)
	{
		Transform hook = GetHook(hookName);
		GameObject obj = Instantiate(prefab, hook != null ? hook : transform);
		obj.transform.localPosition = Vector3.zero;
		return obj;
	}

	/// <summary>
	/// 播放龙骨动画，返回动画状态；正在播放同名动画时不重新开始，返回当前状态
	/// </summary>
	/// <param name="playCount">-1 使用动画自己的次数，0 无限循环</param>
	public DragonBones.AnimationState PlayAnimation(string animName, float fadeInTime = 0.2f, int playCount = -1, float timeScale = 1f)
	{
		if (!HasArmature())
		{
			return null;
		}
		DragonBones.AnimationState state = armature.animation.lastAnimationState;
		// Not SimpleAnim.Play: its guard compares with the armature's start clip (animationName),
		// so it would never play the start clip again. Here the clip now playing is kept, so a
		// clip asked for every frame does not restart.
		if (state == null || state.name != animName || !state.isPlaying)
		{
			state = armature.animation.FadeIn(animName, fadeInTime, playCount);
		}
		if (state != null)
		{
			state.timeScale = timeScale;
		}
		return state;
	}

	/// <summary>
	/// 动画长度(秒)，没有该动画时为0
	/// </summary>
	public float GetAnimTime(string animName)
	{
		return SimpleAnim.GetAnimTime(armature, animName);
	}

	public ActionStage BuildActionStage(string animName)
	{
		return SimpleAnim.BuildActionStage(armature, animName);
	}

	/// <summary>
	/// 把armatureColor作用到龙骨上；没有龙骨时作用到图片的透明度上
	/// </summary>
	public void ApplyColor()
	{
		if (armature != null)
		{
			armature.color = armatureColor;
		}
		else if (sprite != null)
		{
			Color c = sprite.color;
			c.a = armatureColor.alphaMultiplier;
			sprite.color = c;
		}
	}
}
