/*
 * Shows the most recently loaded profile as one ProfileItem whose button resumes it by setting the
 * current profile and starting the game load, and offers a button that swaps this panel for the
 * profile chooser.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiResumeProgress : MonoBehaviour
{

    public ProfileItem lastProfileItem;
    public Button chooseProfileButton;

    public GameObject profileChooser;

    private void Start()
    {
        InitView();
    }

    public void InitView()
    {
        int profileId = AppProgressionManager.GetLatestLoadedProfileId();
        AppProgressionManager.ProfileView profile = AppProgressionManager.GetProfileViewFor(profileId);
        lastProfileItem.PopulateForProfile(profile);
        // profileId is captured, so the button resumes the profile shown here.
        lastProfileItem.profileButton.onClick.AddListener(() => { ContinueAndLoadLatestProfile(profileId); });
        
        chooseProfileButton.onClick.AddListener(ChooseOtherProfile);
    }

    private void Update()
    {
    }

    public void ContinueAndLoadLatestProfile(int profileId)
    {
        AppProgressionManager.CurrentProfileIndex = profileId;
        AppProgressionManager.InitializeGameLoad();
    }

    public void ChooseOtherProfile()
    {
        profileChooser.SetActive(true);
        gameObject.SetActive(false);
    }
    
}
