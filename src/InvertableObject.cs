/*
 * Base for objects that change when the glasses toggle. Awake resolves the scene controller, the
 * glasses logic and the renderer and collider to act on, with explicit references taking priority
 * over the object's own components. Start registers the object in the scene's list and applies
 * inversion if the glasses are already on, and again if startsInverted. ToggleInversion flips the
 * collider's layer and the renderer's visibility as the flags choose.
 */
using UnityEngine;

public class InvertableObject : MonoBehaviour
{

	public bool startsInverted = false;
	public bool toggleCollider = false;
	public bool toggleRenderer = false;

	[Header("Optional references")]
	public Renderer renderToggle;
	public Collider colliderToggle;

	protected Renderer myRenderer;
	protected Collider myCollider;
	protected SceneController sC;
	protected GlassesLogic glassesLogic;

	/// <summary>
	/// Layer of the collider's object at Awake, restored when toggling back.
	/// </summary>
	protected int startLayer;
	
	void Awake ()
	{
		sC = SceneController.Instance;

		if(sC == null)
		{
			return;
		}

		if(sC.uiMenu != null)
		{
			glassesLogic = sC.uiMenu.GlassesLogic;
		}

		if(renderToggle == null)
		{
			myRenderer = GetComponent<Renderer>();
		}
		else
		{
			myRenderer = renderToggle;
		}
		
		if(colliderToggle == null)
		{
			myCollider = GetComponent<Collider>();
		}
		else
		{
			myCollider = colliderToggle;
		}

		if (myCollider != null)
		{
			startLayer = myCollider.gameObject.layer;
		}
	}

	protected virtual void Start()
	{
		sC.glassesInvertableObjects.Add(this);

		if(glassesLogic != null && glassesLogic.GlassesOn == true)
			ToggleInversion();

		// With glasses already on and startsInverted set, the two toggles cancel and the object
		// starts in its normal state.
		if(startsInverted)
			ToggleInversion();
	}

	public virtual void ToggleInversion()
	{
		if(toggleCollider)
		{
			// Any layer other than startLayer counts as inverted, so the next toggle restores
			// startLayer.
			if(myCollider.gameObject.layer == startLayer)
				myCollider.gameObject.layer = LayerMask.NameToLayer("InvertedNPCWalkable");
			else
				myCollider.gameObject.layer = startLayer;
		}
		
		if(toggleRenderer)
		{
			myRenderer.enabled = !myRenderer.enabled;
		}
	}

	void OnDestroy()
	{
		if(sC != null)
		{
			sC.glassesInvertableObjects.Remove(this);
		}
	}
}
