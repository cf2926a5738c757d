using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Type-safe wrapper over Unity's OnGUI method enabling constraints based on 
/// GUI elements drawn on screen
/// </summary>
public static class ManagedGUI
{
	/// <summary>
	/// Rectangles for all elements one wants to constrain the interaction from
	/// </summary>
	public static List<Rect> rects = new List<Rect>();

	// OnGUI values
	public static bool Enabled { get { return GUI.enabled; } set { GUI.enabled = value; } }
	public static Color Color { get { return GUI.color; } set { GUI.color = value; } }
	public static Matrix4x4 Matrix{ get { return GUI.matrix; } set { GUI.matrix = value; } }
	public static GUISkin Skin { set { GUI.skin = value; } }

	/// <summary>
	/// Clears all the blocking rects.
	/// </summary>
	public static void ClearRects()
	{
		// Rects are only ever added, so this must be called once per frame before drawing or the
		// blocking areas pile up.
		rects.Clear();
	}

	/// <summary>
	/// Returns whether or not a mouse position would fall inside a blocking rect
	/// </summary>
	/// <returns><c>true</c> if mouse on GUI at the specified mousePos; otherwise, <c>false</c>.</returns>
	/// <param name="mousePos">Mouse position</param>
	public static bool MouseOnGUI(Vector2 mousePos)
	{
		foreach (Rect r in rects) {
			if (r.Contains(mousePos)) {
				return true;
			}
		}

		return false;
	}

	#region GUI elements
	public static bool Button(Rect rect, string str, bool isBlocking)
	{
		// Rects are recorded only on Repaint, so a clear followed by one repaint registers each
		// blocking control once per frame.
		if (isBlocking && Event.current.type == EventType.Repaint) {
			rects.Add(rect);
		}

		return GUI.Button(rect, str);
	}
	public static bool Button(Rect rect, Texture2D image, bool isBlocking)
	{
		if (isBlocking && Event.current.type == EventType.Repaint) {
			rects.Add(rect);
		}

		return GUI.Button(rect, image);
	}
	public static bool Button(Rect rect, Texture2D image, GUIStyle style, bool isBlocking)
	{
		if (isBlocking && Event.current.type == EventType.Repaint) {
			rects.Add(rect);
		}

		return GUI.Button(rect, image, style);
	}
	public static bool Button(Rect rect, string s, GUIStyle style, bool isBlocking)
	{
		if (isBlocking && Event.current.type == EventType.Repaint) {
			rects.Add(rect);
		}

		return GUI.Button(rect, s, style);
	}

	public static void Label(Rect rect, string str, bool isBlocking)
	{
		if (isBlocking && Event.current.type == EventType.Repaint) {
			rects.Add(rect);
		}

		GUI.Label(rect, str);
	}
	public static void Label(Rect rect, string str, GUIStyle style, bool isBlocking)
	{
		if (isBlocking && Event.current.type == EventType.Repaint) {
			rects.Add(rect);
		}

		GUI.Label(rect, str, style);
	}

	public static void DrawTexture(Rect rect, Texture2D tex, bool isBlocking)
	{
		if (isBlocking && Event.current.type == EventType.Repaint) {
			rects.Add(rect);
		}

		GUI.DrawTexture(rect, tex);
	}

	public static void Box(Rect rect, string str, bool isBlocking)
	{
		if (isBlocking && Event.current.type == EventType.Repaint) {
			rects.Add(rect);
		}

		GUI.Box(rect, str);
	}
		
	// Scroll view / PopUpList does not block events (only outside its scroll view when displaying)
    public static Vector2 BeginScrollView(Rect positionRect, Vector2 scrollPos, Rect viewRect)
    {
        return GUI.BeginScrollView(positionRect, scrollPos, viewRect);
    }

    public static void EndScrollView()
    {
        GUI.EndScrollView();
    }
	#endregion

	#region GUILayout elements
	/// <summary>
	/// GetLastRect is only valid after the layout call, so the control is drawn first and its rect
	/// read afterwards.
	/// </summary>
	public static void LayoutLabel (string str, bool isBlocking, params GUILayoutOption[] options) {
		GUILayout.Label(str, options);

		// Draw -> Create bounding rect
		if (isBlocking && Event.current.type == EventType.Repaint) {
			rects.Add(GUILayoutUtility.GetLastRect());
		}
	}

	public static bool LayoutButton (string str, bool isBlocking, params GUILayoutOption[] options) {
		bool result = GUILayout.Button(str, options);

		// Layout -> Create bounding rect
		if (isBlocking && Event.current.type == EventType.Repaint) {
			rects.Add(GUILayoutUtility.GetLastRect());
		}

		return result;
	}

	public static void LayoutBeginArea (Rect rect) {
		GUILayout.BeginArea(rect);
	}
	public static void LayoutEndArea () {
		GUILayout.EndArea();
	}
	#endregion
}
