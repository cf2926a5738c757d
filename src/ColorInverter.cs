using UnityEngine;

public class ColorInverter : MonoBehaviour {

	bool inverted = false;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	Color InvertColor(Color color)
	{
		// Alpha is not carried over; the new Color gets the default alpha of 1.
		return new Color(1-color.r,1-color.g,1-color.b);
	}
}
