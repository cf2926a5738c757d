using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiNewProfile : MonoBehaviour
{
	
    public InputField inputName;
    public InputField inputMail;
    public InputField inputSecret;
    public Button closeButton;
    public Button skipButton;
    public Button clearButton;
	
    public Image closeButtonImage;
    public Sprite replaceSprite;
    
    public Text FormText;
    
    public SignatureDrawer signature;

    //fsm logic
    [Tooltip("PlayMaker fsm to send event to when profile has been created")]
    public PlayMakerFSM fsm;
    public string eventToSend = "NEXT";

    private string lastSecretText;
    private TextGenerator tGenerator;

	// Use this for initialization
	void Start ()
	{
	    tGenerator = new TextGenerator();
		InitView();
	    signature.gameObject.SetActive(true);
	    	
		
	}
	
	
    /// <summary>
    /// Turning the text off for one frame and back on makes the UI redraw it.
    /// </summary>
    IEnumerator UpdateUI()
    {
        	
        FormText.enabled = false;
        yield return new WaitForEndOfFrame();
        FormText.enabled = true;
    }

    public void InitView()
    {
        
		//This is the final action done by the player on the input screen, the SaveProfile method executes actions for this button click
        closeButton.onClick.AddListener(SaveProfile);
		//lets you go to the next scene witout inputting details
		skipButton.onClick.AddListener(SkipProfileCreation);
		//Clears the signature
        clearButton.onClick.AddListener(signature.Clear);

		//makes the close button not interactable during load
        closeButton.interactable = false;
		//starts a coroutine to wait for a frame and then make the close button interactable
        StartCoroutine(CloseButtonInteractableDelay());
		//adds a listener for change of text value
        inputSecret.onValueChanged.AddListener(MultiLineLimit);
    }

	//waits till the end of the frame to make the close button interactable
    IEnumerator CloseButtonInteractableDelay()
    {
        yield return new WaitForEndOfFrame();
        closeButton.interactable = true;
    }

    /// <summary>
    /// The text is laid out in a box twice the field's height; more than 4 lines rolls back to the
    /// last accepted text.
    /// </summary>
    private void MultiLineLimit(string text)
    {
        Vector2 extents = new Vector2(inputSecret.textComponent.rectTransform.rect.width, inputSecret.textComponent.rectTransform.rect.height * 2);
        tGenerator.Populate(text, inputSecret.textComponent.GetGenerationSettings(extents));
        if (tGenerator.lineCount > 4)
            inputSecret.text = lastSecretText;
        else
            lastSecretText = text;
    }

    /// <summary>
    /// Skips profile creation and sets an event to start the game
    /// </summary>
    public void SkipProfileCreation()
	{
		
		int indexSkip = AppProgressionManager.GetFirstFreeProfileIndex();
		//hardcoded to generic name and data
		AppProgressionManager.CreateNewProfile(indexSkip, "Profile", "nothing", "nothing", false);
		
		fsm.SendEvent(eventToSend);
	}

	/// <summary>
	/// Saves the profile
	/// </summary>
	public void SaveProfile()
    {
        // A name, a secret and at least one stroke are required; the mail field may stay empty.
        if (string.IsNullOrEmpty(inputName.text) || string.IsNullOrEmpty(inputSecret.text) || !signature.HasDrawn())
        {
            SceneController.Instance.uiCanvas.popupHanderText.ShowPopUpText("FillProfilePrompt", 3);
            Debug.LogWarning("Missing info...");
        }
        else
        {
            int newIndex = AppProgressionManager.GetFirstFreeProfileIndex();
            AppProgressionManager.CreateNewProfile(newIndex, inputName.text, inputMail.text, inputSecret.text, false);
            // The signature is written on a later render frame, so the file may not exist right
            // after this call.
            signature.SaveAsProfilePicture(newIndex);
            
            fsm.SendEvent(eventToSend);
	        
            //after profile is saved the close button changes icon
            closeButtonImage.sprite = replaceSprite;

        }

        
    }

    public void StartSignatureDrawing()
    {
        signature.StartNewLine();
    }

}
