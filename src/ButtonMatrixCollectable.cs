using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the matrix view: the collectable's image, and the quadrant (letter and number)
/// where it is hidden, which MatrixDrag and UiView_Matrix show or encrypt.
/// </summary>
public class ButtonMatrixCollectable : MonoBehaviour
{
	public Button button;
	public Image image;
	public Image background;
	public Text quadrantText;
	public Text quadrantLetterText;
	public Text quadrantNumberText;
	public GameObject newEffect;
}
