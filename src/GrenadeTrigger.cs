using UnityEngine;

public class GrenadeTrigger : MonoBehaviour {
  public GameObject throwPrefab;
  private Vector3 originalScale;
  private bool isActive;
  private Collider col;

  void Awake () {
    originalScale = transform.localScale;
    col = GetComponent<Collider>();
  }

  void Update () {
    SceneController scene = SceneController.Instance;
    TController t = scene.tController;

    // Squared distance avoids a square root, so the threshold 10 means about 3.16 units between
    // this object and t.
    bool shouldBeActive = Vector3.SqrMagnitude(transform.position - t.transform.position) < 10f;
    if (shouldBeActive != isActive) {
      // Scaling from the size captured in Awake, rather than from the current scale, keeps
      // repeated toggles from compounding.
      transform.localScale = shouldBeActive ? originalScale * 2f : originalScale;
      isActive = shouldBeActive;
    }

    if (isActive && Input.GetMouseButtonDown(0)) {
      var ray = scene.camControl.cam.ScreenPointToRay(Input.mousePosition);
      RaycastHit hit;
      // The click must hit this object's own collider within 20 units, and t must be standing.
      if (t.TState == TStateType.STANDING && col.Raycast(ray, out hit, 20f)) {
        t.GoToThrowState(Instantiate(throwPrefab), transform.forward);
      }
    }
  }
}
