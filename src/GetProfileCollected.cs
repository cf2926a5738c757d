/*
 * On start, sets this object's Text to the current profile's found count over total collectables,
 * such as 7/30.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetProfileCollected : MonoBehaviour
{
    void Start()
    {
        if (gameObject.GetComponent<Text>() != null)
        {
            gameObject.GetComponent<Text>().text = AppProgressionManager.GetProfileViewFor(AppProgressionManager.CurrentProfileIndex).found + "/" + AppMaster.Instance.eSectionData.totalNumberOfCollectables;
        }
    }
}
