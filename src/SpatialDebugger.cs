/*
 * Records and replays 3D debug drawings. Arrow and point elements hold world points, move them by
 * a matrix and draw them with Debug.DrawLine. A SpatialDebugView is one snapshot's element list,
 * and a SpatialDebugViewRecorder is an ordered list of snapshots with a cursor. SpatialDebugStorer
 * maps tags to recorders, draws the chosen recorder's current snapshot every Update, and offers
 * OnGUI buttons to pick a tag and step through its snapshots.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SpatialDebugElement{
	protected Color visColor;
	protected string tag;

	protected SpatialDebugElement (Color col, string tagName)
	{
		visColor = col;
		tag = tagName;
	}
	
	public abstract void Draw();
	public abstract void TransformPoints(Matrix4x4 transformationMatrix);
	public abstract Vector3 MainPosition { get; }
}

public class CustomDebugArrow : SpatialDebugElement{
	
	Vector3 startPosition;
	Vector3 endPosition;
	
	Vector3[] arrowHeadBases;


	public CustomDebugArrow (Color col, Vector3 startPos, Vector3 endPos, string tag) : base(col, tag)
	{
		startPosition = startPos;
		endPosition = endPos;

		// The head is a tenth of the shaft length, so a shaft from (0,0,0) to (0,0,10) gives a
		// head length of 1.
		float headLength = .1f * (endPosition - startPosition).magnitude;

		// Builds a frame at the head base facing along the shaft; for the example shaft the
		// rotation is identity, the base is (0,0,9), and the four bases are (±0.5,0,9) and
		// (0,±0.5,9).
		Quaternion rotation = Quaternion.LookRotation (endPosition - startPosition);
		Vector3 basePosition = endPosition + (startPosition - endPosition).normalized * headLength;
		Matrix4x4 transformation = new Matrix4x4 ();
		transformation.SetTRS (basePosition, rotation, Vector3.one);

		arrowHeadBases = new Vector3[4];
		arrowHeadBases [0] = transformation.MultiplyPoint (Vector3.right * 0.5f * headLength);
		arrowHeadBases [1] = transformation.MultiplyPoint (Vector3.up * 0.5f * headLength);
		arrowHeadBases [2] = transformation.MultiplyPoint (Vector3.left * 0.5f * headLength);
		arrowHeadBases [3] = transformation.MultiplyPoint (Vector3.down * 0.5f * headLength);

	}

	public override Vector3 MainPosition {
		get {
			return startPosition;
		}
	}

	/// <summary>
	/// Applies the full matrix, translation included, and the effect is cumulative: calling this
	/// twice moves the points twice.
	/// </summary>
	public override void TransformPoints (Matrix4x4 transformationMatrix)
	{
		startPosition = transformationMatrix.MultiplyPoint (startPosition);
		endPosition = transformationMatrix.MultiplyPoint (endPosition);
		for (int i = 0; i < arrowHeadBases.Length; i++) {
			arrowHeadBases[i] = transformationMatrix.MultiplyPoint (arrowHeadBases [i]);		
		}
	}

	public override void Draw ()
	{
		// Debug.DrawLine with no duration lasts one frame, so this must be called each frame; the
		// four extra lines join the head bases to the tip.
		Debug.DrawLine (startPosition, endPosition, visColor);
		for (int i = 0; i < 4; i++) {
			Debug.DrawLine (arrowHeadBases [i], endPosition, visColor);		
		}
	}
	
}

public class CustomDebugPoint : SpatialDebugElement{
	
	Vector3[] spikeEnds;
	Vector3 position;

	
	
	
	/// <summary>
	/// Spikes run size units along the six world axes from pos, and TransformPoints later moves
	/// them along with the center.
	/// </summary>
	public CustomDebugPoint (Color col, Vector3 pos, float size, string tag) : base(col, tag)
	{
		position = pos;
		
		spikeEnds = new Vector3[6];
		spikeEnds[0] = position + Vector3.up * size;
		spikeEnds[1] = position + Vector3.down * size;
		spikeEnds[2] = position + Vector3.forward * size;
		spikeEnds[3] = position + Vector3.back * size;
		spikeEnds[4] = position + Vector3.left * size;
		spikeEnds[5] = position + Vector3.right * size;
	}
	
	public override Vector3 MainPosition {
		get {
			return position;
		}
	}
	
	public override void TransformPoints(Matrix4x4 transformationMatrix){
		for (int i = 0; i < spikeEnds.Length; i++) {
			spikeEnds[i] = transformationMatrix.MultiplyPoint(spikeEnds[i]);
		}
		position = transformationMatrix.MultiplyPoint (position);
	}
	
	public override void Draw(){
		for (int i = 0; i < 6; i++) {
			Debug.DrawLine(position, spikeEnds[i], visColor);			
		}
	}
}



public class SpatialDebugView{
	
	List<SpatialDebugElement> registeredCustomDebugs = new List<SpatialDebugElement>();
	
	public void TransformDebugView(Matrix4x4 transformationMatrix){
		foreach(var customDebug in registeredCustomDebugs){
			customDebug.TransformPoints(transformationMatrix);		
		}
	}
	
	/// <summary>
	/// Shallow copy: a new list of the same element objects, so transforming an element through it
	/// also moves it in this view.
	/// </summary>
	public List<SpatialDebugElement> GetCopyOfRegisteredDebugs(){
		return new List<SpatialDebugElement>(registeredCustomDebugs);
	}
	
	/// <summary>
	/// Copies the given list, so later adds or removes on the caller's list leave this view
	/// unchanged.
	/// </summary>
	public void SetRegisteredDebugs(List<SpatialDebugElement> newDebugs){
		this.registeredCustomDebugs = new List<SpatialDebugElement>(newDebugs);
	}

	public void DrawAllElements(){
		foreach(var debug in registeredCustomDebugs){
			debug.Draw();
		}
	}
	

	public void ClearAllCustomDebugs()
	{
		registeredCustomDebugs.Clear();
	}
	
	public void MakeDebugArrow(Color col, Vector3 startPos, Vector3 endPos, string label = ""){	
		registeredCustomDebugs.Add(new CustomDebugArrow(col, startPos, endPos, label));
	}
	public void MakeDebugPoint(Color col, Vector3 position,float size, string label){	
		registeredCustomDebugs.Add(new CustomDebugPoint(col, position, size, label));
	}
	
}

public class SpatialDebugViewRecorder{
	List<SpatialDebugView> debugSnapshots = new List<SpatialDebugView>();
	
	
	private SpatialDebugView CurrentlyShown{
		get{
			if(currentIndex < 0){
				return null;
			}else{
				return debugSnapshots[currentIndex];
			}
		}
	}
	int currentIndex = -1;
	
	public int CurrentIndex{
		get { return currentIndex; }
	}
	
	public int SnapShotCount{
		get { return debugSnapshots.Count; } 
	}
	
	public void DrawCurrentSnapshot(){
		if(CurrentlyShown != null){
			CurrentlyShown.DrawAllElements();
		}
	}
	
	/// <summary>
	/// The first snapshot puts the cursor at 0, and later snapshots are appended without moving it.
	/// </summary>
	public void AddSnapshot(SpatialDebugView debugs){
		if(currentIndex < 0){
			currentIndex = 0;
		}
		debugSnapshots.Add(debugs);
	}
	

	
	/// <summary>
	/// Steps forward and returns true, or logs a warning and returns false when there are no
	/// snapshots or the cursor is already on the last one.
	/// </summary>
	public bool Advance(){
		
		if(CurrentlyShown == null){
			if(debugSnapshots.Count != 0){
				currentIndex = 0;
			}else{
				Debug.LogWarning("Trying to advance debugsnapshots without any snapshots registered!");
				return false;
			}
		}else{
			if(currentIndex >= debugSnapshots.Count  - 1){
				Debug.LogWarning("Trying to advance - but there are no more snapshots");
				return false;
			}
			currentIndex++;
		}
		
		
		return true;
	}
	
	/// <summary>
	/// Mirror of Advance: it refuses before any snapshot exists or when the cursor is at index 0.
	/// </summary>
	public bool Backtrack(){
		if(CurrentlyShown == null){
			Debug.LogWarning("Trying to backtrack debugsnapshots before having started");
			return false;
		}else{
			if(currentIndex <= 0){
				Debug.LogWarning("Trying to backtrack - but there are no more snapshots");
				return false;
			}
			currentIndex--;
		}
		return true;
	}
	
	
}

public class SpatialDebugStorer : MonoBehaviour{
	
	public Dictionary<string, SpatialDebugViewRecorder> debugViewRecordersForTags = new Dictionary<string, SpatialDebugViewRecorder>();
	
	private static SpatialDebugStorer instance = null;
	
	/// <summary>
	/// In the editor, finds or creates the instance on first access; outside the editor, it returns
	/// whatever is cached without searching.
	/// </summary>
	public static SpatialDebugStorer Instance
	{
	get{
		if(instance == null && Application.isEditor)
		{
			instance = FindObjectOfType<SpatialDebugStorer>();
			if(instance == null)
			{
				GameObject go = new GameObject("SpatialDebugStorer");
				instance = go.AddComponent<SpatialDebugStorer>();
			}
		}
		return instance;
	}}
	
	public static SpatialDebugStorer PeekInstance{
		get{
			return instance;
		}
	}
	
	/// <summary>
	/// Creates an empty recorder the first time a tag is requested, so callers can use any tag
	/// directly.
	/// </summary>
	public SpatialDebugViewRecorder GetRecorderWithTag(string tag){		
		if(!debugViewRecordersForTags.ContainsKey(tag)){
			debugViewRecordersForTags[tag] = new SpatialDebugViewRecorder();
		}		
		return debugViewRecordersForTags[tag];
	}
	
	SpatialDebugViewRecorder selectedRecorder;	
	public bool showDebugGUI = false;
	string selectedTagString = string.Empty;
	
	
	
	/// <summary>
	/// Nothing is drawn until a tag is picked in OnGUI.
	/// </summary>
	void Update(){
		if(selectedRecorder != null){
			selectedRecorder.DrawCurrentSnapshot();
		}
	}
	
	void OnGUI(){
		if(showDebugGUI){
			Rect boxRect = new Rect(0f, 512.0f, 1024, 768);
			GUI.BeginGroup(boxRect);
			
			
			if(selectedRecorder == null){
				foreach (var pair in debugViewRecordersForTags) {
					if(GUILayout.Button(pair.Key)){
						selectedRecorder = pair.Value;
						selectedTagString = pair.Key;
					}
				}
			}else{
				GUILayout.BeginHorizontal();
				
				int snaps = selectedRecorder.SnapShotCount;
				int showing = selectedRecorder.CurrentIndex;
				GUILayout.Label("Showing snapshot " + (showing+1) + " of " + snaps);
				// These buttons repeat single steps: at index 5 of 8 snapshots, Next 10 moves
				// twice to index 7 and logs eight warnings. Previous 10 works the same way toward
				// 0.
				if(GUILayout.Button("Previous 10")){
					for(int i=0; i<10; i++){
						selectedRecorder.Backtrack();				
					}
				}
				// Previous 10 is checked on its own, but these buttons form an else-if chain, so
				// at most one of them acts per event.
				if(GUILayout.Button("Previous")){
					selectedRecorder.Backtrack();				
				}else if(GUILayout.Button("Next")){
					selectedRecorder.Advance();				
				}else if(GUILayout.Button("Next 10")){
					for(int i=0; i<10; i++){
						selectedRecorder.Advance();				
					}
				}else if(GUILayout.Button("Clear")){
					// Drops this tag's recorder; requesting the same tag again later starts an
					// empty one.
					debugViewRecordersForTags.Remove(selectedTagString);
					selectedRecorder = null;
				}
				
				GUILayout.EndHorizontal();
				
				if(GUILayout.Button("Choose Debug Recorder")){
					selectedRecorder = null;
				}
			}
			
			GUI.EndGroup();
		}
	}
	
}
