using System;
using Object = UnityEngine.Object;

/// <summary>
/// One debug slider: the float property or field it tweaks, on an object or (with obj null) as a
/// static member of a type, and the slider's range.
/// </summary>
public class GlitchTweakSliderEntry
{
	public Object obj;
	public Type type;
	public string propertyOrField;
	public float min;
	public float max;

	public GlitchTweakSliderEntry(Object obj, string propertyOrField, float min, float max)
	{
		this.obj = obj;
		// The member is looked up on the object's own type.
		this.type = obj.GetType();
		this.propertyOrField = propertyOrField;
		this.min = min;
		this.max = max;
	}

	public GlitchTweakSliderEntry(Type type, string propertyOrField, float min, float max)
	{
		this.type = type;
		this.propertyOrField = propertyOrField;
		this.min = min;
		this.max = max;
	}
}
