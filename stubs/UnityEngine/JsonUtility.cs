// Stand-in for the Unity engine's JsonUtility, on System.Text.Json: the serializer's field rules, enums as numbers.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			using MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				JsonValues.WriteFields(w, obj, 0);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			object obj = Serialization.New(type);
			FromJsonOverwrite(json, obj);
			return obj;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (!(JsonNode.Parse(json) is JsonObject o)) throw new ArgumentException("JSON must represent an object type.");
			JsonValues.ReadFields(o, objectToOverwrite, null, 0);
			Serialization.FillEmpty(objectToOverwrite, 0);
		}
	}

	// JSON values of serialized fields, shared by JsonUtility and the prefab and scene loader.
	internal static class JsonValues
	{
		// Sets the serialized fields named by the keys of o; keys left out keep their values.
		internal static void ReadFields(JsonObject o, object target, Func<string, Type, Object> resolve, int depth)
		{
			foreach (FieldInfo f in Serialization.Fields(target.GetType()))
				if (o.TryGetPropertyValue(f.Name, out JsonNode node))
					f.SetValue(target, Read(node, f.FieldType, f.GetValue(target), resolve, depth + 1));
		}

		internal static object Read(JsonNode node, Type t, object existing, Func<string, Type, Object> resolve, int depth)
		{
			if (typeof(Object).IsAssignableFrom(t))
				return node is JsonValue rv && rv.TryGetValue(out string path) && resolve != null ? resolve(path, t) : null;
			if (node == null) return t == typeof(string) ? null : Serialization.Empty(t, depth);
			if (t == typeof(string)) return node is JsonValue sv && sv.TryGetValue(out string s) ? s : node.ToJsonString();
			if (t == typeof(bool))
				return node is JsonValue bv && bv.TryGetValue(out bool b) ? b : node.GetValueKind() == JsonValueKind.String ? bool.Parse((string)node) : Number(node) != 0;
			// Enum names in strings are also read, ignoring case; Unity's JsonUtility reads enums
			// only as numbers.
			if (t.IsEnum)
				return node.GetValueKind() == JsonValueKind.String ? Enum.Parse(t, (string)node, true) : Enum.ToObject(t, (long)Number(node));
			if (t.IsPrimitive) return Convert.ChangeType(Number(node), t, System.Globalization.CultureInfo.InvariantCulture);
			if (t == typeof(LayerMask))
			{
				if (node is JsonArray names)
				{
					string[] n = new string[names.Count];
					for (int i = 0; i < n.Length; i++) n[i] = (string)names[i];
					return (LayerMask)LayerMask.GetMask(n);
				}
				return (LayerMask)(node.GetValueKind() == JsonValueKind.String ? LayerMask.GetMask((string)node) : (int)Number(node));
			}
			Type e = Serialization.ElementType(t);
			if (e != null)
			{
				JsonArray a = node as JsonArray ?? new JsonArray();
				IList list = t.IsArray ? Array.CreateInstance(e, a.Count) : (IList)Serialization.New(t);
				for (int i = 0; i < a.Count; i++)
				{
					object v = Read(a[i], e, null, resolve, depth + 1);
					if (t.IsArray) list[i] = v;
					else list.Add(v);
				}
				return list;
			}
			if (!(node is JsonObject o)) return existing ?? Serialization.Empty(t, depth);
			object target = existing ?? Serialization.New(t);
			ReadFields(o, target, resolve, depth);
			return target;
		}

		static double Number(JsonNode node)
			=> node.GetValueKind() == JsonValueKind.String
				? double.Parse((string)node, System.Globalization.CultureInfo.InvariantCulture)
				: node.GetValue<double>();

		internal static void WriteFields(Utf8JsonWriter w, object obj, int depth)
		{
			w.WriteStartObject();
			foreach (FieldInfo f in Serialization.Fields(obj.GetType()))
			{
				w.WritePropertyName(f.Name);
				Write(w, f.GetValue(obj), f.FieldType, depth + 1);
			}
			w.WriteEndObject();
		}

		static void Write(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (typeof(Object).IsAssignableFrom(t))
			{
				w.WriteStartObject();
				w.WriteNumber("instanceID", v is Object o && o != null ? o.GetHashCode() : 0);
				w.WriteEndObject();
				return;
			}
			if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
			if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
			if (t == typeof(float)) { w.WriteNumberValue((float)v); return; }
			if (t == typeof(double)) { w.WriteNumberValue((double)v); return; }
			if (t.IsEnum || t.IsPrimitive)
			{
				if (t == typeof(ulong) || t.IsEnum && Enum.GetUnderlyingType(t) == typeof(ulong)) w.WriteNumberValue(Convert.ToUInt64(v));
				else w.WriteNumberValue(Convert.ToInt64(v));
				return;
			}
			if (t == typeof(LayerMask)) { w.WriteStartObject(); w.WriteNumber("m_Mask", (LayerMask)v); w.WriteEndObject(); return; }
			Type e = Serialization.ElementType(t);
			if (e != null)
			{
				w.WriteStartArray();
				if (v != null) foreach (object item in (IList)v) Write(w, item, e, depth + 1);
				w.WriteEndArray();
				return;
			}
			v ??= Serialization.Empty(t, depth);
			if (v == null) { w.WriteStartObject(); w.WriteEndObject(); return; }
			WriteFields(w, v, depth);
		}
	}
}
