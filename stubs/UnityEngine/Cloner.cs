// Stand-in for the Unity engine's Instantiate: clones a whole hierarchy with its serialized fields.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original is Component c ? c.gameObject : original as GameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			Func<Object, Object> remap = o => o == null ? null : map.TryGetValue(o, out Object m) ? m : o;
			if (srcRoot == null)
			{
				// An asset that is not a GameObject (a placeholder Sprite, a ScriptableObject ...).
				Object copy = (Object)Serialization.New(original.GetType());
				foreach (FieldInfo f in Serialization.Fields(original.GetType()))
					f.SetValue(copy, Serialization.Copy(f.GetValue(original), f.FieldType, remap, 1));
				copy.name = original.name + "(Clone)";
				return copy;
			}

			GameObject root = Build(srcRoot, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component sc && !(sc is Transform))
				{
					Component cc = (Component)pair.Value;
					if (sc is Behaviour sb) ((Behaviour)cc).m_Enabled = sb.m_Enabled;
					foreach (FieldInfo f in Serialization.Fields(sc.GetType()))
						f.SetValue(cc, Serialization.Copy(f.GetValue(sc), f.FieldType, remap, 1));
				}
			root.name = srcRoot.name + "(Clone)";

			Transform rt = root.transform, st = srcRoot.transform;
			if (parent != null)
			{
				rt.m_Parent = parent;
				parent.m_Children.Add(rt);
				root.m_DontDestroy = parent.gameObject.m_DontDestroy;
			}
			else if (!position.HasValue)
			{
				rt.localPosition = st.position;
				rt.localRotation = st.rotation;
			}
			if (position.HasValue)
			{
				rt.position = position.Value;
				rt.rotation = rotation.Value;
			}
			Lifecycle.MakeLive(root);
			return map[original];
		}

		static GameObject Build(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, true);
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_ActiveSelf = src.m_ActiveSelf;
			if (src.transform is RectTransform) Transform.MakeRect(go);
			CopyTransform(src.transform, go.transform);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component sc in src.m_Components)
			{
				if (sc is Transform || sc.m_Destroyed) continue;
				Component cc = (Component)Serialization.New(sc.GetType());
				cc.m_GameObject = go;
				go.m_Components.Add(cc);
				map[sc] = cc;
			}
			foreach (Transform child in src.transform.m_Children)
			{
				GameObject cg = Build(child.gameObject, map);
				cg.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cg.transform);
			}
			return go;
		}

		static void CopyTransform(Transform src, Transform dst)
		{
			dst.localPosition = src.localPosition;
			dst.localRotation = src.localRotation;
			dst.localScale = src.localScale;
			foreach (FieldInfo f in Serialization.Fields(src.GetType()))
				f.SetValue(dst, f.GetValue(src));
		}
	}
}
