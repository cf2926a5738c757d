using UnityEngine;

//This script unparents a head from a legs, so that they can be animated separately using different animations

public class UnParentAndControl : MonoBehaviour {

    public GameObject child;

    private Vector3 scale;

    /// <summary>
    /// Detaches the child at the world root while keeping its local scale, so it can animate
    /// separately.
    /// </summary>
    void Awake() {

        if (child != null) {

            Transform head = this.child.transform;

            scale = head.localScale;

            head.SetParent(null);

            head.localScale = scale;


        }


    }

    /// <summary>
    /// The detached child no longer follows this object's active state, so it is toggled and
    /// destroyed here by hand.
    /// </summary>
    void OnDisable(){

        if(child != null){

            child.gameObject.SetActive(false);

        }

    }

    void OnEnable(){

        if (child != null) {

            child.gameObject.SetActive(true);

        }
    }

    void OnDestroy()
    {

        if (child != null){

            Object.Destroy(child.gameObject);

        }
    }
}
