/*
 * Keeps at most one InfoScreen shown: SetActive hides the current one, then reparents the new one
 * under this object with an anchored position of zero.
 */
using UnityEngine;

public class InfoScreenHandler : MonoBehaviour {
    public InfoScreen isActive;

    public void SetActive(InfoScreen inS)
    {
        if (isActive != null)
        {
            isActive.SetAsInactive();
        }
        isActive = inS;
        isActive.transform.SetParent(transform);
        RectTransform rt = isActive.GetComponent<RectTransform>();
        rt.anchoredPosition = Vector2.zero;
    }

    public void Close()
    {
        if (isActive != null)
        {
            isActive.SetAsInactive();
        }
    }
}
