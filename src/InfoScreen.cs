/*
 * A toggleable info panel. Start records its original parent and local position and hides it.
 * SetAsActive toggles the panel through the handler, which reparents and centres it, and
 * SetAsInactive puts it back where it started and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoScreen : MonoBehaviour {

    public InfoScreenHandler infoHandler;

    private Vector3 startPos;
    private Transform startParent;

	// Use this for initialization
	void Start () {
        startPos = GetComponent<RectTransform>().localPosition;
        startParent = transform.parent;

        gameObject.SetActive(false);
	}

    public void SetAsActive()
    {
        if (infoHandler.isActive == this)
        {
            SetAsInactive();
            infoHandler.isActive = null;
        }
        else
        {
            gameObject.SetActive(true);
            infoHandler.SetActive(this);
        }
    }

    public void SetAsInactive()
    {
        transform.SetParent(startParent);
        GetComponent<RectTransform>().localPosition = startPos;
        gameObject.SetActive(false);
    }
}
