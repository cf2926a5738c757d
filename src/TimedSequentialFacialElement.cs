/// <summary>
/// One step of a FacialElementSequence: an expression or group, and how many seconds it lasts.
/// </summary>
[System.Serializable]
public class TimedSequentialFacialElement
{
	public SequentialFacialElement sequentialElement;
	public float duration = 1f;
}
