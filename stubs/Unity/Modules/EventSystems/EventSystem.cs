// Stand-in for Unity (UnityEngine.EventSystems): EventSystem, UIBehaviour and the event data classes.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class EventSystem : UIBehaviour
	{
		private static EventSystem explicitCurrent;
		private GameObject selected;

		// The test or start sets this to say the pointer is over a UI element.
		internal static bool pointerOverGameObject;

		public static EventSystem current
		{
			get
			{
				if (explicitCurrent != null)
					return explicitCurrent;
				EventSystem found = Object.FindObjectOfType<EventSystem>();
				if (found != null)
					return found;
				if (fallback == null)
				{
					GameObject go = new GameObject("EventSystem");
					fallback = go.AddComponent<EventSystem>();
				}
				return fallback;
			}
			set { explicitCurrent = value; }
		}

		private static EventSystem fallback;

		public static bool PointerOverGameObject
		{
			get { return pointerOverGameObject; }
			set { pointerOverGameObject = value; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return selected; }
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			this.selected = selected;
		}

		public bool IsPointerOverGameObject()
		{
			return pointerOverGameObject;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return pointerOverGameObject;
		}
	}

	public class BaseEventData
	{
		private EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int pointerId { get; set; }
		public int clickCount { get; set; }
		public InputButton button { get; set; }
		public bool dragging { get; set; }
		public GameObject rawPointerPress { get; set; }
	}
}
