/*
 * Speech bubble producer for a 3D puppet: the puppet master places the bubble, and the tail points
 * at the mouth, or at the inferred facial parent when no mouth is set.
 */
using UnityEngine;

public class PuppetController : SpeechBubbleProducer {
	public override Vector2 GetBubbleScreenPos(Vector2 bubbleSize, float xOffSet)
	{
		return SceneController.Instance.PuppetMasterInstance.GetNotificationPosForPuppet(this, bubbleSize, xOffSet);
	}
	
	public override Vector2 GetTailTargetScreenPos(bool followAnimation)
	{
		
		Transform targetTrans = face.mouthTransform != null ? face.mouthTransform : face.InferedFacialParent; 
		// When animation is not followed, the cached root-space offset is used, so
		// RecalcArrowTargetOffsetInPuppetRootSpace must run first or the tail points at the puppet
		// root.
		Vector3 targetWorldPos = followAnimation ? targetTrans.position : transform.TransformPoint(arrowTargetOffsetInPuppetRootSpace);
		return SceneController.Instance.GUIMan.GetScaledGUICoordForWorldPos(targetWorldPos);
	}
	
	Vector3 arrowTargetOffsetInPuppetRootSpace;
	public void RecalcArrowTargetOffsetInPuppetRootSpace()
	{
		Transform targetTrans = face.mouthTransform != null ? face.mouthTransform : face.InferedFacialParent;
		arrowTargetOffsetInPuppetRootSpace = transform.InverseTransformPoint(targetTrans.position);
	}

	/// <summary>
	/// Turns the puppet about its y axis toward T with iTween, after the base behaviour.
	/// </summary>
	public override void LookAtT()
	{
		base.LookAtT();
        TController t = SceneController.Instance.tController;
        if((t != null) && (this.gameObject != t))
		    iTween.LookTo(this.gameObject, iTween.Hash("looktarget",t.transform.position,"axis","y","speed",100));
	}

}
