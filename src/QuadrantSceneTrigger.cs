/*
 * When an object tagged Player enters this box, shows quadrantName on the scene's compass if one
 * exists; QuadrantScene reads mat1 and mat2.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider))]
public class QuadrantSceneTrigger : MonoBehaviour
{

    public Material mat1;
    public Material mat2;

    public string quadrantName;

    private void OnTriggerEnter(Collider other)
    {
        if (SceneController.Instance.uiCompass != null)
        {
            if (other.CompareTag("Player"))
            {
                SceneController.Instance.uiCompass.SetQuadrantText(quadrantName);
            }
        }
    }
}
