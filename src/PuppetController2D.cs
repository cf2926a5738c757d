/*
 * Speech bubble producer with a fixed screen placement: the bubble sits at the screen centre
 * shifted by inspector offsets, and the tail target is taken from the last bubble position
 * computed.
 */
using UnityEngine;

public class PuppetController2D : SpeechBubbleProducer {
	public enum TAIL_DIRECTION
	{
		LEFT = 1,
		RIGHT = 2,
		STRAIGHT = 3,
	}
	
	public TAIL_DIRECTION TailDirection = TAIL_DIRECTION.RIGHT;
	
	[Range(-1,1)]
	public float xOffset;
	[Range(-1,1)]
	public float yOffset;
	
	float yPos;
	float xPos;
	float ratio;
	public override Vector2 GetBubbleScreenPos (Vector2 bubbleSize, float xOffSet)
	{
		ratio = (float)Screen.height / (float)Screen.width;
		float screenWidth = AppMaster.Instance.GUIScaleReciproc.x * Screen.width;
		float screenHeight = AppMaster.Instance.GUIScaleReciproc.y * Screen.height;
		// On a 2048x1536 screen with unit scale and zero offsets this gives 1024 and 768, and the
		// ratio 0.75 then turns yPos into 576.
		xPos = screenWidth / 2 + xOffset * 2048f;
		yPos = screenHeight / 2 + yOffset * 2048f;
		// use Ratio when not fixed
		yPos *= ratio;
		return new Vector2(xPos, yPos);
	}
	
	public override Vector2 GetTailTargetScreenPos (bool followAnimation)
	{
		int xOffset = 0;
		switch(TailDirection)
		{
		case TAIL_DIRECTION.LEFT:
			xOffset = -200;
			break;
		case TAIL_DIRECTION.RIGHT:
			xOffset = 200;
			break;
		}
		// Uses xPos and yPos from the last GetBubbleScreenPos call; STRAIGHT keeps the x offset at
		// 0.
		return new Vector2(xPos+xOffset, yPos + 200f);
	}
}
