/*
 * Fills one profile row with localized labels, play time, a last-played date, collectable and
 * level progress, the saved signature picture and a level-based background colour. The row's
 * delete button confirms through a popup. Deleting the current profile closes the menu, clears
 * progress and reloads scene 0. Deleting any other profile has the UiChooseProfile set through
 * UiProfile refresh, then destroys this row.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ProfileItem : MonoBehaviour
{
    
    public Text nameLabel;
    public Text profileLabel;
    public Text timeLabel;
    public Text progressLabel;
    public Image signatureImage;
    public Image[] backgroundImages;
    public Button deleteButton;
    public Button profileButton;

    public GameObject focusObject;

    private UiChooseProfile uiProfile;

    public UiChooseProfile UiProfile
    {
        set { uiProfile = value; }
    }

    public void PopulateForProfile(AppProgressionManager.ProfileView profileView)
    {
        AppMaster appMaster = AppMaster.Instance;
        GoogleDataSheetWithKeysHolder textDatabase = appMaster.settings.menuTextDatabase;
        nameLabel.text = textDatabase.GetData("Progression_Profile_Name", appMaster.Language);
        profileLabel.text = profileView.displayName;

        // Only the language code DK gives Danish month names; every other language uses en-GB.
        CultureInfo cultureInfo = appMaster.Language == "DK" ? CultureInfo.CreateSpecificCulture("da") : CultureInfo.CreateSpecificCulture("en-GB"); 
      	
        // The date prints as day, abbreviated month and four-digit year in that culture; time is
        // appended as given.
        timeLabel.text = textDatabase.GetData("Progression_Profile_Time", appMaster.Language) + profileView.time + ", " + textDatabase.GetData("Progression_Profile_LastPlayed", appMaster.Language) + profileView.lastPlayed.ToString("d MMM yyyy", cultureInfo);
        var found = profileView.found;
        progressLabel.text = textDatabase.GetData("Progression_Profile_Intel", appMaster.Language) + found + "/" + appMaster.eSectionData.totalNumberOfCollectables + ", " + textDatabase.GetData("Progression_Profile_Level", appMaster.Language) + profileView.level;
        if (File.Exists(AppProgressionManager.ProfileSignaturePath(profileView.index)))
        {
            signatureImage.sprite = LoadSignaturePictureFromFile(profileView.index);
        }

        int level;
        // If level is not a number, TryParse leaves 0, so the colour for level 0 is used.
        int.TryParse(profileView.level, out level);

        foreach (Image image in backgroundImages)
        {
            image.color = appMaster.settings.GetMatrixColorProfileForLevel(level);
        }

        deleteButton.onClick.AddListener(() => { DeleteProfilePopUp(profileView.index); });
    }

    //https://forum.unity.com/threads/solved-how-do-i-save-and-load-an-png-image-within-a-ui-panel.325482/
    private Sprite LoadSignaturePictureFromFile(int profileIndex)
    {
        // LoadImage resizes the texture to the PNG's own size, while the sprite rect below still
        // uses 1024 by 256.
        int width = 1024;
        int height = 256;

        byte[] bytes = File.ReadAllBytes(AppProgressionManager.ProfileSignaturePath(profileIndex));

        Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        texture.filterMode = FilterMode.Point;
        texture.LoadImage(bytes);

        Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));

        return sprite;
    }

    private void DeleteProfilePopUp(int index)
    {
        // Only confirming runs an action; the index is captured so the popup deletes this row's
        // profile.
        SceneController.Instance.ShowPopUp(
            "Progression_Profile_Delete",
            () => { DeleteProfile(index); },
            null,
            "Progression_Profile_Yes",
            "Progression_Profile_No",
            0.6f
        );
    }

    private void DeleteProfile(int index)
    {
        AppProgressionManager.DeleteProfile(index);

        // The current index is read after deletion; a match resets the whole game, and any other
        // index just drops this row.
        if (index == AppProgressionManager.CurrentProfileIndex)
        {
            SceneController.Instance.uiMenu.CloseMenu();
            AppMaster.Instance.ClearProgress();
            SceneManager.LoadScene(0);
        }
        else
        {
            uiProfile.UpdateViews();
            Destroy(gameObject);
        }
    }
}
