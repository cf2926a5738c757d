/*
 * Fills a Text or TextMesh on the same object with a localized string and applies shared font,
 * size, material and color settings by category. Awake registers the component with the scene
 * controller. Initialize then picks the database for the chosen type, SetGlobalTextSettings
 * applies the category style, and SetLocalizedText looks up textID in the current language.
 * Initialize must run before the other two, since it caches the target components and the
 * database. OnDestroy unregisters the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour {
	
	public string textID;
	private Text textElement;
	private TextMesh textMeshElement;
	private GoogleDataSheetWithKeysHolder textDataBase;
	
	[Space(20)]
	
	[Tooltip("What type of text category does this text belong to?")]
	public TextCategory textCategory;
	
	[Tooltip("Should the text use the local Font set on the Text or TextMesh component?")]
	public bool useLocalFont;
	
	[Tooltip("Should the text use the local Font size set on the Text or TextMesh component?")]
	public bool useLocalSize;
	
	[Tooltip("Should the text use the local Color set on the Text or TextMesh component?")]
	public bool useLocalColor;
	
	private AppMaster aM;
	/// <summary>
	/// Write-only setters let other code replace the references that Awake takes from the
	/// singletons.
	/// </summary>
	public AppMaster AM {
		set {
			aM = value;
		}
	}
	
	private SceneController sC;
	public SceneController SC {
		set {
			sC = value;
		}
	}
	
	public TextDatabaseType textDatabaseType = TextDatabaseType.MENU;
		
	void Awake() {
		sC = SceneController.Instance;
		aM = AppMaster.Instance;
		sC.RegisterLocalizeText(this);
		Initialize();
		SetGlobalTextSettings();
		if(textDatabaseType != TextDatabaseType.NONE) SetLocalizedText();
	}
	
	public void Initialize() {
		textElement = GetComponent<Text>();
		textMeshElement = GetComponent<TextMesh>();
			
		// NONE leaves textDataBase unset, which is why Awake skips SetLocalizedText for it.
		if(textDatabaseType == TextDatabaseType.COLLECTABLES) textDataBase = aM.settings.collectableTextDatabase;
		else if (textDatabaseType == TextDatabaseType.STORYSETS) textDataBase = aM.settings.storySetTextDatabase;
		else if (textDatabaseType == TextDatabaseType.MENU) textDataBase = aM.settings.menuTextDatabase;
		else if (textDatabaseType == TextDatabaseType.DIALOGUE) textDataBase = sC.dialogueTextDataBase;
	}
	
	public void SetLocalizedText(){
		// A Text component takes precedence over a TextMesh, and an empty textID only logs.
		if(textID.Length > 0 && textElement != null) {
			textElement.text = textDataBase.GetData(textID, aM.Language);
		} else if (textID.Length > 0 && textMeshElement != null) {
			textMeshElement.text = textDataBase.GetData(textID, aM.Language);	
		} else {
			Debug.Log("Either the textID or the textElement has not been set");
		}
	}
	
	public void SetGlobalTextSettings() {
		AppSettings settings = aM.settings;
		// USELOCAL keeps every setting as it was authored on the component.
		if(textCategory == TextCategory.USELOCAL) return;
		
		if(textCategory == TextCategory.TITLE) ChangeTextSettings(settings.titleFont, settings.titleSize, settings.titleMat, settings.titleColor);
		else if(textCategory == TextCategory.NORMAL) ChangeTextSettings(settings.normalFont, settings.normalSize, settings.normalMat, settings.normalColor);
		else if(textCategory == TextCategory.SIGNS) ChangeTextSettings(settings.signsFont, settings.signsSize, settings.signsMat, settings.signsColor);
	}
	
	void ChangeTextSettings(Font font, int fontSize, Material mat, Color color) {
		if(textElement != null) {
			if(!useLocalFont) textElement.font = font;	
			if(!useLocalSize) textElement.fontSize = fontSize;		
			if(!useLocalColor) textElement.color = color;	
		} else if (textMeshElement != null) {
			if(!useLocalFont) {
				// For a TextMesh the font and the renderer's material change together, and
				// useLocalFont skips both.
				GetComponent<MeshRenderer>().material = mat;
				textMeshElement.font = font;
			}
			if(!useLocalSize) textMeshElement.fontSize = fontSize;
			if(!useLocalColor) textMeshElement.color = color;
		}
	}
	
	void OnDestroy() {
		if(sC != null) sC.UnregisterLocalizeText(this);
	}
	
	public enum TextCategory {
		USELOCAL,
		TITLE,
		NORMAL,
		SIGNS
	}
	
	public enum TextDatabaseType {
		NONE,
		COLLECTABLES,
		STORYSETS,
		MENU,
		DIALOGUE
	}
}
