/*
 * On-screen float tuning sliders for debug play sessions. Add registers a named float property or
 * field on an object or a type, and AddAllAttributedVars registers marked public float fields.
 * ForwardOnGUI draws one box per object or type, stacked downward at x 1648. In each box it reads
 * every value by reflection, lets a slider change it, and writes it back. Entries whose member
 * can't be read are dropped.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class WELVANIXTweakSliders
    {
        private const float yOffset = 0.0f;
        private const float width = 400.0f;
        private const float sliderHeight = 35.0f;
        private const float labelHeight = 20.0f;
        private const float spacing = 12.0f;
        private const float headerHeight = 100.0f;
        private const float valueWidth = 70;

        private static bool isInitialized = false;
        private static GUIStyle labelStyle;
        private static GUIStyle sliderStyle;
        private static GUIStyle sliderThumb;

        public WELVANIXTweakSliders ()
        {
			
        }
		
		

        /// <summary>
        /// Builds the right-aligned white label style once. The slider styles are the active skin's
        /// own objects, so setting their height also changes that skin for other sliders.
        /// </summary>
        private static void Init()
        {
            labelStyle = new GUIStyle();
			labelStyle.alignment = TextAnchor.UpperRight;
			labelStyle.normal.textColor = Color.white;
			labelStyle.fontSize = 25;
			labelStyle.wordWrap = true;
			
            isInitialized = true;
            sliderStyle = GUI.skin.horizontalSlider;
            sliderStyle.fixedHeight = sliderHeight;
            sliderThumb = GUI.skin.horizontalSliderThumb;
            sliderThumb.fixedHeight = sliderHeight;
        }

		/// <summary>
		/// GetFields without flags returns only public fields, so private ones are skipped even if
		/// marked, and non-float fields are ignored. The first TweakableParam found on a field
		/// supplies its range.
		/// </summary>
		public void AddAllAttributedVars(Object o)
		{
			
			
			Type type = o.GetType();
			var fieldInfo = type.GetFields();
			foreach(FieldInfo fi in fieldInfo)
			{
				if(fi.FieldType != typeof(float)){
					continue;
				}
				
				var attributes = fi.GetCustomAttributes(typeof(TweakableParam), true);
				foreach(var attribute in attributes){
					TweakableParam myAttribute = attribute as TweakableParam;
					if (myAttribute != null) {
						Add(o, fi.Name, myAttribute.minValue, myAttribute.maxValue);
						break;	
					}
				}
			}
		}

        /// <summary>
        /// Does nothing outside a playing debug build. Entries for the same object collect in one
        /// list, and adding the same name twice gives two sliders.
        /// </summary>
        public void Add(Object obj, string propName, float min, float max)
        {
            if (Debug.isDebugBuild && Application.isPlaying) 
			{     
                    if ( !isInitialized )
                        Init();
                    // object based
                    if(!objectEntries.ContainsKey(obj))
						objectEntries[obj] = new List<GlitchTweakSliderEntry>();
                    objectEntries[obj].Add(new GlitchTweakSliderEntry(obj, propName, min, max));
            }   
        }
        

        public void Add(Type type, string propName, float min, float max)
        {
            if (Debug.isDebugBuild && Application.isPlaying) 
			{
                    if ( !isInitialized )
                        Init();
                    if(!typeEntries.ContainsKey(type))
						typeEntries[type] = new List<GlitchTweakSliderEntry>();
                    typeEntries[type].Add( new GlitchTweakSliderEntry( type, propName, min, max ) );
             }
        }

		
		Dictionary<Object, List<GlitchTweakSliderEntry>> objectEntries = new Dictionary<Object, List<GlitchTweakSliderEntry>>();
        Dictionary<Type, List<GlitchTweakSliderEntry>>   typeEntries  = new Dictionary<Type, List<GlitchTweakSliderEntry>>();
		
        public void ForwardOnGUI() {
            if (objectEntries == null)
                return;

            float yPosition = 0f;
            // Object sliders first, then type sliders.
            foreach (System.Collections.IDictionary entries in new System.Collections.IDictionary[] { objectEntries, typeEntries })
            foreach (System.Collections.DictionaryEntry pair in entries)
            {
                List<GlitchTweakSliderEntry> valueList = (List<GlitchTweakSliderEntry>)pair.Value;
                // Each slider row takes a 20 label, a 35 slider and a 12 gap, 67 in all, under a
                // 100 header; three entries give a 301-high box, and the next box starts below it.
                float totalElementHeight = WELVANIXTweakSliders.sliderHeight + WELVANIXTweakSliders.labelHeight + WELVANIXTweakSliders.spacing;
                float boxHeight = totalElementHeight * valueList.Count + headerHeight;
                // x 1648 plus width 400 puts the box's right edge at 2048.
                Rect boxRect = new Rect (1648f, yPosition, WELVANIXTweakSliders.width, boxHeight);

                ManagedGUI.Box (boxRect, string.Empty, true);

                GUI.BeginGroup (boxRect);

                // context label
                GUI.Label (new Rect (0, 0, width, headerHeight), pair.Key.ToString (), labelStyle);

                for (int i = 0; i < valueList.Count; i++)
                {
                    GlitchTweakSliderEntry entry = valueList [i];
                    float sliderValue = (float) GetValueFromEntry (entry);

                    // NaN marks a member that couldn't be read. The entry is dropped and the pass
                    // ends early, so the remaining boxes are drawn on the next pass.
                    if (float.IsNaN (sliderValue)) {
                        Debug.Log ("couldn't find '" + entry.propertyOrField + "', removing.");
                        valueList.Remove (entry);
                        return;
                    }
                    
                    if (entry != null) {
                        float y = i * totalElementHeight + headerHeight;
                        Rect labelRect = new Rect (0, y, width, labelHeight);
                        string label = entry.propertyOrField;
                        GUI.Label (labelRect, label, labelStyle);

                        // The slider spans x 70 to 400, to the right of the 70-wide value label
                        // drawn at x 0 on the same row.
                        Rect sliderRect = new Rect (WELVANIXTweakSliders.valueWidth, labelRect.yMax, 330.0f, WELVANIXTweakSliders.sliderHeight);
                        sliderValue = GUI.HorizontalSlider (sliderRect, sliderValue, entry.min, entry.max, sliderStyle, sliderThumb);

                        string valueString = string.Format ("{0:0.##}", sliderValue);
                        Rect valueRect = new Rect (0f, sliderRect.y, valueWidth, WELVANIXTweakSliders.sliderHeight);
                        GUI.Label (valueRect, valueString, labelStyle);

                        // Writes back on every pass, not only when the slider is dragged, so the
                        // member is set to its current value each time.
                        SetValueFromEntry (valueList [i], sliderValue);
                    }
                }
                GUI.EndGroup ();

                yPosition = boxRect.yMax;
            }
        }
		
		/// <summary>
		/// Tries a property first: a missing property makes GetProperty return null, and the
		/// GetValue call then throws NullReferenceException, which falls back to a field read cast
		/// to float. Any further failure gives NaN.
		/// </summary>
		public object GetValueFromEntry(GlitchTweakSliderEntry entry){
			try{
				// try with propery
				return GetPropValue(entry.type, entry.obj, entry.propertyOrField) ;
			} catch (NullReferenceException) {
				try {
					return (float) GetFieldValue(entry.type, entry.obj, entry.propertyOrField);	
				} catch (Exception) {
					return float.NaN;	
				}
			}
		}
		
		/// <summary>
		/// Uses the same fallback as GetValueFromEntry, but a failed field write is ignored
		/// silently.
		/// </summary>
		public void SetValueFromEntry(GlitchTweakSliderEntry entry, object value){
			try{
				SetPropValue(entry.type, entry.obj, entry.propertyOrField, value);
			} catch (NullReferenceException) {
				try {
					SetFieldValue(entry.type, entry.obj, entry.propertyOrField, value);
				} catch (Exception) {}
			}
		}
		
		public object GetPropValue(Type type, object obj, string propName)
        {
            return type.GetProperty(propName).GetValue(obj, null);
        }
		
		public void SetPropValue(Type type, object obj, string propName, object value)
        {
			type.GetProperty(propName).SetValue(obj, value, new object[0]);
        }
		
        public object GetFieldValue(Type type, object obj, string propName)
        {
            return type.GetField(propName).GetValue(obj);
        }

        public void SetFieldValue(Type type, object obj, string propName, object value)
        {
            type.GetField(propName).SetValue(obj, value);
        }
    }

/// <summary>
/// Marks a float field for AddAllAttributedVars and gives the slider's minimum and maximum.
/// </summary>
public class TweakableParam : Attribute{
	public float minValue, maxValue;
	
	
	public TweakableParam(float min, float max){
		minValue = min;
		maxValue = max;
	}
}
