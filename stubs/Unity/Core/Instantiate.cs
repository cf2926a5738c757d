// Stand-in for Unity (UnityEngine): Instantiate, a copy of a GameObject tree and its components' fields with references inside the tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		// Stand-in types keep their state in any field (auto-properties too), so all their fields are copied;
		// the game's own types are copied as Unity serializes them: public or [SerializeField] fields of serializable types.
		static readonly string[] s_StandInNamespaces = { "UnityEngine", "Holoville", "GooglePlayGames", "Plugins.Android" };
		static readonly string[] s_StandInGlobalTypes = { "PlayMakerFSM", "PlayMakerGlobals", "iTween", "CurvySpline", "CurvySplineBase", "SplinePathMeshBuilder" };

		internal static bool IsStandIn(Type t)
		{
			string ns = t.Namespace;
			if (ns == null) {
				Type top = t;
				while (top.DeclaringType != null)
					top = top.DeclaringType;
				return top.Namespace == null && Array.IndexOf(s_StandInGlobalTypes, top.Name) >= 0;
			}
			if (ns == "HutongGames.PlayMaker")
				return true;
			foreach (string s in s_StandInNamespaces) {
				if (ns == s || ns.StartsWith(s + "."))
					return true;
			}
			return false;
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool setPosition, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || !original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if ((object)srcComp != null)
				srcGo = srcComp.m_GameObject;
			if ((object)srcGo != null) {
				Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				GameObject copy = CloneTree(srcGo, map);
				copy.m_Name = srcGo.m_Name + "(Clone)";
				foreach (KeyValuePair<object, object> e in new List<KeyValuePair<object, object>>(map)) {
					Component sc = e.Key as Component;
					if ((object)sc != null)
						CopyComponent(sc, (Component)e.Value, map);
				}
				Transform t = copy.m_Transform;
				Transform st = srcGo.m_Transform;
				if (setPosition) {
					t.m_LocalPosition = position;
					t.m_LocalRotation = rotation;
				} else if (parent != null && !worldSpace) {
					t.m_Parent = parent;
					parent.m_Children.Add(t);
				} else {
					t.m_LocalPosition = st.position;
					t.m_LocalRotation = st.rotation;
					if (parent != null)
						t.SetParent(parent, true);
				}
				GoLive(copy);
				if (copy.m_Transform.m_Parent == null || !copy.m_Transform.m_Parent.m_GameObject.isAsset) {
					if (copy.activeInHierarchy)
						PlayerLoop.ActivateTree(copy);
				}
				if ((object)srcComp != null)
					return (Object)map[srcComp];
				return copy;
			}
			ScriptableObject so = original as ScriptableObject;
			if ((object)so != null) {
				ScriptableObject c = ScriptableObject.CreateSilent(so.GetType());
				Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				map[so] = c;
				CopyFields(so, c, typeof(ScriptableObject), map);
				c.m_Name = so.m_Name + "(Clone)";
				c.SendCreateMessages();
				return c;
			}
			Object o = original.ShallowCloneObject();
			o.m_Name = original.m_Name + "(Clone)";
			return o;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.m_Name, true);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			Transform st = src.m_Transform;
			if (st is RectTransform) {
				RectTransform rt = (RectTransform)Activator.CreateInstance(st.GetType(), true);
				rt.m_GameObject = go;
				go.m_Transform = rt;
				go.m_Components[0] = rt;
			}
			Transform t = go.m_Transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			map[st] = t;
			foreach (Component c in src.m_Components) {
				if (c is Transform || c.m_Destroyed)
					continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				go.m_Components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in st.m_Children) {
				GameObject cc = CloneTree(child.m_GameObject, map);
				cc.m_Transform.m_Parent = t;
				t.m_Children.Add(cc.m_Transform);
			}
			return go;
		}

		static void GoLive(GameObject go)
		{
			go.isAsset = false;
			PlayerLoop.Register(go);
			foreach (Component c in go.m_Components) {
				if (!(c is Transform))
					PlayerLoop.RegisterComponent(c);
			}
			foreach (Transform child in go.m_Transform.m_Children)
				GoLive(child.m_GameObject);
		}

		static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
		{
			Behaviour sb = src as Behaviour;
			if ((object)sb != null)
				((Behaviour)dst).SetEnabledSilently(sb.enabled);
			if (src is Transform && !(src is RectTransform))
				return;
			ISerializationCallbackReceiver r = src as ISerializationCallbackReceiver;
			if (r != null)
				r.OnBeforeSerialize();
			CopyFields(src, dst, src is Transform ? typeof(Transform) : typeof(Component), map);
			r = dst as ISerializationCallbackReceiver;
			if (r != null)
				r.OnAfterDeserialize();
		}

		// Copies the fields declared between the object's own type and 'stop' (excluded).
		static void CopyFields(object src, object dst, Type stop, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != stop && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
				&& t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool standIn = IsStandIn(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!ShouldCopy(f, standIn))
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, standIn));
				}
			}
		}

		static bool ShouldCopy(FieldInfo f, bool standIn)
		{
			if (f.IsLiteral || f.IsNotSerialized || IsRuntimeCallback(f.FieldType))
				return false;
			if (standIn)
				return true;
			if (f.IsInitOnly)
				return false;
			if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null)
				return false;
			return IsSerializable(f.FieldType);
		}

		// delegates (listeners added at run time) are never serialized, so a copy starts without them
		static bool IsRuntimeCallback(Type t)
		{
			if (t.IsArray)
				t = t.GetElementType();
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				t = t.GetGenericArguments()[0];
			return typeof(Delegate).IsAssignableFrom(t);
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if (typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract)
				return false;
			if (IsStandIn(t))
				return true;
			return t.IsSerializable && !(t.IsGenericType && typeof(IDictionary).IsAssignableFrom(t));
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool standIn)
		{
			// A null value stays null in the copy; Unity's serializer gives a null serialized
			// string, array, list or serializable class field an empty value in the clone.
			if (v == null)
				return null;
			Object uo = v as Object;
			if ((object)uo != null) {
				object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || v is Delegate || v is Type || v is MemberInfo)
				return v;
			// A plain object met twice maps to one copy, so shared references and cycles survive
			// here; Unity's default serializer gives each field its own copy and does not keep
			// such sharing.
			object done;
			if (map.TryGetValue(v, out done))
				return done;
			Array a = v as Array;
			if (a != null) {
				if (a.Rank != 1)
					return a.Clone();
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++)
					na.SetValue(CopyValue(a.GetValue(i), map, standIn), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in (IList)v)
					nl.Add(CopyValue(e, map, standIn));
				return nl;
			}
			IDictionary d = v as IDictionary;
			if (d != null && t.GetConstructor(Type.EmptyTypes) != null) {
				IDictionary nd = (IDictionary)Activator.CreateInstance(t);
				map[v] = nd;
				foreach (DictionaryEntry e in d)
					nd[e.Key] = CopyValue(e.Value, map, standIn);
				return nd;
			}
			if (!t.IsSerializable && !IsStandIn(t))
				return standIn ? v : null;
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			map[v] = copy;
			ISerializationCallbackReceiver r = v as ISerializationCallbackReceiver;
			if (r != null)
				r.OnBeforeSerialize();
			CopyFields(v, copy, typeof(object), map);
			r = copy as ISerializationCallbackReceiver;
			if (r != null)
				r.OnAfterDeserialize();
			return copy;
		}
	}
}
