// Stand-in for Unity (UnityEngine): ScriptableObject and CreateInstance.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal static List<ScriptableObject> s_Live = new List<ScriptableObject>();

		public ScriptableObject()
		{
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = CreateSilent(type);
			so.SendCreateMessages();
			return so;
		}

		// For loaders that fill the fields first: makes the instance without Awake/OnEnable;
		// SendCreateMessages() then sends them, as Unity does after loading an asset.
		internal static ScriptableObject CreateSilent(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.m_Name = "";
			// As Unity's serializer leaves a new instance: no null string, array, list or serializable class field.
			SerializedFields.FillNulls(so, 0);
			s_Live.Add(so);
			return so;
		}

		internal void SendCreateMessages()
		{
			PlayerLoop.Message(this, "Awake");
			PlayerLoop.Message(this, "OnEnable");
		}
	}
}
