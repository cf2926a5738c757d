using UnityEngine;

public class NameTag : MonoBehaviour, WELVANIX_GUIElement
{


	public float maxDistance = 12.0f;
	public float fullAlphaDistance = 8.0f;

	protected const int minWidth = 150;
	protected const int minHeight = 50;
	
	public string nameTag;
	private Rect nameTagRect;
	
	public StyleHolder style;

	private bool isVisible = true;
	private Color alphaCol;

	// Use this for initialization
	void Start ()
	{
		Vector2 labelDims = style.style.CalcSize(new GUIContent(nameTag));
		
		// Adds 20 pixels of horizontal padding to the measured text width.
		labelDims.x += 20.0f;	// give normal guistyle padding
		nameTagRect = new Rect();
		nameTagRect.width = labelDims.x;
		nameTagRect.height = labelDims.y;

		SceneController sc = SceneController.Instance;
		sc.GUIMan.AddGUIElement(this);
	}

	// Update is called once per frame
	void Update ()
	{
		SceneController sc = SceneController.Instance;
		
		// Work out gui pos in scaled game coords
		Vector3 scaledCoord = sc.GUIMan.GetScaledGUICoordForWorldPos(transform.position);

		// Work out if it's out of bounds
		Rect screenRect = new Rect (0.0f, 0.0f, 2048.0f, 1536.0f);

		// Update the screen position of the tag
		nameTagRect.center = scaledCoord;

		float distance = Vector3.Distance(transform.position, sc.tController.transform.position);
		// Full alpha within fullAlphaDistance and zero at maxDistance. Example: with 8 and 12, a
		// distance of 10 gives 0.5.
		float alpha = MathUtils.ConvertBetweenRanges(distance, fullAlphaDistance, maxDistance, 1.0f, 0.0f, true);

		// z > 0 hides tags for points behind the camera.
		isVisible = screenRect.Contains(scaledCoord) && alpha > 0.0f && scaledCoord.z > 0.0f;

		// Make sure our bounds are updated
		nameTagRect = RectTools.FitRectIntoRect(nameTagRect, new Rect(50.0f, 50.0f, 1948.0f, 1436.0f));

		// update alpha

		alphaCol = new Color(1.0f, 1.0f, 1.0f, alpha);
	}

	public void Draw()
	{
		// The colour is restored so later GUI draws are not tinted.
		Color c = GUI.color;
		if (isVisible) {
			GUI.color = alphaCol;
			GUI.Label(nameTagRect, nameTag, style.style);
			GUI.color = c;
		}
	}
	
	public void ForwardUpdate()
	{
		
	}
	
	
	
}
