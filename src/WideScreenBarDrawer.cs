/*
 * Draws black letterbox bars across the top and bottom of the screen through an extra camera that
 * renders no layers and clears nothing, so only the bars are added over cameras of lower depth.
 * The bars slide in over one second after creation. Exit makes them slide back out and then
 * destroys the object, and CancelExit reverses an exit partway through.
 */
using UnityEngine;

public class WideScreenBarDrawer : MonoBehaviour {

	bool isExiting = false;
	float borderCompleteness = 0f;
	float widescreenBorderWidth = 0.12f;


	public static WideScreenBarDrawer GetInstance(){

        GameObject go = new GameObject("WideScreen bar Drawer");

		return go.AddComponent<WideScreenBarDrawer> ();
	}
	
	public void Awake () {


		Camera cam = gameObject.AddComponent<Camera> ();
		cam.cullingMask = 0;

		cam.clearFlags = CameraClearFlags.Nothing;
		cam.depth = 10f;

        gameObject.layer = (int)CustomLayers.IgnoreUSequencer;
	
	}

    private void Update()
    {
        //Move border on intro
        if (borderCompleteness < 1 && !isExiting)
        {

            borderCompleteness += Time.deltaTime;

            if(borderCompleteness > 1)
            {

                borderCompleteness = 1f;

            }
        }

        //Move border on outro
        if (borderCompleteness > 0f && isExiting)
        {

            borderCompleteness -= Time.deltaTime;

            if (borderCompleteness < 0)
            {

                Destroy(this.gameObject);

            }

        }
    }

    public void Exit() {

		isExiting = true;

	}

	public void CancelExit() {

		isExiting = false;

	}

	private void OnPostRender()
    {
        // Gives each bar's height as a fraction of the screen: at half completeness, 0.5 × 0.12 =
        // 0.06 of the height per bar.
        float amt = this.borderCompleteness * this.widescreenBorderWidth;
		GL.PushMatrix();

		GL.LoadOrtho();

		AppMaster.Instance.settings.wideScreenBarMat.SetPass(0);

		GL.Begin(GL.QUADS);
		GL.Color(Color.black);

		GL.Vertex3 (0f, 0f, 0f);
		GL.Vertex3 (0f, amt, 0f);
		GL.Vertex3 (1f, amt, 0f);
		GL.Vertex3 (1f, 0f, 0f);

		GL.Vertex3 (0f, 1f, 0f);
		GL.Vertex3 (1f, 1f, 0f);
		GL.Vertex3 (1f, 1f - amt, 0f);
		GL.Vertex3 (0f, 1f - amt, 0f);

		GL.End();
		GL.PopMatrix();
	}
}
