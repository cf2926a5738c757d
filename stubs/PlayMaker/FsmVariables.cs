// Stand-in for PlayMaker (HutongGames.PlayMaker): FSM variables (NamedVariable, FsmBool... FsmVector3, FsmOwnerDefault) and FsmVariables.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	// A value that an action holds itself, or, with UseVariable and a Name, the FSM's or the globals' variable of that
	// name (bound when the FSM starts). UseVariable without a Name is "None".
	[Serializable]
	public abstract class NamedVariable
	{
		[SerializeField]
		private bool useVariable;
		[SerializeField]
		private string name;

		public bool UseVariable
		{
			get { return useVariable; }
			set { useVariable = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public bool IsNone
		{
			get { return useVariable && string.IsNullOrEmpty(name); }
		}
	}

	[Serializable]
	public class FsmBool : NamedVariable
	{
		[SerializeField]
		private bool value;

		public bool Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public static implicit operator FsmBool(bool value)
		{
			return new FsmBool { Value = value };
		}
	}

	[Serializable]
	public class FsmFloat : NamedVariable
	{
		[SerializeField]
		private float value;

		public float Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public static implicit operator FsmFloat(float value)
		{
			return new FsmFloat { Value = value };
		}
	}

	[Serializable]
	public class FsmInt : NamedVariable
	{
		[SerializeField]
		private int value;

		public int Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public static implicit operator FsmInt(int value)
		{
			return new FsmInt { Value = value };
		}
	}

	[Serializable]
	public class FsmString : NamedVariable
	{
		[SerializeField]
		private string value = "";

		public string Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}

	[Serializable]
	public class FsmGameObject : NamedVariable
	{
		[SerializeField]
		private GameObject value;

		public GameObject Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}

	[Serializable]
	public class FsmObject : NamedVariable
	{
		[SerializeField]
		private UnityEngine.Object value;

		public UnityEngine.Object Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}

	[Serializable]
	public class FsmTexture : FsmObject
	{
		public new Texture Value
		{
			get { return base.Value as Texture; }
			set { base.Value = value; }
		}
	}

	[Serializable]
	public class FsmColor : NamedVariable
	{
		[SerializeField]
		private Color value;

		public Color Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}

	[Serializable]
	public class FsmVector3 : NamedVariable
	{
		[SerializeField]
		private Vector3 value;

		public Vector3 Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}

	public enum OwnerDefaultOption
	{
		UseOwner,
		SpecifyGameObject
	}

	// Which GameObject an action works on: the FSM's own (default) or GameObject. See Fsm.GetOwnerDefaultTarget.
	[Serializable]
	public class FsmOwnerDefault
	{
		public OwnerDefaultOption OwnerOption;
		public FsmGameObject GameObject = new FsmGameObject();
	}

	// The variables of one FSM (PlayMakerFSM.FsmVariables) or the globals (PlayMakerGlobals.Instance.Variables).
	// A test adds variables by setting the arrays, e.g. IntVariables = new FsmInt[] { new FsmInt { Name = "n" } }.
	[Serializable]
	public class FsmVariables
	{
		[SerializeField]
		private FsmBool[] boolVariables = new FsmBool[0];
		[SerializeField]
		private FsmFloat[] floatVariables = new FsmFloat[0];
		[SerializeField]
		private FsmInt[] intVariables = new FsmInt[0];
		[SerializeField]
		private FsmGameObject[] gameObjectVariables = new FsmGameObject[0];

		public FsmBool[] BoolVariables
		{
			get { return boolVariables; }
		}

		public FsmFloat[] FloatVariables
		{
			get { return floatVariables; }
			set { floatVariables = value ?? new FsmFloat[0]; }
		}

		public FsmInt[] IntVariables
		{
			get { return intVariables; }
			set { intVariables = value ?? new FsmInt[0]; }
		}

		public FsmGameObject[] GameObjectVariables
		{
			get { return gameObjectVariables; }
		}

		// The Get/Find lookups answer null when no variable has the name (the game's callers check for null).
		public FsmBool GetFsmBool(string name)
		{
			return Find(boolVariables, name);
		}

		public FsmBool FindFsmBool(string name)
		{
			return Find(boolVariables, name);
		}

		public FsmFloat GetFsmFloat(string name)
		{
			return Find(floatVariables, name);
		}

		public FsmInt GetFsmInt(string name)
		{
			return Find(intVariables, name);
		}

		public FsmGameObject GetFsmGameObject(string name)
		{
			return Find(gameObjectVariables, name);
		}

		// Used when an FSM binds its actions' variables: the variable of that name and type, or null.
		internal NamedVariable Find(Type type, string name)
		{
			if (type == typeof(FsmBool))
			{
				return Find(boolVariables, name);
			}
			if (type == typeof(FsmFloat))
			{
				return Find(floatVariables, name);
			}
			if (type == typeof(FsmInt))
			{
				return Find(intVariables, name);
			}
			if (type == typeof(FsmGameObject))
			{
				return Find(gameObjectVariables, name);
			}
			return null;
		}

		private static T Find<T>(T[] variables, string name) where T : NamedVariable
		{
			if (variables == null)
			{
				return null;
			}
			foreach (T variable in variables)
			{
				if (variable != null && variable.Name == name)
				{
					return variable;
				}
			}
			return null;
		}
	}
}
