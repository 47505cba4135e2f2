/*
 * Static extension helpers: null-or-empty and index range checks, a list-to-dictionary builder,
 * and a component search limited to direct children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 集合与组件的扩展方法
/// </summary>
public static class ExtCollection
{
	public static bool IsNullOrEmpty<T>(ICollection<T> c)
	{
		return c == null || c.Count == 0;
	}

	public static bool IsLegalIndex<T>(this IList<T> list, int index)
	{
		return index >= 0 && index < list.Count;
	}

	/// <summary>
	/// 以keySelector为键生成字典，键重复时抛异常
	/// </summary>
	public static Dictionary<K, T> ToDictionary<T, K>(this List<T> list, Func<T, K> keySelector)
	{
		var dic = new Dictionary<K, T>(list.Count);
		// A duplicate key makes Dictionary.Add throw, so the whole call fails and no dictionary is
		// returned.
		foreach (var item in list)
			dic.Add(keySelector(item), item);
		return dic;
	}

	/// <summary>
	/// 只在直接子物体中查找组件，没有时返回null
	/// </summary>
	public static T GetComponentInDirectChildren<T>(this Component c) where T : Component
	{
		return c.gameObject.GetComponentInDirectChildren<T>();
	}

	public static T GetComponentInDirectChildren<T>(this GameObject go) where T : Component
	{
		Transform t = go.transform;
		// Children are checked in sibling order, so the first match wins; grandchildren are never
		// searched.
		for (int i = 0; i < t.childCount; i++)
		{
			T comp = t.GetChild(i).GetComponent<T>();
			if (comp != null)
				return comp;
		}
		return null;
	}
}
