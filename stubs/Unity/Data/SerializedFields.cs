// Stand-in for Unity (UnityEngine): the serializer's field rules, shared by JsonUtility and Resources.Load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	// Reads the fields Unity serializes: public fields and [SerializeField] non-public fields (not static,
	// readonly, const or [NonSerialized]) of primitive, string, enum, Unity math struct, [Serializable] class/struct,
	// UnityEngine.Object reference, one-dimensional array or List<T> type.
	internal static class SerializedFields
	{
		// Set by Resources.Load while it fills an asset: resolves the string that names a UnityEngine.Object.
		internal delegate Object ReferenceResolver(string value, Type type);

		internal sealed class Context
		{
			public ReferenceResolver resolve;	// null for JsonUtility (object references are kept as they are)
			public string assetName;			// for warnings
		}

		const int MaxDepth = 10;

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// Unity's own value types written as their public fields (or properties when they keep private fields).
		static readonly HashSet<string> mathStructs = new HashSet<string> {
			"Vector2", "Vector3", "Vector4", "Quaternion", "Color", "Color32",
			"Rect", "Bounds", "LayerMask", "Keyframe", "Matrix4x4", "AnimationCurve"
		};
		static readonly Dictionary<string, string[]> structMembers = new Dictionary<string, string[]> {
			{ "Rect", new[] { "x", "y", "width", "height" } },
			{ "Bounds", new[] { "center", "extents" } },
			{ "LayerMask", new[] { "value" } },
			{ "Keyframe", new[] { "time", "value", "inTangent", "outTangent" } },
			{ "AnimationCurve", new[] { "keys" } },
		};

		// ---- rules ----------------------------------------------------------------------------------------------

		internal static bool IsUnityType(Type t) {
			return t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
		}

		// (AnimationCurve, a class, is written the same way: { "keys": [ { "time": 0, "value": 1 }, ... ] })
		internal static bool IsMathStruct(Type t) {
			return IsUnityType(t) && mathStructs.Contains(t.Name);
		}

		static bool IsSerializableClass(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || t.IsAbstract || t.IsInterface)
				return false;
			if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t))
				return false;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
				return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || IsMathStruct(t);
		}

		static Type ListElement(Type t) {
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		internal static bool IsSerializableType(Type t) {
			if (t.IsArray) {
				return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
			}
			Type e = ListElement(t);
			if (e != null)
				return IsSerializableElement(e);
			return IsSerializableElement(t);
		}

		static bool IsSerializableElement(Type t) {
			if (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr))
				return true;
			if (t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t))
				return true;
			return IsSerializableClass(t);
		}

		// The serialized fields of a type, base classes first; the stand-ins' own UnityEngine base classes keep
		// their state privately and are not walked.
		internal static FieldInfo[] Fields(Type type) {
			FieldInfo[] result;
			if (fieldCache.TryGetValue(type, out result))
				return result;
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) {
				if (IsUnityType(t) && !IsMathStruct(t))
					break;
				chain.Insert(0, t);
			}
			List<FieldInfo> list = new List<FieldInfo>();
			foreach (Type t in chain) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
						continue;
					if (f.Name.IndexOf('<') >= 0)
						continue;	// compiler-made backing field of a property
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
						continue;
					if (!IsSerializableType(f.FieldType))
						continue;
					list.RemoveAll(x => x.Name == f.Name);
					list.Add(f);
				}
			}
			result = list.ToArray();
			fieldCache[type] = result;
			return result;
		}

		static FieldInfo FindField(Type type, string name) {
			foreach (FieldInfo f in Fields(type))
				if (f.Name == name)
					return f;
			return null;
		}

		internal static object CreateInstance(Type t) {
			if (t.IsValueType)
				return Activator.CreateInstance(t);
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			// Unity makes a serializable class that has no parameterless constructor without running one.
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		// As Unity's serializer leaves them: a null string is "", a null array or list is empty and a null
		// [Serializable] class field holds a new instance.
		internal static void FillNulls(object obj, int depth) {
			if (obj == null || depth > MaxDepth)
				return;
			foreach (FieldInfo f in Fields(obj.GetType())) {
				Type ft = f.FieldType;
				object v = f.GetValue(obj);
				if (v == null) {
					if (ft == typeof(string))
						v = "";
					else if (ft.IsArray)
						v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ListElement(ft) != null)
						v = Activator.CreateInstance(ft);
					else if (IsSerializableClass(ft) && !ft.IsValueType)
						v = CreateInstance(ft);
					else
						continue;
					f.SetValue(obj, v);
				}
				if (IsSerializableClass(ft) && !IsMathStruct(ft)) {
					FillNulls(v, depth + 1);
					if (ft.IsValueType)
						f.SetValue(obj, v);
				}
			}
		}

		// ---- reading ------------------------------------------------------------------------------------------

		// Sets the fields of obj named in the JSON object; others keep their value.
		internal static void ReadFields(object obj, JsonElement json, Context ctx, int depth) {
			if (json.ValueKind != JsonValueKind.Object)
				return;
			Type type = obj.GetType();
			foreach (JsonProperty p in json.EnumerateObject()) {
				FieldInfo f = FindField(type, p.Name);
				if (f != null) {
					f.SetValue(obj, ReadValue(p.Value, f.FieldType, f.GetValue(obj), ctx, depth + 1));
					continue;
				}
				if (ctx != null && SetUnityMember(obj, p.Name, p.Value, ctx, depth))
					continue;
				if (ctx != null)
					Debug.LogWarning("Resources: " + ctx.assetName + ": " + type.Name + " has no serialized field '" + p.Name + "'");
			}
		}

		// A key of an asset that is no serialized field: a public field or settable property that a stand-in
		// UnityEngine class declares (Unity keeps those in native fields), e.g. "enabled", "text", "sprite".
		static bool SetUnityMember(object obj, string name, JsonElement value, Context ctx, int depth) {
			for (Type t = obj.GetType(); t != null; t = t.BaseType) {
				if (!IsUnityType(t))
					continue;
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (f != null && !f.IsInitOnly) {
					f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj), ctx, depth + 1, true));
					return true;
				}
				PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) {
					object old = p.CanRead ? p.GetValue(obj) : null;
					p.SetValue(obj, ReadValue(value, p.PropertyType, old, ctx, depth + 1, true));
					return true;
				}
			}
			return false;
		}

		internal static object ReadValue(JsonElement el, Type t, object existing, Context ctx, int depth, bool anyType = false) {
			if (depth > MaxDepth)
				return existing;
			if (t == typeof(string)) {
				switch (el.ValueKind) {
					case JsonValueKind.String: return el.GetString();
					case JsonValueKind.Null: return ctx != null ? "" : null;
					case JsonValueKind.Number: return el.GetRawText();
					case JsonValueKind.True: return "True";
					case JsonValueKind.False: return "False";
					default: return existing;
				}
			}
			if (t == typeof(bool)) {
				if (el.ValueKind == JsonValueKind.True) return true;
				if (el.ValueKind == JsonValueKind.False) return false;
				if (el.ValueKind == JsonValueKind.Number) return el.GetDouble() != 0;
				if (el.ValueKind == JsonValueKind.String) return el.GetString() == "true" || el.GetString() == "True";
				return existing ?? false;
			}
			if (t.IsEnum) {
				if (el.ValueKind == JsonValueKind.Number)
					return Enum.ToObject(t, el.GetInt64());
				if (el.ValueKind == JsonValueKind.String)
					return Enum.Parse(t, el.GetString(), true);
				return existing ?? Activator.CreateInstance(t);
			}
			if (t.IsPrimitive) {
				return ReadNumber(el, t, existing);
			}
			if (typeof(Object).IsAssignableFrom(t)) {
				if (ctx == null || ctx.resolve == null)
					return existing;	// JsonUtility writes {"instanceID":..} and does not make objects
				if (el.ValueKind == JsonValueKind.Null)
					return null;
				if (el.ValueKind != JsonValueKind.String)
					return existing;
				string s = el.GetString();
				return string.IsNullOrEmpty(s) ? null : ctx.resolve(s, t);
			}
			if (t.IsArray) {
				Type et = t.GetElementType();
				if (el.ValueKind != JsonValueKind.Array)
					return el.ValueKind == JsonValueKind.Null ? Array.CreateInstance(et, 0) : existing;
				Array arr = Array.CreateInstance(et, el.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in el.EnumerateArray())
					arr.SetValue(ReadValue(item, et, null, ctx, depth + 1), i++);
				return arr;
			}
			Type lt = ListElement(t);
			if (lt != null) {
				IList list = (IList)Activator.CreateInstance(t);
				if (el.ValueKind == JsonValueKind.Array)
					foreach (JsonElement item in el.EnumerateArray())
						list.Add(ReadValue(item, lt, null, ctx, depth + 1));
				return list;
			}
			if (IsMathStruct(t)) {
				return ReadMathStruct(el, t, existing, ctx, depth);
			}
			if (IsSerializableClass(t) || (anyType && el.ValueKind == JsonValueKind.Object && !t.IsAbstract && !t.IsInterface)) {
				if (el.ValueKind != JsonValueKind.Object)
					return existing;
				object obj = existing ?? CreateInstance(t);
				ReadObject(obj, el, ctx, depth);
				return obj;
			}
			return existing;
		}

		// Fills a [Serializable] object and tells it that it was deserialized.
		internal static void ReadObject(object obj, JsonElement el, Context ctx, int depth) {
			ReadFields(obj, el, ctx, depth);
			if (ctx != null)
				FillNulls(obj, depth);
			ISerializationCallbackReceiver receiver = obj as ISerializationCallbackReceiver;
			if (receiver != null)
				receiver.OnAfterDeserialize();
		}

		static object ReadNumber(JsonElement el, Type t, object existing) {
			double d;
			if (el.ValueKind == JsonValueKind.Number) {
				if (t == typeof(long) || t == typeof(ulong)) {
					long l;
					if (el.TryGetInt64(out l))
						return Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
				}
				d = el.GetDouble();
			}
			else if (el.ValueKind == JsonValueKind.String) {
				string s = el.GetString();
				if (s == "NaN") d = double.NaN;
				else if (s == "Infinity") d = double.PositiveInfinity;
				else if (s == "-Infinity") d = double.NegativeInfinity;
				else if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return existing ?? Activator.CreateInstance(t);
			}
			else if (el.ValueKind == JsonValueKind.True || el.ValueKind == JsonValueKind.False) {
				d = el.ValueKind == JsonValueKind.True ? 1 : 0;
			}
			else {
				return existing ?? Activator.CreateInstance(t);
			}
			if (t == typeof(float)) return (float)d;
			if (t == typeof(double)) return d;
			if (t == typeof(char)) return (char)(int)d;
			return Convert.ChangeType(Math.Round(d), t, CultureInfo.InvariantCulture);
		}

		static object ReadMathStruct(JsonElement el, Type t, object existing, Context ctx, int depth) {
			object box = existing ?? CreateInstance(t);
			if (el.ValueKind == JsonValueKind.Array && t.Name != "Matrix4x4") {
				// Shorthand for a vector or colour: [x, y, z] / [r, g, b, a] in member order.
				string[] names = MathMemberNames(t);
				int i = 0;
				foreach (JsonElement item in el.EnumerateArray()) {
					if (i >= names.Length) break;
					SetMathMember(box, t, names[i++], item, ctx, depth);
				}
				return box;
			}
			if (el.ValueKind != JsonValueKind.Object)
				return box;
			foreach (JsonProperty p in el.EnumerateObject())
				SetMathMember(box, t, p.Name, p.Value, ctx, depth);
			return box;
		}

		static string[] MathMemberNames(Type t) {
			string[] names;
			if (structMembers.TryGetValue(t.Name, out names))
				return names;
			List<string> list = new List<string>();
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
				list.Add(f.Name);
			return list.ToArray();
		}

		static void SetMathMember(object box, Type t, string name, JsonElement value, Context ctx, int depth) {
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null && !f.IsStatic) {
				f.SetValue(box, ReadValue(value, f.FieldType, f.GetValue(box), ctx, depth + 1, true));
				return;
			}
			PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
			if (p != null && p.CanWrite)
				p.SetValue(box, ReadValue(value, p.PropertyType, p.GetValue(box), ctx, depth + 1, true));
		}
	}
}
