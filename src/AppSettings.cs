using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class AppSettings : ScriptableObject
{
	public FacialElement closedEyeLeft;
    public FacialElement closedEyeRight;
    public FacialElement halfClosedEyeLeft;
    public FacialElement halfClosedEyeRight;

    [Space(20)]
	public Font titleFont; 
	public Material titleMat;
	public int titleSize;
	public Color titleColor;

	public Font normalFont;  
	public Material normalMat;
	public int normalSize;
	public Color normalColor;

	public Font signsFont;
	public Material signsMat; 
	public int signsSize;
	public Color signsColor;

	public int laierFontSize;

    [Space(20)]
    public DialogueAudioBank dialogueAudio;

    public AirFilterAudioBank airFilterAudio;

    public GoogleDataSheetWithKeysHolder menuTextDatabase;
    public GoogleDataSheetWithKeysHolder collectableTextDatabase;
    public GoogleDataSheetWithKeysHolder storySetTextDatabase;
    public GoogleDataSheetWithKeysHolder matrixMovieTextDatabase;
    public GoogleDataSheetWithKeysHolder crossLevelsTextDatabase;
    public GoogleDataSheetWithKeysHolder eSectionMovieDatabase;

    [Space(20)]
	public GUISkin inGameGuiMenuSkin;

	public Material wideScreenBarMat;

    public float puppetTPostAudioWait;

    public List<Image> redactImagesNoHit;
    public List<Image> redactImages;
    public Image unRedactImage;
    public Image unRedactImageESection;
    public AudioClip canNotRedactSound;
    public AudioClip canRedactSound;

    [Tooltip("Custom 3D FallOff Curve that ends at a volume of 0 at maxDistance")]
    public AnimationCurve customFallOffCurve;

    [Header("Speech Bubble settings")]
    public StyleHolder speechBubbleStyleActive;
    public StyleHolder speechBubbleStyleInactive;
    public StyleHolder buubleIconStyle;
    public Texture2D loadingTex;
    public Texture2D loadingSpinnerTex;
    public Texture2D arrowStraight;
    public Texture2D arrowLeft;
    public Texture2D arrowRight;
    public Texture2D arrowActiveStraight;
    public Texture2D arrowActiveLeft;
    public Texture2D arrowActiveRight;
    public Texture2D thinkBubbleStraight;
    public Texture2D thinkBubbleLeft;
    public Texture2D thinkBubbleRight;
    public Texture2D arrowBlank;
    public Texture2D pressSymbol;
    public Color SpeecBubbleGlowColor;

    [Header("Speech Bubble sounds")]
    [Tooltip("Sound played when clickable bubble pops up")]
    public AudioClipSetting clickableSpeechBubblePopUpClip;
    [Tooltip("Sound played when bubble with duration is skipped")]
    public AudioClipSetting speechBubbleSkipClip;
    [Tooltip("Sound played when bubble is clicked")]
    public AudioClipSetting clickableSpeechBubbleClickClip;

    [Header("Attractor settings")]
    public GameObject optionalAttractorEffect;
    public GameObject objectiveAttractorEffect;
    public GameObject matrixAttractorEffect;
    public bool turnOffAttractorsWhenClose;
    public float fadeSpeed = 3f;
    [Range(0f, 1f)]
    public float dayMaxAlpha = 0.5f;
    [Range(0f, 1f)]
    public float nightMaxAlpha = 1f;

    [Header("Interactive settings")]

    [Header("Tint interactive effect")]
    public Shader replacementShader;
    public Interpolators.Type isInterpolators;
    public Color32 isColorFrom = new Color32(255, 149, 249, 0);
    public Color32 isColorTo = new Color32(255, 118, 246, 0);
    public float isMultiplierFrom = 1.5f;
    public float isMultiplierTo = 2.5f;
    public float isFadeTime = 1.0f;

    [Header("Line interactive effect")]
    public GameObject interactLineEffect;

    [Header("Outline interactive effect")]
    [Tooltip("Color for the outline when an interactive object can be interacted with")]
    public Color outlineColor = Color.white;
    [Tooltip("Color for the outline when an interactive object is pressed")]
    public Color outlineColorClick = Color.green;
    [Tooltip("The amount of time the outlineColorPress color should be there, this will also work as a delay")]
    public float clickTime = 0.15f;

    public AudioClipSetting clickSound;
    public AudioClipSetting flyToMenuSound;
    public GameObject clickEffectPrefab;
    public AudioClipSetting canClickObjectSound;
    [Tooltip("When blockRaycast is true, it will use these layers to check if it's blocked")]
	public LayerMask blockRayCastLayerMask;

    [Header("Glow effect settings")]
    public GameObject glowEffect;

    [Header("Mouse")]
	public Texture2D normalPointer;
	public Vector2 normalActivePoint;

	public Texture2D hoverPointer;
	public Vector2 normalHoverPoint;

	public Texture2D rollingPointer;
	public Vector2 normalRollingPoint;

	public Texture2D cameraPointer;
	public Vector2 normalCameraPoint;

    public Texture2D redactPointer;
    public Vector2 normalRedactPoint;

    [Header("UI parts and settings")]
	public GameObject uiSettings;

	public GameObject uiMatrix;

	public GameObject uiESection;

	public GameObject uiEventLog;

	public GameObject uiMap;

	public GameObject uiClippingCard;

	public GameObject closeButton;

	public GameObject uiCredits;
	
	public GameObject uiWorldMap;
	
	public GameObject buttonStorySet;
	
	public GameObject uiStorySet;
	
	public GameObject uiLinkBox;
	
	public GameObject buttonCollectable;
	
	public GameObject uiCollectable;

	public GameObject uiCollectableVertical;

	public GameObject buttonCollectableToStorySets;

	public GameObject inspectDecryptButtonGFX;
	public GameObject inspectNoteBoxButtonGFX;
	public GameObject inspectNoteButtonGFX;
	public GameObject inspectNoteLineGFX;
	public Color32 inspectDecryptColor;
	public Color32 inspectNoteColor;
	public Color32 inspectNoteBoxColor;

	public AudioClipSetting uiButtonClick;
	
	public AudioClipSetting storySetButtonClick;

	public AudioClipSetting uiViewRollsDown;
	
	public AudioClipSetting uiViewRollsUp;
	
	public AudioClipSetting menuRollsUp;	
	
	public AudioClipSetting menuRollsDown;
	
	public AudioClipSetting logRollsUp;
	
	public AudioClipSetting logRollsDown;
	
	public AudioClipSetting eSectionRollsUp;

	public AudioClipSetting eSectionRollsDown;
	
	public AudioClipSetting matrixRollsUp;
	
	public AudioClipSetting matrixRollsDown;
	
	public AudioClipSetting mapRollsUp;
	
	public AudioClipSetting mapRollsDown;

	public Sprite playButtonPlay;

	public Sprite playButtonPhoto;
	
	public Sprite playButtonStop;

	public AudioClipSetting playButtonPlaySound;
	
	public AudioClipSetting playButtonStopSound;
	
	public AudioClipSetting completedMatrixCelebration;
	
	public AudioClipSetting completedMatrixCelebrationShort;
	
	public AudioClipSetting completedStorySetCelebration;
	
	public AudioClipSetting firstTimeMatrixSound;
	
	public AudioClipSetting inspectNoteClick;

	public AudioClipSetting inspectDecryptClick;
	
	public AudioClipSetting collectableStorySetClick;
	
	public AudioClipSetting collectableMatrixClick;
	
	public AudioClipSetting matrixRotate;
	
	public AudioClipSetting matrixShake;
	
	public AudioClipSetting descriptionExpandSound;

	public AudioClipSetting descriptionContractSound;
	
	public AudioClipSetting glassesOn;
	
	public AudioClipSetting glassesOff;

	public AudioClipSetting newEffectInMenuSound;

	public AnimationCurve bounceButtonCurve;

	public AnimationCurve bounceEncryptCurve;

    [Tooltip("The sound to play when the collectableView closes and a UiDialog is playing")]
	public AudioClipSetting colDialogAudioStop;

    [Header("Prins Henrik Settings")]
	public HighlightSettings iOSHighlightSettings;
	public HighlightSettings AndroidHighlightSettings;

    [Header("Screen fade in/out Settings")]
	public ScreenFadeSettings FadeSettings;

    [Header("Pop-up Chars")]
    public GameObject popUpCharsEffect;
    public GameObject popDownCharsEffect;
    public AudioClipSetting [] popUpSounds;
    public AudioClipSetting[] popDownSounds;
    public float popUpTime = 1.5f;
    public float popDownTime = 0.8f;

    [Header("Grenades")]
    public AudioClipSetting[] hitPlayerSounds;
    public AudioClipSetting[] hitNPCSounds;

    [Header("FallingSmallProps")]
    public float fallingRiseAgainWaitTime;
    public float fallingFallTime;
    public AnimationCurve fallingFallDownCurve;
    public AudioClipSetting fallingFallSound;
    public float fallingRiseTime;
    public AnimationCurve fallingRiseUpCurve;
    public AudioClipSetting fallingRiseSound;

    public float shreadsGatheredThreshold = 0.5f;
    [Header("Random Stuff")]
    public GameObject dangerZone;
    [Tooltip("How long time the player can move above the maximum allowed speed before getting pushed")]
    public float dangerZoneGracePeriod = 0.75f;

    [Tooltip("Curve that cantrols how the danger zones moves in and out based on T's speed, the curve should go from 0-1")]
    public AnimationCurve dangerZoneAnimation;
    [Tooltip("Curve that cantrols how the danger zones alpha behaves and it's based on T's speed, the curve should go from 0-1")]
    public AnimationCurve dangerZoneAlpha;
    public CameraCullDistances[] cameraCullDistances;
    public GameObject waterSplashEffect;
    public GameObject shadow;
    public List<CamControlParentedSettings> CamSettingsDebug;

    [Header("General Audio")]
    // SoundBus(leaf) things
    [Tooltip("Dialogue volume, 1: full, 0: silent")]
	[Range(0f, 1f)]
	public float dialogueVolulme = 1f; // [0,1]
    [Tooltip("1: full, 0: silent")]
    [Range(0f, 1f)]
    public float dialogueMusicDampening = 0.5f; // [0, 1]

    [Tooltip("1: Full 3D Pan, 180: No 3D pan, 360: Full reversed 3D Pan")]
    [Range(0f, 360f)]
    public float soundSpread = 90f; // in degrees
    [Tooltip("Strength of the doppler effect")]
    [Range(0f, 5f)]
    public float dopplerLevel = 0.2f;

    [Header("Matrix Colors - Matrix Arrows")]
    public Color32 levelColor0 = new Color32(94, 88, 86, 255);
    public Color32 levelColor1 = new Color32(23, 58, 20, 255);
    public Color32 levelColor2 = new Color32(28, 34, 59, 255);
    public Color32 levelColor3 = new Color32(250, 226, 0, 255);
    public Color32 levelColor4 = new Color32(161, 81, 28, 255);
    public Color32 levelColor5 = new Color32(129, 24, 24, 255);

    [Header("Matrix Colors - Collectable BG")]
    public Color32 levelColor0_C = new Color32(94, 88, 86, 255);
    public Color32 levelColor1_C = new Color32(23, 58, 20, 255);
    public Color32 levelColor2_C = new Color32(28, 34, 59, 255);
    public Color32 levelColor3_C = new Color32(250, 226, 0, 255);
    public Color32 levelColor4_C = new Color32(161, 81, 28, 255);
    public Color32 levelColor5_C = new Color32(129, 24, 24, 255);

    [Header("Matrix Colors - Profile BG")]
    public Color32 levelColor0_P = new Color32(94, 88, 86, 255);
    public Color32 levelColor1_P = new Color32(23, 58, 20, 255);
    public Color32 levelColor2_P = new Color32(28, 34, 59, 255);
    public Color32 levelColor3_P = new Color32(250, 226, 0, 255);
    public Color32 levelColor4_P = new Color32(161, 81, 28, 255);
    public Color32 levelColor5_P = new Color32(129, 24, 24, 255);

    [Header("RedOwl settings")]
    [Tooltip("Daytime RedOwl audiozone size modfier")]
    [Range(0.0f, 1.0f)]
    public float redOwlAudioDayScale = 0.3f;

    public float bubbleArrowOffset = 50f;
    public float bubbleArrowAngleThreshold = 10f;
    public float bubbleArrowLengthFactor = 0.4f;
    public float speechBubbleGlowRate = 1.0f;
    public float speechBubbleDist = 0.1f;

    public Color GetMatrixColorProfileForLevel(int level)
    {
        switch (level)
        {
            case 0:
                return levelColor0_P;

            case 1:
                return levelColor1_P;

            case 2:
                return levelColor2_P;

            case 3:
                return levelColor3_P;

            case 4:
                return levelColor4_P;

            case 5:
                return levelColor5_P;
        }

        return Color.white;
    }

    public Color GetColorForLevel(string levelName)
    {
        if (levelName == "0_50_Space")
        {
            return Color.black;
        }

        if (levelName == "0_20_TsApartment")
        {
            return levelColor0;
        }

        if (levelName == "0_70_PhoneScene")
        {
            return levelColor0;
        }

        if (levelName == "0_80_CarScene")
        {
            return levelColor1;
        }

        if (levelName == "10_0_ArmySportsTraining")
        {
            return levelColor1;
        }

        if (levelName == "10_70_CarScene")
        {
            return levelColor2;
        }

        if (levelName == "20_0_Intelligence")
        {
            return levelColor2;
        }

        if (levelName == "20_90_CarScene")
        {
            return levelColor3;
        }

        if (levelName == "30_0_RedOwl")
        {
            return levelColor3;
        }

        if (levelName == "30_80_CarScene")
        {
            return levelColor4;
        }

        if (levelName == "40_0_TopSecretBlackHoles")
        {
            return levelColor4;
        }

        if (levelName == "40_90_CarScene")
        {
            return levelColor5;
        }

        if (levelName == "50_0_FarSightOfTheMoon")
        {
            return levelColor5;
        }

        if (levelName == "70_0_Credits")
        {
            return levelColor0;
        }

        return Color.white;
    }

    public Color GetColorForNextLevel(string levelName)
    {
        if (levelName == "0_50_Space")
        {
            return levelColor0;
        }

        if (levelName == "0_20_TsApartment")
        {
            return levelColor0;
        }

        if (levelName == "0_70_PhoneScene")
        {
            return levelColor1;
        }

        if (levelName == "0_80_CarScene")
        {
            return levelColor1;
        }

        if (levelName == "10_0_ArmySportsTraining")
        {
            return levelColor2;
        }

        if (levelName == "10_70_CarScene")
        {
            return levelColor2;
        }

        if (levelName == "20_0_Intelligence")
        {
            return levelColor3;
        }

        if (levelName == "20_90_CarScene")
        {
            return levelColor3;
        }

        if (levelName == "30_0_RedOwl")
        {
            return levelColor4;
        }

        if (levelName == "30_80_CarScene")
        {
            return levelColor4;
        }

        if (levelName == "40_0_TopSecretBlackHoles")
        {
            return levelColor5;
        }

        if (levelName == "40_90_CarScene")
        {
            return levelColor5;
        }

        if (levelName == "50_0_FarSightOfTheMoon")
        {
            return Color.black;
        }

        if (levelName == "70_0_Credits")
        {
            return Color.black;
        }

        return Color.white;
    }


    [Serializable]
    public class AudioClipSetting
    {
        public AudioClip clip;
        public bool isDialogue;
        [Range( 0f, 1f )]
        public float volume = 1f;
    }

    public enum TextReferenceType
    {
        DIALOGUE,
        MATRIX_MOVIE,
        ESECTION_MOVIE,
        CROSS_LEVEL,
        MENU
    }

    public string GetDialogueText( TextReferenceType type, string textID, string language = "" )
    {
        SceneController sceneController = SceneController.Instance;

        if ( string.IsNullOrEmpty( language ) )
        {
            language = AppMaster.Instance.Language;
        }

        string text = "?? " + textID;

        switch (type)
        {
            case TextReferenceType.DIALOGUE:

                if ( sceneController != null && SceneController.Instance.dialogueTextDataBase != null )
                {
                    text = SceneController.Instance.dialogueTextDataBase.GetData( textID, language );
                }

                break;

            case TextReferenceType.MATRIX_MOVIE:

                if ( matrixMovieTextDatabase != null )
                {
                    text = matrixMovieTextDatabase.GetData( textID, language );
                }

                break;

            case TextReferenceType.ESECTION_MOVIE:
                
                if ( eSectionMovieDatabase != null )
                {
                    text = eSectionMovieDatabase.GetData( textID, language );
                }

                break;

            case TextReferenceType.CROSS_LEVEL:
                if ( crossLevelsTextDatabase != null )
                {
                    text = crossLevelsTextDatabase.GetData( textID, language );
                }

                break;

            case TextReferenceType.MENU:
                if ( menuTextDatabase != null )
                {
                    text = menuTextDatabase.GetData( textID, language );
                }

                break;
        }

        return text;
    }
}

[Serializable]
public class HighlightSettings 
{
	public enum Downsample {NONE, QUARTER, HALF};
    public bool mobile;
    public Downsample downsampling;

    [Range(-1f, 0f)]
	public float depthOffsetFactor;
    [Range(-100f, 0f)]
    public float depthOffsetUnits;

	public int iterations;
    [Range(0f, 3f)]
	public float minSpread;
    [Range(0f, 3f)]
	public float Spread;
    [Range(0f, 1f)]
	public float Intensity;
	public float SpreadFrom = 0f;
	public float SpreadTo = 1.5f;
	public float SpreadAnimSpeed = 1f;
}
[Serializable]
public class ScreenFadeSettings
{
	public float fadeInTime = 2f;
	public float fadeOutTime = 2f;
	public bool useColorTransition = false;
	public float fadeOutPause = 0f;
	public float fadeInPause = 2f;
	public Interpolators.Type easing;
}

[Serializable]
public class CameraCullDistances
{
    public SingleUnityLayer theLayer;
    public float distance;
}
