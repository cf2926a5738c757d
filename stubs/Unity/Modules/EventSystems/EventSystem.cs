// Stand-in for Unity (UnityEngine.EventSystems): EventSystem, UIBehaviour and PointerEventData.
using System;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}
	}

	public class EventSystem : UIBehaviour
	{
		private static EventSystem fallback;

		public static EventSystem current
		{
			get
			{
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
		}

		// No UI is drawn, so the pointer is never over any of it.
		public bool IsPointerOverGameObject()
		{
			return false;
		}
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem)
		{
		}

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public bool dragging { get; set; }
		public GameObject rawPointerPress { get; set; }
	}
}
