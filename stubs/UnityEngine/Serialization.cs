// Stand-in for the Unity engine's serializer rules: which fields are serialized, and deep copies of their values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		const int MaxDepth = 7;
		static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
		static readonly Assembly s_Engine = typeof(Object).Assembly;

		internal static bool IsEngineType(Type t) => t.Assembly == s_Engine;

		// The serialized fields of a type, base classes first. For the game's types: public or [SerializeField],
		// not static, readonly or [NonSerialized], of a serializable type. The engine's own component and value
		// types keep their state in plain fields and auto-properties: all of those of a copyable type.
		internal static List<FieldInfo> Fields(Type type)
		{
			if (s_Fields.TryGetValue(type, out List<FieldInfo> list)) return list;
			list = new List<FieldInfo>();
			Stack<Type> chain = new Stack<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				chain.Push(t);
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (IsEngineType(t) ? IsSerializableType(f.FieldType) || f.FieldType.IsValueType
						: (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializableType(f.FieldType))
						list.Add(f);
				}
			s_Fields[type] = list;
			return list;
		}

		internal static Type ElementType(Type t)
		{
			if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}

		internal static bool IsSerializableClass(Type t)
			=> !t.IsValueType && !t.IsAbstract && !t.IsInterface && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
				&& t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")
				&& !typeof(Delegate).IsAssignableFrom(t);

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			Type e = ElementType(t);
			if (e != null) return ElementType(e) == null && IsSerializableType(e);
			if (t.IsValueType) return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
			return IsSerializableClass(t);
		}

		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		// The value the engine leaves in a serialized field that has none: empty lists and arrays, new class instances.
		internal static object Empty(Type t, int depth)
		{
			Type e = ElementType(t);
			if (e != null) return t.IsArray ? Array.CreateInstance(e, 0) : New(t);
			if (IsSerializableClass(t) && depth < MaxDepth) return New(t);
			return null;
		}

		// Deep copy of a serialized value; engine objects go through remap (clones of the copied hierarchy).
		internal static object Copy(object value, Type t, Func<Object, Object> remap, int depth)
		{
			if (value == null) return Empty(t, depth);
			if (value is Object o) return remap(o);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return value;
			Type e = ElementType(t);
			if (e != null)
			{
				IList src = (IList)value;
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(e, src.Count);
					for (int i = 0; i < src.Count; i++) a.SetValue(Copy(src[i], e, remap, depth + 1), i);
					return a;
				}
				IList l = (IList)New(t);
				foreach (object item in src) l.Add(Copy(item, e, remap, depth + 1));
				return l;
			}
			if (depth >= MaxDepth) return t.IsValueType ? value : null;
			object copy = t.IsValueType ? value : New(value.GetType());
			foreach (FieldInfo f in Fields(value.GetType()))
				f.SetValue(copy, Copy(f.GetValue(value), f.FieldType, remap, depth + 1));
			return copy;
		}

		// Fills the serialized fields of a freshly loaded object that were left null, all the way down.
		internal static void FillEmpty(object target, int depth)
		{
			if (depth >= MaxDepth) return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				object v = f.GetValue(target);
				if (v == null && (v = Empty(f.FieldType, depth + 1)) != null && !f.FieldType.IsValueType) f.SetValue(target, v);
				if (v is IList items && ElementType(f.FieldType) is Type e && IsSerializableClass(e))
				{
					foreach (object item in items)
						if (item != null) FillEmpty(item, depth + 1);
				}
				else if (v != null && IsSerializableClass(f.FieldType)) FillEmpty(v, depth + 1);
			}
		}
	}
}
