/*
 * Builds the profile chooser. Start wires the new-game button and creates one ProfileItem row per
 * stored profile, most recently played first, and marks the latest loaded profile. Choosing a row
 * closes the menu, clears progress, sets the current profile and starts the game load. The
 * new-game entry stays on top and is hidden when exactly 99 profiles exist. A row calls
 * UpdateViews after deleting its profile.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiChooseProfile : MonoBehaviour
{

    public RectTransform parentList;
    public GameObject newGameItem;
    public Button newGameButton;
    public GameObject ListItemPrefab;

    private List<AppProgressionManager.ProfileView> profiles;

    private void Start()
    {
        newGameButton.onClick.AddListener(CreateNewProfile);
        InitViews();
    }

    private void InitViews()
    {
        profiles = AppProgressionManager.GetProfilesForUi();
        // The parameter names are swapped, so this sorts descending by lastPlayed, with the newest
        // first.
        profiles.Sort((AppProgressionManager.ProfileView y, AppProgressionManager.ProfileView x) => x.lastPlayed.CompareTo(y.lastPlayed));

        foreach (var profile in profiles) // foreach profile in list
        {
            GameObject item = Instantiate(ListItemPrefab, parentList, false);
            ProfileItem uiProfileItem = item.GetComponent<ProfileItem>();
            uiProfileItem.UiProfile = this;
            uiProfileItem.PopulateForProfile(profile);
	        
            uiProfileItem.profileButton.onClick.AddListener(() =>
            {
                SceneController.Instance.uiMenu.CloseMenu();

                AppMaster.Instance.ClearProgress();

                AppProgressionManager.CurrentProfileIndex = profile.index;
                // Only profiles without a parent are saved as the latest loaded one.
                if (!AppProgressionManager.ProfileHasParent(profile.index))
                {
                    AppProgressionManager.SaveLatestLoadedProfile();
                }
                AppProgressionManager.InitializeGameLoad();
            });

            //compares profile with number in app progression manager
            if (profile.index == AppProgressionManager.GetLatestLoadedProfileId())
            {
                //sets the focus game object active.
                uiProfileItem.focusObject.SetActive(true);
            }
        }

        // Rows were appended after the new-game entry, so it is moved back to the top.
        newGameItem.transform.SetAsFirstSibling();
        
		//The progression manager has only 99 profiles saves, hence this check to see if less than 99 saves exist
	    if (profiles.Count == 99) {
            newGameItem.SetActive(false);
        }
    }

    public void CreateNewProfile()
    {
        SceneController.Instance.uiMenu.CloseMenu();
        AppMaster.Instance.createNewProfile = true;
        AppMaster.Instance.ClearProgress();
        SceneManager.LoadScene(1);
    }

    public void UpdateViews()
    {
        // Rows are not rebuilt here; the deleted row destroys itself.
        profiles = AppProgressionManager.GetProfilesForUi();

        newGameItem.transform.SetAsFirstSibling();

        if (profiles.Count == 99)
        {
            //If there are 99 save files, we should get rid of the create new profile button
            newGameItem.SetActive(false);
        }
        else
        {
            newGameItem.SetActive(true);
        }
    }

}
