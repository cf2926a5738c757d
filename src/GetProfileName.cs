/*
 * On start, shows the current profile's name in this object's Text, if it has one.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetProfileName : MonoBehaviour
{
    void Start()
    {
        if (gameObject.GetComponent<Text>() != null)
        {
            gameObject.GetComponent<Text>().text = AppProgressionManager.GetCurrentProfileName();
        }   
    }
}
