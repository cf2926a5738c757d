/*
 * Removes its GameObject dieTime seconds after Start, either at once or, with fadeOut, after a
 * further one-second fade.
 */
using UnityEngine;
using System.Collections;

public class DieTime : MonoBehaviour {
	
	[Tooltip("Time before the object is diabled or before it starts fading out if fadeOut is true")]
	public float dieTime = 0.5f;
	public bool fadeOut;
	
	// Use this for initialization
	void Start () {
		if (fadeOut)
			StartCoroutine(DieFade());
		else
			Invoke("DieInstant", dieTime);
	}
	
	void DieInstant(){
		Destroy(this.gameObject);	
	}
	
	IEnumerator DieFade(){
		bool onOff = true;
		float mTime = 0;
		yield return new WaitForSeconds(dieTime);
		
		// mTime counts seconds since the wait ended, so _Alpha falls from 1 at 0 s to 0.5 at 0.5
		// s, and the object is destroyed once mTime reaches 1.
		while(onOff){
			mTime += Time.deltaTime;
			
			if(mTime < 1)
			{
				foreach(Renderer r in this.GetComponentsInChildren<Renderer>())
				{
					if(r.material.HasProperty("_Alpha")){
						r.material.SetFloat("_Alpha", Mathf.Lerp(1.0f, 0.0f, mTime));
					}
				}
				
			}
			else{
				Destroy(this.gameObject);
			}
			
			yield return null;
		}
	}
}
