/*
 * Projects a blob shadow onto the ground below this object. It raycasts down and places a separate
 * shadow instance at the hit point, fading and widening it with distance. Start, also called from
 * OnEnable because that runs first, creates the shadow from app settings, moves it under a
 * "Shadows" object or the scene root, and places it after the frame ends. With follow set,
 * LateUpdate re-places the shadow whenever this object has moved. Disabling hides the shadow,
 * enabling shows and re-places it, and destroying this object destroys the shadow instance.
 */
using System.Collections;
using UnityEngine;

public class ShadowPlane : MonoBehaviour
{
    public float offset;
    public bool follow;
    public Transform shadow;
    private Transform shadowGFX;
    private Material shadowMat;
    private MeshRenderer shadowRenderer;
    private bool followIsSetup;
    private bool hideShadow;
    private bool startStarted;

    public float maxDistance = 7;
    public float startFadeDistance = 5;

    Vector3 lastCalcPositionPos = Vector3.zero;
    Vector3 startScale = Vector3.one;

    public LayerMask layerMask = -1;

    void OnEnable()
    {
        if (startStarted == false)
        {
            Start();
        }

        UnhideShadow();
    }

    void Start()
    {
        if (startStarted == false)
        {
            if (shadow != null)
            {
                // Any assigned shadow transform is only hidden; the shadow shown is the instance
                // created below.
                shadow.gameObject.SetActive(false);
            }

            if (shadowGFX == null)
            {
                GameObject go = Instantiate(AppMaster.Instance.settings.shadow);
                shadowGFX = go.GetComponent<Transform>();
                shadowGFX.SetParent(transform);
                shadowGFX.localPosition = Vector3.zero;
                shadowGFX.rotation = Quaternion.identity;
                shadowGFX.localScale = Vector3.one;
            }

            if (shadowGFX != null)
            {
                GameObject shadowsObject = GameObject.Find("Shadows");
                if (shadowsObject != null)
                {
                    // Reparenting keeps the world pose, so the shadow no longer moves with this
                    // object and has to be re-placed.
                    shadowGFX.transform.SetParent(shadowsObject.transform);
                }
                else
                {
                    shadowGFX.transform.SetParent(null);
                }

                // Read after reparenting, so this is the base scale in the new parent's space that
                // the distance widening multiplies.
                startScale = shadowGFX.transform.localScale;

                if (follow)
                {
                    SetupForFollow();
                }

                StartCoroutine(PlaceWithDelay());
            }
            else
            {
                Debug.Log("Assign a shadow transform to " + gameObject);
            }

            startStarted = true;
        }
    }

    void SetupForFollow()
    {
        followIsSetup = true;

        if (shadowGFX != null)
        {
            shadowRenderer = shadowGFX.GetComponent<MeshRenderer>();

            if (shadowRenderer != null)
            {
                shadowMat = shadowRenderer.material;
            }
        }
    }

    void LateUpdate()
    {
        if (follow)
        {
            if (shadowGFX != null)
            {
                if (transform.position != lastCalcPositionPos)
                {
                    if (hideShadow == false)
                    {
                        lastCalcPositionPos = transform.position;

                        PlaceShadow();
                    }
                }
            }
        }
    }

    IEnumerator PlaceWithDelay()
    {
        yield return new WaitForEndOfFrame();
        PlaceShadow();
    }

    void PlaceShadow()
    {
        if (followIsSetup == false)
        {
            SetupForFollow();
        }

        RaycastHit hitInfo;
        // The ray starts 0.5 above the pivot and reaches maxDistance + 0.5, so it finds ground
        // from 0.5 above the pivot down to maxDistance below it.
        if (Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, out hitInfo, maxDistance + 0.5f, layerMask.value))
        {
            if (shadowRenderer != null)
            {
                shadowRenderer.enabled = true;
            }

            shadowGFX.position = hitInfo.point + Vector3.up * offset;
            shadowGFX.rotation = Quaternion.LookRotation(hitInfo.normal);
            shadowGFX.rotation = Quaternion.Euler(shadowGFX.rotation.eulerAngles + new Vector3(180, 0, 0));

            // Hit distance is measured from the raised ray origin and mapped from
            // startFadeDistance..maxDistance onto alpha 1..0; with 5 and 7, a 6-unit hit gives
            // 0.5.
            float alpha = MathUtils.ConvertBetweenRanges(hitInfo.distance, startFadeDistance, maxDistance, 1, 0, true);

            if (shadowMat != null)
            {
                shadowMat.SetFloat("_Alpha", alpha);
                // The shadow widens as it fades: 1x base at alpha 1, 1.25x at 0.5, 1.5x at 0.
                shadowGFX.localScale = startScale * (1.5f - alpha * 0.5f);
            }
        }
        else
        {
            if (shadowRenderer != null)
            {
                shadowRenderer.enabled = false;
            }
        }
    }

    public void HideShadow()
    {
        hideShadow = true;
        if (shadowRenderer != null)
        {
            shadowRenderer.enabled = false;
        }
    }

    public void UnhideShadow()
    {
        hideShadow = false;
        if (shadowRenderer != null)
        {
            shadowRenderer.enabled = true;
        }

        // Clearing the cached position makes the next LateUpdate place the shadow again unless the
        // object sits at the world origin.
        lastCalcPositionPos = Vector3.zero;
        PlaceShadow();
    }

    void SetFollow(bool setfollow)
    {
        follow = setfollow;
    }

    void OnDestroy()
    {
        if (shadowGFX != null)
        {
            Destroy(shadowGFX.gameObject);
        }
    }

    void OnDisable()
    {
        HideShadow();
    }
}
