/*
 * Persists and restores player profiles, per-scene progress and global settings through
 * FileBasedPrefs, using string keys that the nested Keys class builds from a profile name such as
 * "3Profile". Saving gathers live state from AppMaster, SceneController and
 * SceneProgressionManager, flattens sets and dictionaries into comma-separated strings, and writes
 * them out with FileBasedPrefs.ManualySave. Loading has two steps: InitializeGameLoad reads the
 * target scene's progression and position into AppMaster and starts the scene load, and
 * LoadPlayerAndSceneProgress runs after loading completes to restore the rest of the profile
 * state. While AppMaster still holds progression to reconstruct, CanSave refuses writes. The
 * static CurrentProfileIndex selects the profile used by every method that reads or writes profile
 * data without taking a profile argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;

public class AppProgressionManager
{
    #region Keys
    /// <summary>
    /// Builds every FileBasedPrefs key used by the manager. Global keys are returned unchanged.
    /// Per-profile keys append an underscore-prefixed suffix to the profile name. Per-scene keys
    /// put '_' and the scene name between the profile and the suffix. Renaming any constant here
    /// leaves data saved under the old key unreachable, because nothing migrates it.
    /// </summary>
    private class Keys
    {
        // Global settings
        private const string VERSION = "version";
        private const string LANGUAGE = "language";
        private const string LATEST_PROFILE = "lastProfile";
        private const string DIALOGUE_VOLUME = "dialogueVolume";
        private const string MUSIC_VOLUME = "musicVolume";
        private const string SCREEN_RESOLUTION = "screenResolution";
        private const string SCREEN_FULLSCREEN = "screnFullscreen";
        private const string MOUSE_SNAP = "mouseSnap";
        private const string FLYING_SENSITIVITY = "flyingSensitivity";

        // Per profile
        private const string DISPLAY_NAME = "_displayName";
        private const string TIME = "_time";
        private const string LAST_PLAYED = "_lastPlayed";
        private const string SECRET = "_secret";
        private const string MAIL = "_mail";
        private const string PARENT_PROFILE_INDEX = "_parentProfileIndex";

        // Per scene
        private const string CURRENT_SCENE = "_currentScene";
        private const string SCENES_REACHED = "_scenesReached";
        private const string PROGRESSION = "_progression";
        private const string POSITION = "_position";
        private const string POSITION_SAVE_MODE = "_save_mode";
        
        // Per profile
        private const string ABILITIES = "_abilities";
        private const string GLASSESON = "_glassesOn";
        private const string WORLDMAP = "_worldmap";
        private const string CURRENT_MISSIONS = "_cur_missions";
        private const string COMPLETED_MISSIONS = "_com_missions";
        private const string COLLECTIBLE_STORYITEMS = "_col_story";
        private const string COLLECTIBLE_FERRITE_NAMES = "_col_ferritename";
        private const string COLLECTIBLE_REDOWLS_NAMES = "_col_redowlname";
 
        // Per scene
        private const string MINIGAME = "_minigame";

        // Per profile
        private const string INSPECT_BUTTONS_INSPECTED = "_inspectButtonsInspected";
        private const string COLLECTABLE_DESCRIPTION_SEEN = "_collectableDescriptionSeen";
        private const string STORYSET_DESCRIPTION_SEEN = "_storySetDescriptionSeen";
        private const string STORYSET_HAS_NEW_THINGS = "_storySetHasNewThings";
        private const string STORYSET_COMPLETED_SEEN = "_storySetCompletedSeen";
        private const string STORYSET_COMPLETED_MOVIE_SEEN = "_storySetCompletedMovieSeen";
        private const string STORYSET_BUTTON_COMPLETED_CLICKED = "_storySetButtonCompletedClicked";
        private const string STORYSET_BUTTON_UNREDACTED = "_storySetButtonUnRedacted";
        private const string COMPLETED_MATRIX_SEEN = "_completedMatrixSeen";
        private const string COMPLETED_MATRIX_MOVIE_SEEN = "_completedMatrixMovieSeen";
        private const string MAP_COLLECTABLE_SEEN = "_mapCollectableSeen";
        private const string GRENADE_TIPPING_OBJECTS_TIPPED = "_grenadeTippingObjectsTipped";

        // Per profile
        private const string TEST_COLLECTIBLE_COUNT = "_testCollectibleCound";

        //Minigames
        private const string ORIENTEERING_COMPLETION_TIME = "_orienteeringCompletionTime";
        private const string OBSTACLECOURSE_TIME = "_obstacleCourseTime";


        /// <summary>
        /// These global keys are not tied to a profile, so every profile shares the language,
        /// volume, screen and input settings stored under them.
        /// </summary>
        public static string Language { get { return LANGUAGE; } }
        public static string Version { get { return VERSION; } }
        public static string LatestProfile { get { return LATEST_PROFILE; } }
        public static string DialogueVolume { get { return DIALOGUE_VOLUME; } }
        public static string MusicVolume { get { return MUSIC_VOLUME; } }
        public static string ScreenResolution { get { return SCREEN_RESOLUTION; } }
        public static string ScreenFullscreen { get { return SCREEN_FULLSCREEN; } }
        public static string MouseSnapped { get { return MOUSE_SNAP; } }
        public static string FlyingSensitivity { get { return FLYING_SENSITIVITY; } }

        /// <summary>
        /// Per-profile key example: DisplayName("3Profile") gives "3Profile_displayName". Because a
        /// restart profile name is the main name plus "Restart", its keys never collide with the
        /// main profile's keys.
        /// </summary>
        public static string DisplayName(string profile) { return profile + DISPLAY_NAME; }
        public static string ParentProfileIndex(string profile) { return profile + PARENT_PROFILE_INDEX; }

        public static string TimePlayed(string profile) { return profile + TIME; }
        public static string LastPlayed(string profile) { return profile + LAST_PLAYED; }
        public static string SecretText(string profile) { return profile + SECRET; }
        public static string MailAddress(string profile) { return profile + MAIL; }

        public static string ReachedScenes(string profile) { return profile + SCENES_REACHED; }
        public static string CurrentScene(string profile) { return profile + CURRENT_SCENE; }

        public static string CollectedStoryItems(string profile) { return profile + COLLECTIBLE_STORYITEMS; }
        public static string CollectedFerriteCores(string profile) { return profile + COLLECTIBLE_FERRITE_NAMES; }
        public static string CollectedRedOwls(string profile) { return profile + COLLECTIBLE_REDOWLS_NAMES; }

        public static string CurrentMissions(string profile) { return profile + CURRENT_MISSIONS; }
        public static string CompletedMissions(string profile) { return profile + COMPLETED_MISSIONS; }
        public static string Abilities(string profile) { return profile + ABILITIES; }
        public static string GlassesOn(string profile) { return profile + GLASSESON; }
        public static string WorldMap(string profile) { return profile + WORLDMAP; }
        public static string TestCollectibleCount(string profile) { return profile + TEST_COLLECTIBLE_COUNT; }


        /// <summary>
        /// Per-scene key example: ProgressInScene("3Profile", "Lab") gives
        /// "3Profile_Lab_progression". The sceneId is whatever scene name the caller passes,
        /// usually the active scene's name.
        /// </summary>
        public static string ProgressInScene(string profile, string sceneId) { return profile + '_' + sceneId + PROGRESSION; }
        public static string PositionInScene(string profile, string sceneId) { return profile + '_' + sceneId + POSITION; }
        public static string PositionSaveModeInScene(string profile, string sceneId) { return profile + '_' + sceneId + POSITION_SAVE_MODE; }
        /// <summary>
        /// Callers append a minigame's name to this key, so each minigame in a scene gets its own
        /// entry, for example "3Profile_Lab_minigame" followed by the game's name.
        /// </summary>
        public static string MinigameProgressInScene(string profile, string sceneId) { return profile + '_' + sceneId + MINIGAME; }
        public static string InspectButtonsInspected(string profile) { return profile + INSPECT_BUTTONS_INSPECTED; }
        public static string CollectableDescriptionSeen(string profile) { return profile + COLLECTABLE_DESCRIPTION_SEEN; }
        public static string StorySetDescriptionSeen(string profile) { return profile + STORYSET_DESCRIPTION_SEEN; }
        public static string StorySetHasNewThings(string profile) { return profile + STORYSET_HAS_NEW_THINGS; }
        public static string StorySetCompletedSeen(string profile) { return profile + STORYSET_COMPLETED_SEEN; }
        public static string StorySetCompletedMovieSeen(string profile) { return profile + STORYSET_COMPLETED_MOVIE_SEEN; }
        public static string StorySetButtonCompletedClicked(string profile) { return profile + STORYSET_BUTTON_COMPLETED_CLICKED; }
        public static string StorySetButtonUnRedacted(string profile) { return profile + STORYSET_BUTTON_UNREDACTED; }
        public static string CompletedMatrixSeen(string profile) { return profile + COMPLETED_MATRIX_SEEN; }
        public static string CompletedMatrixMovieSeen(string profile) { return profile + COMPLETED_MATRIX_MOVIE_SEEN; }
        public static string MapCollectableSeen(string profile) { return profile + MAP_COLLECTABLE_SEEN; }
        public static string GrenadeTippingObjectsTipped(string profile) { return profile + GRENADE_TIPPING_OBJECTS_TIPPED; }

        public static string OrienteeringCompletionTime(string profile) { return profile + ORIENTEERING_COMPLETION_TIME; }
        public static string ObstacleCourseTime(string profile) { return profile + OBSTACLECOURSE_TIME; }
    }
    #endregion

    /// <summary>
    /// Display-ready summary of one saved profile, filled only by GetProfileViewFor from stored
    /// keys. time is already formatted text, level is the stored ReachedScenes value as raw text,
    /// and found is the total collectible count written as a string.
    /// </summary>
    public struct ProfileView
    {
        public int index;
        public string displayName;
        public string time;
        public DateTime lastPlayed;
        public string level;
        public string found;
        public string secret;
    }

    /// <summary>
    /// Profile indices 0 to 98 are scanned when listing profiles or looking for a free slot, so any
    /// profile stored under a higher index is never found.
    /// </summary>
    public const int MAX_PROFILE_COUNT = 99;
    /// <summary>
    /// Shared selection of the active profile. CreateNewProfile sets it for non-test profiles, and
    /// LoadPlayerAndSceneProgress replaces it with a parent index when the loaded profile has one.
    /// </summary>
    public static int CurrentProfileIndex;
    /// <summary>
    /// These markers are written into the abilities and world map strings and detected on load with
    /// a substring Contains check. Changing one makes older saves lose that ability when they load.
    /// </summary>
    private const string ABILITY_GRENADE = "grenades";
    private const string ABILITY_GLASSES = "glasses";
    private const string ABILITY_WORLDMAP = "worldmap";
    private const string ABILITY_FASTFLY = "fastfly";
    /// <summary>
    /// A profile's name is its index followed by this suffix, so index 3 becomes "3Profile".
    /// DeleteProfile and several lookups rebuild names this way and compare them as strings.
    /// </summary>
    private const string PROFILE = "Profile";
    private const string RESTART_SUFFIX = "Restart";
    private const float DEFAULT_FLYING_SENSITIVITY = 3f;



    /// <summary>
    /// Recomputed on every access from CurrentProfileIndex, so changing the index immediately
    /// redirects every later save and read.
    /// </summary>
    private static string CurrentGameProfile
    {
        get { return CurrentProfileIndex + PROFILE; }
    }
    /// <summary>
    /// The restart snapshot of the current profile, for example "3ProfileRestart". It uses the same
    /// key scheme as a full profile, but GetAllProfileNames only builds names of the form index
    /// plus "Profile", so it is never listed as a profile.
    /// </summary>
    private static string CurrentRestartProfile
    {
        get { return CurrentGameProfile + RESTART_SUFFIX; }
    }
    /// <summary>
    /// SaveGameProgressFor records the active scene as the profile's current scene only when its
    /// name is in this list. Saving in any other scene keeps the previously stored current scene.
    /// </summary>
    private static string[] mainSceneNames = {
        "0_20_TsApartment",
        "10_0_ArmySportsTraining",
        "20_0_Intelligence",
        "30_0_RedOwl",
        "40_0_TopSecretBlackHoles",
        "50_0_FarSightOfTheMoon"
    };

    #region Getters
    /// <summary>
    /// Gets path to profile signature belonging to the profile with the chosen index.
    /// </summary>
    /// <returns>The path.</returns>
    public static string ProfileSignaturePath(int index)
    {
        // Converts the index to the profile name form, for example 3 becomes "3Profile", before
        // building the path.
        return ProfileSignaturePath(index + PROFILE);
    }

    /// <summary>
    /// Gets path to profile signature belonging to the profile with the chosen name.
    /// </summary>
    /// <returns>The path.</returns>
    public static string ProfileSignaturePath(string profile)
    {
        // The image file is named after the profile, for example "3Profile.png", and is placed
        // under FileBasedPrefs.SaveDataPath. DeleteProfile and DeleteAllProgress remove it through
        // this same path.
        return FileBasedPrefs.SaveDataPath + profile + ".png";
    }

    /// <summary>
    /// Builds and returns a ProfileView for the profile with the chosen index.
    /// </summary>
    /// <returns>The profile view for.</returns>
    public static ProfileView GetProfileViewFor(int index)
    {
        // Reads only stored keys, never live AppMaster state, so views can be built for any
        // profile, not only the current one.
        ProfileView view = new ProfileView();

        view.displayName = FileBasedPrefs.GetString(Keys.DisplayName(index.ToString() + PROFILE), string.Empty);
        view.index = index;
        // The stored play time is a float in seconds. ParseTimeToString rounds it and formats it
        // as a TimeSpan string.
        view.time = ParseTimeToString(FileBasedPrefs.GetFloat(Keys.TimePlayed(index + PROFILE)));
        // A missing last-played value yields a default DateTime instead of a parse attempt.
        view.lastPlayed = ParseDateToInt(FileBasedPrefs.GetString(Keys.LastPlayed(index + PROFILE)));

        string collectedStoryItems = FileBasedPrefs.GetString(Keys.CollectedStoryItems(index + PROFILE), string.Empty);
        // Item counts come from comma counts, since the lists are stored as comma-joined names.
        // "a,b,c" has 2 commas, and the length check below adds 1 to give 3. An empty string has 0
        // commas and stays at 0.
        int collectedStoryCount = collectedStoryItems.Count(x => x == ',');
        string collectedFerriteCores = FileBasedPrefs.GetString(Keys.CollectedFerriteCores(index + PROFILE), string.Empty);
        int collectedFerriteCoresCount = collectedFerriteCores.Count(x => x == ',');
        string collectedRedOwls = FileBasedPrefs.GetString(Keys.CollectedRedOwls(index + PROFILE), string.Empty);
        int collectedRedOwlCount = collectedRedOwls.Count(x => x == ',');

        // A non-empty list always holds one more entry than it has commas. An empty list gets no
        // correction, so it counts as 0 and not as 1.
        if (collectedStoryItems.Length > 0) collectedStoryCount++;
        if (collectedFerriteCores.Length > 0) collectedFerriteCoresCount++;
        if (collectedRedOwls.Length > 0) collectedRedOwlCount++;

        // Concatenating with string.Empty turns the summed count into the display string, for
        // example 3 + 2 + 1 becomes "6".
        view.found = (collectedStoryCount + collectedFerriteCoresCount + collectedRedOwlCount) + string.Empty;

        view.level = FileBasedPrefs.GetString(Keys.ReachedScenes(index + PROFILE), string.Empty);
        view.secret = FileBasedPrefs.GetString(Keys.SecretText(index + PROFILE), string.Empty);

        return view;
    }

    /// <summary>
    /// Builds and returns a list of ProfileView structures of all saved profiles 
    /// </summary>
    /// <returns>The profile view for ui.</returns>
    public static List<ProfileView> GetProfilesForUi()
    {
        // Results appear in ascending index order and skip empty slots, so the list position does
        // not equal the profile index. Use the view's index field instead.
        List<ProfileView> profiles = new List<ProfileView>();
        for (int i = 0; i < MAX_PROFILE_COUNT; i++)
        {
            if (HasProfileWithIndex(i))
            {
                profiles.Add(GetProfileViewFor(i));
            }
        }

        return profiles;
    }

    /// <summary>
    /// Gets a list containing the names of all profiles with saved progression
    /// </summary>
    /// <returns>The all profile names.</returns>
    public static List<string> GetAllProfileNames()
    {
        // Returns names in the "<index>Profile" form, which can be passed directly to the string
        // overloads and to ProfileSignaturePath.
        List<string> profileNames = new List<string>();

        for (int i = 0; i < MAX_PROFILE_COUNT; i++)
        {
            if (HasProfileWithIndex(i))
            {
                profileNames.Add(i + PROFILE);
            }
        }
        return profileNames;
    }

    /// <summary>
    /// Gets the index of the first free profile save slot 
    /// </summary>
    public static int GetFirstFreeProfileIndex()
    {
        // Returns the lowest unused index, so slots freed by deletion are reused first. When all
        // 99 slots are taken it returns -1, and callers must check for that before calling
        // CreateNewProfile.
        for (int i = 0; i < MAX_PROFILE_COUNT; i++)
        {
            if (!HasProfileWithIndex(i))
            {
                return i;
            }
        }

        Debug.LogWarning("Couldn't find free profile index! (Remember to check for max number of profiles)");
        return -1;
    }

    public static bool HasProfileWithIndex(int index)
    {
        // A profile exists exactly when its display name key exists. DeleteProgressForProfile
        // keeps that key, so a profile whose progress was wiped is still reported here.
        return FileBasedPrefs.HasKey(Keys.DisplayName(index + PROFILE));
    }
    #endregion

    /// <summary>
    /// Prepares a new profile for creation:
    /// Checks (and deletes) if theprofile is exist
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="email">Email.</param>
    public static void CreateNewProfile(int index, string name, string email = "nothing", string secret = "nothing", bool testProfile = false)
    {
        // Creation is blocked while a load is reconstructing progression, so a new profile cannot
        // be written from half-restored state.
        if (!CanSave())
        {
            Debug.LogWarning("Couldn't create new profile");
            return;
        }
        var profile = index + PROFILE;
        // An existing profile at this index is fully removed first, including progress keys,
        // display name, latest-profile pointer and signature image, before the new values are
        // written.
        if (FileBasedPrefs.HasKey(Keys.DisplayName(profile)))
        {
            DeleteProfile(profile);
        }
        FileBasedPrefs.SetString(Keys.DisplayName(profile), name);
        FileBasedPrefs.SetString(Keys.SecretText(profile), secret);

        // A test profile records the current index as its parent and leaves CurrentProfileIndex
        // unchanged, so ordinary saves keep going to the current profile. Loading the test profile
        // later switches CurrentProfileIndex back to that parent.
        if (testProfile)
        {
            FileBasedPrefs.SetInt(Keys.ParentProfileIndex(profile), CurrentProfileIndex);
        }
        else
        {
            CurrentProfileIndex = index;
        }

        // The new profile is filled from the live game state in AppMaster and SceneController, not
        // from blank defaults. It is written without the save-icon effect.
        SaveGameProgressFor(profile, false);
    }

    /// <summary>
    /// Returns true unless AppMaster holds progression to reconstruct that did not come from debug.
    /// A non-empty ProgressToReconstruct means a load is still in progress.
    /// </summary>
    public static bool CanSave(bool silently = false)
    {
        AppMaster am = AppMaster.Instance;

        if (am.ProgressToReconstruct != null && am.ProgressToReconstruct.Count > 0 && !am.ProgressFromDebug)
        {
            // ParseStringToReachedProgression("") produces a set holding one empty string, so a
            // scene with no saved progression still gives a list of count 1. That case holds
            // nothing to reconstruct, so saving is allowed.
            if (am.ProgressToReconstruct.Count == 1 && string.IsNullOrEmpty(am.ProgressToReconstruct[0]))
            {
                return true;
            }

            // silently only suppresses the error log. The method still returns false, and the
            // caller's save is still skipped.
            if (!silently)
            {
                Debug.LogError("Trying to save while loading!");
            }

            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Saves the game progress to the Current Game Profile.
    /// </summary>
    public static void SaveGameProgress(bool showEffect = true)
    {
        // Saving is skipped with no retry when CanSave fails, so a save requested during a load is
        // lost.
        if (CanSave())
        {
            SaveGameProgressFor(CurrentGameProfile, showEffect);
        }
    }

    /// <summary>
    /// Saves a restart profile. This profile will be used if the user presses "Restart" in the menu.
    /// </summary>
    public static void SaveRestartProfile()
    {
        if (CanSave())
        {
            // Writes a full copy of the current state under the restart profile name.
            // InitializeRestartLoad later reads it back when the player restarts.
            SaveGameProgressFor(CurrentRestartProfile, false);
        }
    }

    /// <summary>
    /// Saves all game progress for the specified profile
    /// </summary>
    private static void SaveGameProgressFor(string profile, bool showEffect)
    {
        // Writes each piece of state in turn under the given profile and ends with one SaveToFile
        // call, which reports a failed write. Position, position mode, minigames and scene
        // progression are keyed by the active scene, so only that scene's per-scene data changes.
        AppMaster am = AppMaster.Instance;
        SceneController sc = SceneController.Instance;

        // Visual effect to indicate that the game is saving
        if( showEffect )
            sc.uiSaveIcon.PlayEffect();

        // SaveAppVersion writes its key and calls ManualySave itself, so the version is written
        // before the rest of the profile data.
        SaveAppVersion();

        // The latest-loaded pointer is updated only when saving the current main profile. Restart
        // and test profile saves leave it alone.
        if (CurrentGameProfile == profile)
        {
            SaveLatestLoadedProfile();
        }
        SavePosition(profile);

        SaveAbilities(profile);
        SaveWorldMap(profile);

        // Save CurrentScene - only if it a main scene
        string currentSceneName = SceneManager.GetActiveScene().name;
        if (mainSceneNames.Contains(currentSceneName))
            FileBasedPrefs.SetString(Keys.CurrentScene(profile), currentSceneName);


        // MaxLevelReached is stored as text. LoadPlayerAndSceneProgress reads it back with
        // int.Parse and a default of "0".
        FileBasedPrefs.SetString(Keys.ReachedScenes(profile), am.MaxLevelReached.ToString());
        SaveCollectibles(profile);

        // These name sets hold "scene|name" entries, which the load parsers split on '|'.
        // CheckStringIntegrity rejects only ',' and ':', so '|' passes through.
        FileBasedPrefs.SetString(Keys.CollectedFerriteCores(profile), StringHashSetToString(am.FerriteCoresFoundNames));
        FileBasedPrefs.SetString(Keys.CollectedRedOwls(profile), StringHashSetToString(am.RedOwlsFoundNames));

        SaveMissions(profile);

        // Each minigame in SceneController.MiniGameProgression is saved under the active scene's
        // minigame key plus its own name.
        foreach (MiniGameData data in sc.MiniGameProgression)
        {
            SaveMiniGameProgression(profile, data);
        }

        // Play time is stored as float seconds and becomes AppMaster.ElapsedGameTime again on
        // load.
        FileBasedPrefs.SetFloat(Keys.TimePlayed(profile), AppMaster.ElapsedGameTime);
        // DateTime.Now.ToString() uses the current culture's format, and ParseDateToInt reads it
        // back with DateTime.Parse.
        FileBasedPrefs.SetString(Keys.LastPlayed(profile), DateTime.Now.ToString());

        // Only the active scene's progression key is overwritten. Progression saved earlier for
        // other scenes stays as it was.
        SaveSceneProgressionElements(profile, SceneProgressionManager.Instance.ReachedProgression);

        SaveUiStates(profile);

        FileBasedPrefs.SetString(Keys.GrenadeTippingObjectsTipped(profile), StringHashSetToString(am.GrenadeTippingObjectNames));

        SaveToFile();
    }

    /// <summary>
    /// Saves the actual progress to file.
    /// </summary>
    private static void SaveToFile()
    {
        // ManualySave reports success as a bool. On failure a popup is shown only if none is
        // already open, so repeated failed saves do not stack popups.
        bool savedSuccessfully = FileBasedPrefs.ManualySave();

        if (!savedSuccessfully && !SceneController.Instance.IsShowingPopUp())
        {
            SceneController.Instance.ShowPopUp("Progression_Save_Error", onOkButton: null, onCancelButton: null, okButtonText: "Menu_OkButton", cancelButtonText: "Menu_CancelButton", volume: 0.6f);
        }
    }

    /// <summary>
    /// Saves the app version.
    /// </summary>
    public static void SaveAppVersion()
    {
        // SavesOutOfDate compares this stored value with Application.version.
        FileBasedPrefs.SetString(Keys.Version, Application.version);
        FileBasedPrefs.ManualySave();
    }

    // Ferrite Cores ===================================================================================
    /// <summary>
    /// Saves the collected FerriteCores for the current profile.
    /// </summary>
    public static void SaveCollectedFerriteCores()
    {
        if (CanSave())
        {
            // Rewrites only the ferrite core list, so collecting a core can be saved without
            // writing the whole profile.
            FileBasedPrefs.SetString(Keys.CollectedFerriteCores(CurrentGameProfile), StringHashSetToString(AppMaster.Instance.FerriteCoresFoundNames));
            FileBasedPrefs.ManualySave();
        }
    }

    /// <summary>
    /// Saves the collectibles.
    /// </summary>
    public static void SaveCollectibles()
    {
        if (CanSave())
        {
            SaveCollectibles(CurrentGameProfile);
            FileBasedPrefs.ManualySave();
        }
    }

    /// <summary>
    /// Saves the collectibles for a profile.
    /// </summary>
    private static void SaveCollectibles(string profile)
    {
        AppMaster am = AppMaster.Instance;
        // Story collectables are stored by name. Their count is also stored under
        // TestCollectibleCount, and ParseAndAddCollectables compares it with the parsed list as a
        // consistency check.
        FileBasedPrefs.SetString(Keys.CollectedStoryItems(profile), CollectableHashSetToString(am.collectablesFound));
        FileBasedPrefs.SetInt(Keys.TestCollectibleCount(profile), am.collectablesFound.Count);
    }

    /// <summary>
    /// Saves user interface states.
    /// </summary>
    public static void SaveUiStates()
    {
        if (CanSave())
        {
            SaveUiStates(CurrentGameProfile);
            FileBasedPrefs.ManualySave();
        }
    }

  
    /// <summary>
    /// Saves the user interface states for a profile.
    /// </summary>
    private static void SaveUiStates(string profile)
    {
        AppMaster am = AppMaster.Instance;
    
        // Each UI set is flattened to a comma-joined list of names or object names.
        // LoadPlayerAndSceneProgress turns the names back into objects, dropping any that
        // eSectionData no longer resolves.
        FileBasedPrefs.SetString(Keys.InspectButtonsInspected(profile), StringHashSetToString(am.inspectButtonsInspected));

        FileBasedPrefs.SetString(Keys.CollectableDescriptionSeen(profile), CollectableHashSetToString(am.collectableDescriptionSeen));
        FileBasedPrefs.SetString(Keys.StorySetDescriptionSeen(profile), StorySetHashSetToString(am.storySetDescriptionSeen));
        FileBasedPrefs.SetString(Keys.StorySetHasNewThings(profile), StorySetHashSetToString(am.StorySetHasNewThings));
        FileBasedPrefs.SetString(Keys.StorySetCompletedSeen(profile), StorySetHashSetToString(am.StorySetCompletedHasBeenSeen));
        FileBasedPrefs.SetString(Keys.StorySetCompletedMovieSeen(profile), StorySetHashSetToString(am.StorySetCompletedMovieHasBeenSeen));
        FileBasedPrefs.SetString(Keys.StorySetButtonCompletedClicked(profile), StorySetHashSetToString(am.StorySetButtonCompletedHasBeenClicked));
        FileBasedPrefs.SetString(Keys.StorySetButtonUnRedacted(profile), StorySetHashSetToString(am.StorySetButtonUnRedacted));
        // Level data entries are stored by their object name and resolved back through
        // eSectionData.GetLevelData on load.
        FileBasedPrefs.SetString(Keys.CompletedMatrixSeen(profile), LevelDataToString(am.completedMatrixHasBeenSeen));
        FileBasedPrefs.SetString(Keys.CompletedMatrixMovieSeen(profile), LevelDataToString(am.completedMatrixMovieHasBeenSeen));
        FileBasedPrefs.SetString(Keys.MapCollectableSeen(profile), CollectableHashSetToString(am.mapCollectablesSeen));
    }

    /// <summary>
    /// Saves position of the player to the playerprefs
    /// </summary>
    public static void SavePosition()
    {
        if (CanSave())
        {
            SavePosition(CurrentGameProfile);
            FileBasedPrefs.ManualySave();
        }
    }

    /// <summary>
    /// Saves position of the player to the playerprefs for a profile
    /// </summary>
    private static void SavePosition(string profile)
    {
        SceneController sceneController = SceneController.Instance;
        // In free-save mode with a live controller, the controller's current transform position is
        // saved. Otherwise SceneController.LastFixedPosition is saved, which also covers free mode
        // when tController is null.
        if (sceneController.FreePositionSave && sceneController.tController != null)
        {
            SavePlayerPosition(profile, sceneController.tController.transform.position);
        }
        else
        {
            SavePlayerPosition(profile , sceneController.LastFixedPosition);
        }

        // The mode is saved together with the position, so on load LoadPlayerAndSceneProgress can
        // restore FreePositionSave for the same scene.
        SavePositionSaveMode(profile);
    }

    /// <summary>
    /// Saves the mode used when saving the position
    /// </summary>
    public static void SavePositionSaveMode()
    {
        if (CanSave())
        {
            SavePositionSaveMode(CurrentGameProfile);
            FileBasedPrefs.ManualySave();
        }
    }

    /// <summary>
    /// Saves the mode used when saving the position for a profile
    /// </summary>
    private static void SavePositionSaveMode(string profile)
    {
        // Stored per active scene as 1 for free position save and 0 otherwise.
        // LoadPlayerAndSceneProgress treats a missing value as 0.
        FileBasedPrefs.SetInt(Keys.PositionSaveModeInScene(profile, SceneManager.GetActiveScene().name), SceneController.Instance.FreePositionSave ? 1 : 0);
    }

    /// <summary>
    /// Saves ability states
    /// </summary>
    public static void SaveAbilities()
    {
        if (CanSave())
        {
            SaveAbilities(CurrentGameProfile);
            FileBasedPrefs.ManualySave();
        }
    }

    private static void SaveAbilities(string profile)
    {
        AppMaster am = AppMaster.Instance;
        SceneController sc = SceneController.Instance;

        // The string always has two commas, with an empty slot for each missing ability. Only
        // glasses gives ",glasses,", and no abilities gives ",,". The world map is stored
        // separately under its own key.
        FileBasedPrefs.SetString(Keys.Abilities(profile), (am.HasGrenade ? ABILITY_GRENADE : string.Empty)
                                                        + "," + (am.HasGlasses ? ABILITY_GLASSES : string.Empty)
                                                        + "," + (am.HasFastFlying ? ABILITY_FASTFLY : string.Empty));

        // Glasses state is written only when a menu exists, so otherwise the previous value
        // remains. A bool plus string.Empty gives "True" or "False", the exact strings the loader
        // checks.
        if (sc.uiMenu != null)
        {
            FileBasedPrefs.SetString(Keys.GlassesOn(profile), sc.uiMenu.GlassesLogic.GlassesOn + string.Empty);
        }
    }

    /// <summary>
    /// Saves worldmap state
    /// </summary>
    public static void SaveWorldMap()
    {
        if (CanSave())
        {
            SaveWorldMap(CurrentGameProfile);
            FileBasedPrefs.ManualySave();
        }
    }

    private static void SaveWorldMap(string profile)
    {
        AppMaster am = AppMaster.Instance;
        // Stores the world map marker or an empty string. Loading uses Contains, so any stored
        // value holding the marker counts as owning the map.
        FileBasedPrefs.SetString(Keys.WorldMap(profile), am.HasWorldMap ? ABILITY_WORLDMAP : string.Empty);
    }

    public static void SaveMissions()
    {
        if (CanSave())
        {
            SaveMissions(CurrentGameProfile);
            FileBasedPrefs.ManualySave();
        }
    }

    private static void SaveMissions(string profile)
    {
        AppMaster am = AppMaster.Instance;
        // Both dictionaries map an int key to mission names and are flattened into "key:name"
        // pairs. MissionDictionaryToString shows an example.
        FileBasedPrefs.SetString(Keys.CurrentMissions(profile), MissionDictionaryToString(am.partMissions));
        FileBasedPrefs.SetString(Keys.CompletedMissions(profile), MissionDictionaryToString(am.completedMissions));
    }

    public static void SaveOrienteeringTime(float time)
    {
        if (CanSave())
        {
            SaveOrienteeringTime(CurrentGameProfile, time);
            FileBasedPrefs.ManualySave();
        }
    }

    private static void SaveOrienteeringTime(string profile, float time)
    {
        // Overwrites any earlier time unconditionally. Nothing here compares it with a previous
        // best.
        FileBasedPrefs.SetFloat(Keys.OrienteeringCompletionTime(profile), time);
    }

    public static void SaveObstacleCourseTime(float time)
    {
        if (CanSave())
        {
            SaveObstacleCourseTime(CurrentGameProfile, time);
            FileBasedPrefs.ManualySave();
        }
    }

    private static void SaveObstacleCourseTime(string profile, float time)
    {
        FileBasedPrefs.SetFloat(Keys.ObstacleCourseTime(profile), time);
    }

    public static void SaveLatestLoadedProfile()
    {
        if (CanSave())
        {
            // Stores the index of the profile last saved as current. GetLatestLoadedProfileId
            // reads it, and DeleteProfile removes it when that profile is deleted.
            FileBasedPrefs.SetInt(Keys.LatestProfile, CurrentProfileIndex);
            FileBasedPrefs.ManualySave();
        }
    }

    /// <summary>
    /// Determine whether the currently chosen profile already exists in the game.
    /// </summary>
    /// <returns><c>true</c> if this instance has profile the specified name; otherwise, <c>false</c>.</returns>
    public static bool ActiveProfileIsSaved()
    {
        // Uses the same display-name existence test as HasProfileWithIndex, applied to the current
        // index.
        return FileBasedPrefs.HasKey(Keys.DisplayName(CurrentGameProfile));
    }

    /// <summary>
    /// Determine whether any amount of profiles currently have been saved.
    /// </summary>
    public static bool HasSavedProfile()
    {
        // Scans all 99 slots through GetAllProfileNames just to test whether the list is empty.
        return GetAllProfileNames().Count > 0;
    }

    public static bool ProfileHasParent(int profileId)
    {
        // Only test profiles get a parent index, so the -1 default means the profile has no
        // parent.
        return FileBasedPrefs.GetInt(Keys.ParentProfileIndex(profileId + PROFILE), -1) != -1;
    }

    public static int GetLatestLoadedProfileId()
    {
        // Returns -1 when no profile was saved as current or when that profile was deleted.
        return FileBasedPrefs.GetInt(Keys.LatestProfile, -1);
    }

    /// <summary>
    /// Initializes the game load for the active (current) profile.
    /// </summary>
    public static void InitializeGameLoad()
    {
        // An empty stored scene makes the overload below log a warning and return without loading.
        string profile = CurrentGameProfile;
        string sceneName = FileBasedPrefs.GetString(Keys.CurrentScene(profile), string.Empty);
        InitializeGameLoad(sceneName, profile);
    }

    /// <summary>
    /// Initializes the game load, after the player presses "Restart" and confirms it
    /// </summary>
    public static void InitializeRestartLoad()
    {
        // The restart profile has a current scene only if SaveRestartProfile ran while a main
        // scene was active, since SaveGameProgressFor records only main scenes.
        var sceneName = FileBasedPrefs.GetString(Keys.CurrentScene(CurrentRestartProfile), string.Empty);
        if (sceneName != string.Empty)
        {
            // Marks on AppMaster that this load comes from the restart profile.
            // LoadPlayerAndSceneProgress takes a matching flag to choose between the restart and
            // main profile.
            AppMaster.Instance.ProgressFromRestartProfile = true;
            InitializeGameLoad(sceneName, CurrentRestartProfile);
        }
        else
        {
            Debug.LogError("Trying to restart level, but restart profile not found.");
        }
    }

    /// <summary>
    /// Initializes the game load for a profile.
    /// </summary>
    public static void InitializeGameLoad(string sceneName, string profile = "")
    {
        AppMaster am = AppMaster.Instance;

        // An empty profile argument means the current main profile.
        if (profile == string.Empty)
        {
            profile = CurrentGameProfile;
        }

        if (string.IsNullOrEmpty(sceneName))
        {
            Debug.LogWarning("Couldn't get saved scene name, can't load.");
            return;
        }

        // Build the Progression List
        HashSet<string> progressionSet = LoadSceneProgression(profile, sceneName);

        // Load the last position
        Vector3 position = LoadPlayerPosition(profile, sceneName);

        // Handing progression to AppMaster makes CanSave return false until that list is cleared,
        // except in the single-empty-entry case, so no save can overwrite the profile while the
        // scene is still being rebuilt.
        am.positionToReconstruct = position;
        am.ProgressToReconstruct = progressionSet.ToList();

        // Any running iTween animations are stopped before the scene change.
        if (iTween.Count() > 0)
            iTween.Stop();

        am.LoadScene(sceneName);
    }

    /// <summary>
    /// Only called by live triggered objects when loading is complete,
    /// loads all progress from this current profile and the current scene
    /// </summary>
    public static void LoadPlayerAndSceneProgress(bool progressFromRestartProfile)
    {
        // Must match the profile InitializeGameLoad read from, so the post-load data comes from
        // the same save as the reconstructed progression.
        var profile = (progressFromRestartProfile) ? CurrentRestartProfile : CurrentGameProfile;

        AppMaster am = AppMaster.Instance;
        SceneController sc = SceneController.Instance;

        // Position Loading
        sc.FreePositionSave = (FileBasedPrefs.GetInt(Keys.PositionSaveModeInScene(profile, SceneManager.GetActiveScene().name), 0) == 1);
        // The saved position becomes LastFixedPosition whatever the save mode, so a later
        // fixed-mode save without moving writes back the same point.
        sc.LastFixedPosition = LoadPlayerPosition(profile, SceneManager.GetActiveScene().name);

        // Max reached scene
        am.MaxLevelReached = int.Parse(FileBasedPrefs.GetString(Keys.ReachedScenes(profile), "0"));

        // These collections are emptied before parsing, so loading replaces the in-memory state
        // instead of merging it with whatever the previous profile left.
        am.collectablesFound.Clear();
        am.collectablesFoundNotViewed.Clear();
        am.collectablesFoundInLevels.Clear();
        am.ferritCoresFoundInLevels.Clear();
        am.redOwlsFoundInLevels.Clear();
        // Each parser receives the raw stored string. Empty strings are handled inside the
        // parsers, which return early or leave the cleared collections empty.
        ParseAndAddFerriteCores(FileBasedPrefs.GetString(Keys.CollectedFerriteCores(profile), string.Empty));
        ParseAndAddRedOwls(FileBasedPrefs.GetString(Keys.CollectedRedOwls(profile), string.Empty));
        ParseAndAddCollectables(FileBasedPrefs.GetString(Keys.CollectedStoryItems(profile), string.Empty));
        // ParseAndSetMissions clears and refills both the current and completed mission
        // dictionaries.
        ParseAndSetMissions(FileBasedPrefs.GetString(Keys.CurrentMissions(profile), string.Empty), FileBasedPrefs.GetString(Keys.CompletedMissions(profile), string.Empty));
        ParseAndSetInspectInspected(FileBasedPrefs.GetString(Keys.InspectButtonsInspected(profile), string.Empty));

        ParseAndSetCollectableDescriptionsSeen(FileBasedPrefs.GetString(Keys.CollectableDescriptionSeen(profile), string.Empty));
        // Each story-set collection is passed by ref, cleared and refilled with the story sets
        // that eSectionData still resolves.
        ParseAndSetStorySet(FileBasedPrefs.GetString(Keys.StorySetDescriptionSeen(profile), string.Empty), ref am.storySetDescriptionSeen);
        ParseAndSetStorySet(FileBasedPrefs.GetString(Keys.StorySetHasNewThings(profile), string.Empty), ref am.StorySetHasNewThings);
        ParseAndSetStorySet(FileBasedPrefs.GetString(Keys.StorySetCompletedSeen(profile), string.Empty), ref am.StorySetCompletedHasBeenSeen);
        ParseAndSetStorySet(FileBasedPrefs.GetString(Keys.StorySetCompletedMovieSeen(profile), string.Empty), ref am.StorySetCompletedMovieHasBeenSeen);
        ParseAndSetStorySet(FileBasedPrefs.GetString(Keys.StorySetButtonCompletedClicked(profile), string.Empty), ref am.StorySetButtonCompletedHasBeenClicked);
        ParseAndSetStorySet(FileBasedPrefs.GetString(Keys.StorySetButtonUnRedacted(profile), string.Empty), ref am.StorySetButtonUnRedacted);
        ParseAndSetLevelData(FileBasedPrefs.GetString(Keys.CompletedMatrixSeen(profile), string.Empty), ref am.completedMatrixHasBeenSeen);
        ParseAndSetLevelData(FileBasedPrefs.GetString(Keys.CompletedMatrixMovieSeen(profile), string.Empty), ref am.completedMatrixMovieHasBeenSeen);
        ParseAndSetCollectable(FileBasedPrefs.GetString(Keys.MapCollectableSeen(profile), string.Empty), ref am.mapCollectablesSeen);

        // Abilities are detected by substring, so the comma layout of the stored string does not
        // matter. A missing key gives an empty string and no abilities.
        string abilities = FileBasedPrefs.GetString(Keys.Abilities(profile), string.Empty);
        am.HasGrenade = abilities.Contains(ABILITY_GRENADE);
        am.HasGlasses = abilities.Contains(ABILITY_GLASSES);
        am.HasFastFlying = abilities.Contains(ABILITY_FASTFLY);

        string worldMap = FileBasedPrefs.GetString(Keys.WorldMap(profile), string.Empty);
        am.HasWorldMap = worldMap.Contains(ABILITY_WORLDMAP);

        ParseAndAddGrenadeTipping(FileBasedPrefs.GetString(Keys.GrenadeTippingObjectsTipped(profile), string.Empty));

        // A missing play time restarts the clock at zero.
        AppMaster.ElapsedGameTime = FileBasedPrefs.GetFloat(Keys.TimePlayed(profile), 0.0f);

        // Only the exact strings "True" and "False" change the glasses. A missing or other value
        // leaves the menu's current glasses state untouched.
        string glassesOn = FileBasedPrefs.GetString(Keys.GlassesOn(profile), string.Empty);

        if (sc.uiMenu != null)
        {
            if (glassesOn == "True")
            {
                sc.uiMenu.GlassesLogic.ToggleGlassesState(true);
            }
            else
            {
                if (glassesOn == "False")
                {
                    sc.uiMenu.GlassesLogic.ToggleGlassesState(false);
                }
            }
        }

        // Each minigame gets its stored state string, or an empty string when nothing was saved
        // for it in this scene.
        foreach (MiniGameData data in sc.MiniGameProgression)
        {
            LoadMiniGameProgression(profile, data);
        }

        // parent profile index
        int parentProfileIndex = FileBasedPrefs.GetInt(Keys.ParentProfileIndex(profile), -1);
        // After loading a test profile, later saves go to its parent. For example, a test profile
        // at index 5 with parent 2 sets CurrentProfileIndex to 2.
        if (parentProfileIndex != -1)
        {
            CurrentProfileIndex = parentProfileIndex;
        }
    }

    /// <summary>
    /// Saves the reached progression elements to the PlayerPrefs in a comma-separated string.
    /// </summary>
    private static void SaveSceneProgressionElements(string profile, HashSet<ProgressionElement> pESet)
    {
        // The key uses the active scene's name at save time. LoadSceneProgression reads it back
        // with an explicit scene name.
        FileBasedPrefs.SetString(Keys.ProgressInScene(profile, SceneManager.GetActiveScene().name), ReachedProgressionToString(pESet));
    }

    /// <summary>
    /// Saves the current state of a minigame for a profile and the active scene.
    /// </summary>
    private static void SaveMiniGameProgression(string profile, MiniGameData gameData)
    {
        // State is stored as whatever string MiniGameData.GetGameStateString returns. The key is
        // the per-scene minigame key with the game's name appended.
        FileBasedPrefs.SetString(Keys.MinigameProgressInScene(profile, SceneManager.GetActiveScene().name) + gameData.name, gameData.GetGameStateString());
    }

    /// <summary>
    /// Loads the state of a minigame for a profile and the active scene.
    /// </summary>
    private static void LoadMiniGameProgression(string profile, MiniGameData gameData)
    {
        // SetGameState receives an empty string when no state was saved for this game and scene.
        string keyValue = FileBasedPrefs.GetString(Keys.MinigameProgressInScene(profile, SceneManager.GetActiveScene().name) + gameData.name, string.Empty);
        gameData.SetGameState(keyValue);
    }

    /// <summary>
    /// Loads the reached progression for a profile and a scene.
    /// </summary>
    private static HashSet<string> LoadSceneProgression(string profile, string sceneName)
    {
        // With no saved progression this returns a set holding one empty string, not an empty set.
        // CanSave relies on that shape.
        string progressionList = FileBasedPrefs.GetString(Keys.ProgressInScene(profile, sceneName), string.Empty);
        return ParseStringToReachedProgression(progressionList);
    }

    /// <summary>
    /// Saves the player position for a profile and a scene.
    /// </summary>
    private static void SavePlayerPosition(string profile, Vector3 position)
    {
        // Keyed by the active scene name. LoadPlayerPosition takes an explicit scene name, so
        // InitializeGameLoad can read a target scene's position before that scene is loaded.
        FileBasedPrefs.SetString(Keys.PositionInScene(profile, SceneManager.GetActiveScene().name), PositionToString(position));
    }

    /// <summary>
    /// Loads the player position for a profile and a scene.
    /// </summary>
    public static Vector3 LoadPlayerPosition(string profile, string sceneName)
    {
        // Missing or malformed stored positions come back as Vector3.zero from
        // ParseStringToPosition.
        string playerPosition = FileBasedPrefs.GetString(Keys.PositionInScene(profile, sceneName), string.Empty);
        return ParseStringToPosition(playerPosition);
    }
    #region Get/set

    /// <summary>
    /// Return true if saves are out of date, else false
    /// </summary>
    public static bool SavesOutOfDate()
    {
        // A missing version compares as an empty string, so saves with no version key count as out
        // of date.
        string savedVersion = FileBasedPrefs.GetString(Keys.Version, string.Empty);
        return !string.Equals(Application.version, savedVersion);
    }

    public static string GetSavedVersion()
    {
        // With no stored version this returns the running version, unlike SavesOutOfDate, which
        // treats a missing version as outdated.
        return FileBasedPrefs.GetString(Keys.Version, Application.version);
    }

    public static string GetCurrentProfileName()
    {
        // The fallback text is returned when the current profile has no display name key.
        return FileBasedPrefs.GetString(Keys.DisplayName(CurrentGameProfile), "No name");
    }

    public static string GetCurrentProfileSecret()
    {
        return FileBasedPrefs.GetString(Keys.SecretText(CurrentGameProfile), "No secret");
    }

    #region Settings
    public static Resolution GetScreenResolution()
    {
        Resolution resolution = new Resolution();

        // Stored as "width,height,refreshRate". When nothing is stored, the current screen
        // resolution is formatted the same way and used as the default.
        var res = FileBasedPrefs.GetString(Keys.ScreenResolution, Screen.currentResolution.width + "," + Screen.currentResolution.height + "," + Screen.currentResolution.refreshRate).Split(',').ToList();
        // A stored value with only width and height, such as "1920,1080", gets the current refresh
        // rate appended. int.Parse throws if any part is not an integer.
        if (res.Count < 3)
        {
            res.Add(string.Empty + Screen.currentResolution.refreshRate);
        }

        resolution.width = int.Parse(res[0]);
        resolution.height = int.Parse(res[1]);
        resolution.refreshRate = int.Parse(res[2]);

        return resolution;
    }

    public static bool GetScreenFullscreen()
    {
        // Stored as 1 or 0. The default reflects the current Screen.fullScreen state.
        return FileBasedPrefs.GetInt(Keys.ScreenFullscreen, Screen.fullScreen ? 1 : 0) == 1;
    }

    public static bool GetMouseSnapped()
    {
        // The default is true only when the cursor is currently confined.
        return FileBasedPrefs.GetBool(Keys.MouseSnapped, Cursor.lockState == CursorLockMode.Confined);
    }

    public static float GetFlyingSensitivity()
    {
        return FileBasedPrefs.GetFloat(Keys.FlyingSensitivity, DEFAULT_FLYING_SENSITIVITY);
    }

    public static float GetMusicVolume()
    {
        return FileBasedPrefs.GetFloat(Keys.MusicVolume, 1.0f);
    }

    public static float GetDialogueVolume()
    {
        return FileBasedPrefs.GetFloat(Keys.DialogueVolume, 1.0f);
    }

    public static float GetOrienteeringTime()
    {
        // -1 means no time has been recorded for the current profile.
        return FileBasedPrefs.GetFloat(Keys.OrienteeringCompletionTime(CurrentGameProfile), -1.0f);
    }

    public static float GetObstacleCourseTime()
    {
        return FileBasedPrefs.GetFloat(Keys.ObstacleCourseTime(CurrentGameProfile), -1.0f);
    }

    /// <summary>
    /// Sets screen resolution
    /// </summary>
    public static void SetScreenResolution(int width, int height, int refreshRate)
    {
        // Writes the three-part format that GetScreenResolution splits and parses.
        FileBasedPrefs.SetString(Keys.ScreenResolution, width + "," + height + "," + refreshRate);
        FileBasedPrefs.ManualySave();
    }

    public static void SetScreeFullscreen(bool fullscreen)
    {
        FileBasedPrefs.SetInt(Keys.ScreenFullscreen, fullscreen ? 1 : 0);
        FileBasedPrefs.ManualySave();
    }

    public static void SetMouseSnapped(bool snapped)
    {
        FileBasedPrefs.SetBool(Keys.MouseSnapped, snapped);
        FileBasedPrefs.ManualySave();
    }

    public static void SetFlyingSensitivity(float sensitivity)
    {
        FileBasedPrefs.SetFloat(Keys.FlyingSensitivity, sensitivity);
        FileBasedPrefs.ManualySave();
    }

    public static void SetMusicVolume(float volume)
    {
        FileBasedPrefs.SetFloat(Keys.MusicVolume, volume);
        FileBasedPrefs.ManualySave();
    }

    public static void SetDialogueVolume(float volume)
    {
        FileBasedPrefs.SetFloat(Keys.DialogueVolume, volume);
        FileBasedPrefs.ManualySave();
    }
    #endregion

    #endregion

    /// <summary>
    /// Gets the current language.
    /// </summary>
    public static string GetLanguage()
    {
        // A language saved through SetLanguage always takes precedence over the system language.
        if (FileBasedPrefs.HasKey(Keys.Language))
        {
            return FileBasedPrefs.GetString(Keys.Language, string.Empty);
        }
        else
        {
            var lang = "EN";
            // Compares the SystemLanguage enum's name. A Danish system gives "DK", and every other
            // system language falls back to "EN".
            if (Application.systemLanguage.ToString() == "Danish")
            {
                lang = "DK";
            }
            return lang;
        }
    }

    /// <summary>
    /// Sets the current language.
    /// </summary>
    /// <returns><c>true</c>, if language was set, <c>false</c> otherwise.</returns>
    public static bool SetLanguage(string language)
    {
        // Only these three codes are stored. Any other value is logged and rejected, and nothing
        // is written.
        if (language == "EN" || language == "DK" || language == "IT")
        {
            FileBasedPrefs.SetString(Keys.Language, language);
            FileBasedPrefs.ManualySave();
            return true;
        }

        Debug.LogWarning("Trying to set unsupported language: " + language);
        return false;
    }

    // Support functions for saving/loading
    #region Convert between enumerables

    private static string StringListToString(List<string> list)
    {
        // Entries that contain ',' or ':' are skipped by CheckStringIntegrity. TrimEnd removes the
        // trailing separator, so ["a","b"] becomes "a,b" and an empty list becomes "".
        var str = string.Empty;
        foreach (string s in list)
        {
            if (CheckStringIntegrity(s))
            {
                str += s + ",";
            }
        }

        return str.TrimEnd(',');
    }

    private static string StringHashSetToString(HashSet<string> hashSet)
    {
        // Same format as StringListToString. HashSet enumeration order is unspecified, so the
        // order of names in the output is not guaranteed.
        var str = string.Empty;
        foreach (string s in hashSet)
        {
            if (CheckStringIntegrity(s))
            {
                str += s + ",";
            }
        }

        return str.TrimEnd(',');
    }

    private static string CollectableHashSetToString(HashSet<Collectable> collectables)
    {
        string str = string.Empty;
        foreach (Collectable col in collectables)
        {
            // Collectables are identified by their object name, which the load side resolves back
            // through eSectionData.
            if (CheckStringIntegrity(col.name))
            {
                str += col.name + ",";
            }
        }
        return str.TrimEnd(',');
    }
    private static string StorySetHashSetToString(HashSet<StorySet> storySets)
    {
        string str = string.Empty;
        foreach (StorySet storyset in storySets)
        {
            // Null entries are skipped as well as names that fail the integrity check, so a
            // destroyed or missing story set does not break the save.
            if (storyset != null && CheckStringIntegrity(storyset.name))
            {
                str += storyset.name + ",";
            }
        }
        return str.TrimEnd(',');
    }

    private static string LevelDataToString(HashSet<LevelData> levelDatas)
    {
        string str = string.Empty;
        foreach (LevelData level in levelDatas)
        {
            if (CheckStringIntegrity(level.name))
            {
                str += level.name + ",";
            }
        }
        return str.TrimEnd(',');
    }

    /// <summary>
    /// Each mission becomes "key:name", and all pairs are joined with commas. {3: ["a","b"], 4:
    /// ["c"]} gives "3:a,3:b,4:c". A mission name containing ':' or ',' is skipped, because either
    /// would break parsing.
    /// </summary>
    private static string MissionDictionaryToString(Dictionary<int, List<string>> missions)
    {
        string str = string.Empty;
        foreach (KeyValuePair<int,List<string>> pair in missions)
        {
            foreach (string missionStr in pair.Value)
            {
                if (CheckStringIntegrity(missionStr))
                {
                    str += pair.Key + ":" + missionStr + ",";
                }
            }
        }
        return str.TrimEnd(',');
    }
    /// <summary>
    /// Completed missions are restored before current ones. Each entry must split into exactly two
    /// parts with an integer first part. For example, "3:a" becomes mission "a" under key 3, and
    /// malformed entries are silently skipped.
    /// </summary>
    private static void ParseAndSetMissions(string rawStringCurrent, string rawStringCompleted)
    {
        AppMaster am = AppMaster.Instance;
        // Each mission collection is cleared first, so an empty stored string leaves it empty.
        am.completedMissions.Clear();
        if (!string.IsNullOrEmpty(rawStringCompleted))
        {
            
            // Pairs are handed to AppMaster.CompleteMission rather than added to the dictionary
            // directly, so any logic in that method runs during loading too.
            string[] rangementCompleted = rawStringCompleted.Split(',');
            foreach (string mission in rangementCompleted)
            {
                String[] spl = mission.Split(':');
                int number;
                if (spl.Length == 2 && Int32.TryParse(spl[0], out number))
                    am.CompleteMission(number, spl[1]);
            }
        }

        am.partMissions.Clear();
        if (!string.IsNullOrEmpty(rawStringCurrent))
        {

            // Current missions go through AppMaster.NewPartMission, mirroring how completed ones
            // are restored above.
            string[] rangementCurrent = rawStringCurrent.Split(',');
            foreach (string mission in rangementCurrent)
            {
                String[] spl = mission.Split(':');
                int number;
                if (spl.Length == 2 && Int32.TryParse(spl[0], out number))
                    am.NewPartMission(number, spl[1]);
            }
        }
    }
    /// <summary>
    /// This method does not clear the collection itself. LoadPlayerAndSceneProgress clears
    /// collectablesFound and related sets before calling it.
    /// </summary>
    private static void ParseAndAddCollectables(string rawString)
    {
        if (string.IsNullOrEmpty(rawString))
        {
            return;
        }

        string[] playerCollectables = rawString.Split(',');
        foreach (string col in playerCollectables)
        {
            // Each stored name is registered with AppMaster, and the pickup in the loaded scene is
            // removed below so it cannot be collected twice.
            AppMaster.Instance.AddCollectableWithName(col);

            SceneController sc = SceneController.Instance;
            // A pickup is destroyed only when its destroyOnActivation flag is set. Other pickups
            // stay in the scene.
            if (sc.CollectibleObjects != null)
            {
                InteractiveObject_Pickup t = sc.CollectibleObjects.GetCollectibleWithName(col);
                if (t != null && t.destroyOnActivation)
                {
                    UnityEngine.Object.Destroy(t.gameObject);
                }
            }
        }

        // -1 means no count was stored. When a count exists, it is checked against both the parsed
        // names and AppMaster's set. A mismatch is only logged, and the loaded collectables are
        // kept.
        int loadedCollectibleIndex = FileBasedPrefs.GetInt(Keys.TestCollectibleCount(CurrentGameProfile) , -1);
        if (loadedCollectibleIndex != -1)
        {
            // check that they match
            if (loadedCollectibleIndex != playerCollectables.Length
                || loadedCollectibleIndex != AppMaster.Instance.collectablesFound.Count || AppMaster.Instance.collectablesFound.Count != playerCollectables.Length)
            {
                Debug.LogError("Something went wrong when loading collectibles, CLWS: " + loadedCollectibleIndex + ", CF: " + AppMaster.Instance.collectablesFound.Count + ", SL: " + playerCollectables.Length);
            }
        }
    }


    /// <summary>
    /// Entries have the form "scene|name". The whole parse is skipped when the scene has no
    /// CollectibleObjects.
    /// </summary>
    private static void ParseAndAddFerriteCores(string rawString)
    {
        if (string.IsNullOrEmpty(rawString) || SceneController.Instance.CollectibleObjects == null)
        {
            return;
        }

        var FerriteCores = rawString.Split(',');
        foreach (string col in FerriteCores)
        {
            // An entry that does not split into exactly two parts on '|' is logged and skipped,
            // and the remaining entries are still processed.
            string[] lvlIdAndColName = col.Split('|');
            if (lvlIdAndColName.Length != 2)
            {
                Debug.LogError("Error parsing ferritecore - " + col);
                continue;
            }
            
            AppMaster.Instance.AddFerriteCore(lvlIdAndColName[0], lvlIdAndColName[1], false);

            // Only cores belonging to the active scene are destroyed in the world. Cores from
            // other scenes are only recorded in AppMaster.
            if (lvlIdAndColName[0] == SceneManager.GetActiveScene().name)
            {
                InteractiveObject colObj = SceneController.Instance.CollectibleObjects.GetFerriteCore(lvlIdAndColName[1]);
                if(colObj != null)
                {
                    UnityEngine.Object.Destroy(colObj.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Follows the same "scene|name" format and rules as ParseAndAddFerriteCores, applied to red
    /// owls.
    /// </summary>
    private static void ParseAndAddRedOwls(string rawString)
    {
        if (string.IsNullOrEmpty(rawString) || SceneController.Instance.CollectibleObjects == null)
        {
            return;
        }

        var redOwls = rawString.Split(',');
        foreach (string col in redOwls)
        {
            var lvlIdAndColName = col.Split('|');
            if (lvlIdAndColName.Length != 2)
            {
                Debug.LogError("Error parsing redOwl - " + col);
                continue;
            }

            AppMaster.Instance.AddRedOwl(lvlIdAndColName[0], lvlIdAndColName[1]);

            if (lvlIdAndColName[0] == SceneManager.GetActiveScene().name)
            {
                InteractiveObject colObj = SceneController.Instance.CollectibleObjects.GetRedOwlWithName(lvlIdAndColName[1]);
                if(colObj != null)
                {
                    UnityEngine.Object.Destroy(colObj.gameObject);
                }
        
            }
        }
    }

    /// <summary>
    /// Entries are "scene|name". Objects in the active scene are forced into their tipped state
    /// through GrenadeTippingManagerInstance, and all entries are recorded in AppMaster.
    /// </summary>
    private static void ParseAndAddGrenadeTipping(string rawString)
    {
        if (string.IsNullOrEmpty(rawString))
        {
            return;
        }

        var tippedObjects = rawString.Split(',');
        foreach (string col in tippedObjects)
        {
            var lvlIdAndColName = col.Split('|');
            if (lvlIdAndColName.Length != 2)
            {
                Debug.LogError("Error parsing tippingObject - " + col);
                continue;
            }

            AppMaster.Instance.AddGrenadeTippingObject(lvlIdAndColName[0], lvlIdAndColName[1]);

            if (lvlIdAndColName[0] == SceneManager.GetActiveScene().name)
            {
                var script = SceneController.Instance.GrenadeTippingManagerInstance.GetTippingObject(lvlIdAndColName[1]);
                if (script != null)
                {
                    script.ForceTipping(false, true);
                }
            }
        }
    }

    /// <summary>
    /// Stored names are added as they are, with no lookup. An empty string leaves the set empty
    /// after the clear.
    /// </summary>
    private static void ParseAndSetInspectInspected(string rawString)
    {
        AppMaster am = AppMaster.Instance;
        am.inspectButtonsInspected.Clear();
        if (string.IsNullOrEmpty(rawString))
        {
            return;
        }
        string[] stringsNames = rawString.Split(',');
        am.inspectButtonsInspected.UnionWith(stringsNames);
    }

    /// <summary>
    /// Each name is resolved through eSectionData.GetCollectable. Names that no longer resolve are
    /// dropped, so removed content does not come back.
    /// </summary>
    private static void ParseAndSetCollectableDescriptionsSeen(string rawString)
    {
        AppMaster am = AppMaster.Instance;
        am.collectableDescriptionSeen.Clear();
        if (string.IsNullOrEmpty(rawString))
        {
            return;
        }
        string[] strings = rawString.Split(',');
        foreach (string s in strings)
        {
            if (am.eSectionData.GetCollectable(s))
            {
                am.collectableDescriptionSeen.Add(am.eSectionData.GetCollectable(s));
            }
        }
    }
    /// <summary>
    /// Generic form of the collectable lookup. The target set is passed by ref and cleared first,
    /// so an empty stored string leaves it empty.
    /// </summary>
    private static void ParseAndSetCollectable(string rawString, ref HashSet<Collectable> hash)
    {
        hash.Clear();
        if (string.IsNullOrEmpty(rawString))
        {
            return;
        }
        AppMaster am = AppMaster.Instance;
        string[] strings = rawString.Split(',');
        foreach (string s in strings)
        {
            if (am.eSectionData.GetCollectable(s))
            {
                hash.Add(am.eSectionData.GetCollectable(s));
            }
        }
    }
    /// <summary>
    /// Same pattern as ParseAndSetCollectable, using eSectionData.GetStorySet to resolve the names.
    /// </summary>
    private static void ParseAndSetStorySet(string rawString, ref HashSet<StorySet> hash)
    {
        hash.Clear();
        if (string.IsNullOrEmpty(rawString))
        {
            return;
        }
        AppMaster am = AppMaster.Instance;
        string[] strings = rawString.Split(',');
        foreach (string s in strings)
        {
            if (am.eSectionData.GetStorySet(s))
            {
                hash.Add(am.eSectionData.GetStorySet(s));
            }
        }
    }

    /// <summary>
    /// Same pattern again, using eSectionData.GetLevelData to resolve the names.
    /// </summary>
    private static void ParseAndSetLevelData(string rawString, ref HashSet<LevelData> hash)
    {
        hash.Clear();
        if (string.IsNullOrEmpty(rawString))
        {
            return;
        }
        AppMaster am = AppMaster.Instance;
        string[] strings = rawString.Split(',');
        foreach (string s in strings)
        {
            if (am.eSectionData.GetLevelData(s))
            {
                hash.Add(am.eSectionData.GetLevelData(s));
            }
        }
    }

    /// <summary>
    /// ',' separates list entries and ':' separates a mission key from its name, so a value
    /// containing either would split wrongly on load. Such values are logged and left out of the
    /// saved string.
    /// </summary>
    private static bool CheckStringIntegrity(string str)
    {
        if (str.Contains(','))
        {
            Debug.LogError("Tried to save \"" + str + "\" but it contains a ,");
            return false;
        }
        if (str.Contains(':'))
        {
            Debug.LogError("Tried to save \"" + str + "\" but it contains a :");
            return false;
        }

        return true;
    }

    /// <summary>
    /// A null set logs a warning and produces an empty string, which saves as no progression for
    /// the scene.
    /// </summary>
    private static string ReachedProgressionToString(HashSet<ProgressionElement> pESet)
    {
        string str = string.Empty;
        if (pESet != null)
        {
            foreach (ProgressionElement pElement in pESet)
            {
                if (CheckStringIntegrity(pElement.name))
                {
                    str += pElement.name + ',';
                }
            }
        }
        else
        {
            Debug.LogWarning("Progression is null");
        }
        return str.TrimEnd(',');
    }

    /// <summary>
    /// Duplicate names collapse in the HashSet. An empty input gives a set with one empty string.
    /// </summary>
    private static HashSet<string> ParseStringToReachedProgression(string rawString)
    {
        string[] separatedStrings = rawString.Split(',');
        HashSet<string> rangementString = new HashSet<string>(separatedStrings);          
        return rangementString;
    }

    private static string PositionToString(Vector3 position)
    {
        // Written as "x,y,z" with default float formatting. ParseStringToPosition expects exactly
        // these three parts.
        return position.x + "," + position.y + "," + position.z;
    }

    private static string ParseTimeToString(float timeInSeconds)
    {
        // Rounds to whole seconds before formatting. 3725.4 rounds to 3725 and gives "01:02:05".
        return System.TimeSpan.FromSeconds(Mathf.Round(timeInSeconds)).ToString();
    }

    private static DateTime ParseDateToInt(string dateTimeString)
    {
        // An empty value gives DateTime's default value. DateTime.Parse throws a FormatException
        // on text it cannot read.
        if (string.IsNullOrEmpty(dateTimeString))
            return new DateTime();
        
        DateTime date = DateTime.Parse(dateTimeString);
        return date;
    }

    private static Vector3 ParseStringToPosition(string s)
    {
        // Anything other than exactly three comma-separated parts, including the empty string of
        // an unsaved position, returns Vector3.zero.
        string[] arr = s.Split(',');
        if (arr.Length != 3)
        {
            return Vector3.zero;
        }
        float[] fl = new float[3];
        for (int i = 0; i < 3; i++)
        {
            // Each part must parse as a float. The first failure logs a warning and returns zero
            // instead of a partial vector.
            if (!float.TryParse(arr[i], out fl[i]))
            {
                Debug.LogWarning("Could not parse part of position from string to float - defaults to Vector3.zero");
                return Vector3.zero;
            }
        }
        return new Vector3(fl[0], fl[1], fl[2]);
    }
    #endregion

    // Deleting progress
    #region Delete
    /// <summary>
    /// Delete progress and signature image for a specific profile.
    /// </summary>
    public static void DeleteProfile(int index)
    {
        // Converts the index to its "<index>Profile" name and deletes everything stored for it.
        DeleteProfile(index + PROFILE);
    }

    /// <summary>
    /// Delete progress and signature image for a specific profile.
    /// </summary>
    private static void DeleteProfile(string profile)
    {
        // Progress goes first, then the display name, which removes the profile from every
        // listing. Then the latest-profile pointer is cleared if needed, the data is written out,
        // and finally the signature image is deleted.
        DeleteProgressForProfile(profile);
        FileBasedPrefs.DeleteKey(Keys.DisplayName(profile));

        // The stored index is turned into a name for the comparison, for example 3 becomes
        // "3Profile". With no stored value, -1 gives "-1Profile", which never matches a real
        // profile.
        if (FileBasedPrefs.GetInt(Keys.LatestProfile, -1) + PROFILE == profile)
        {
            FileBasedPrefs.DeleteKey(Keys.LatestProfile);
        }

        FileBasedPrefs.ManualySave();

        // Delete signature image
        File.Delete(ProfileSignaturePath(profile));
    }

    /// <summary>
    /// Delete all progress for the current profile
    /// </summary>
    public static void DeleteProgressForCurrentProfile()
    {
        // The display name is kept, so the profile still appears in profile lists with its
        // progress wiped.
        DeleteProgressForProfile(CurrentGameProfile);
    }

    /// <summary>
    /// Deletes all keys corresponding to a profile - except for the display name, to avoid it showing up as a empty icon in the load menu
    /// This is because the load menu uses a playerprefs key to retrieve saved profiles, and deletes the icon if it's empty
    /// </summary>
    private static void DeleteProgressForProfile(string profile)
    {
        FileBasedPrefs.DeleteKey(Keys.TimePlayed(profile));
        FileBasedPrefs.DeleteKey(Keys.LastPlayed(profile));

        FileBasedPrefs.DeleteKey(Keys.CurrentScene(profile));
        FileBasedPrefs.DeleteKey(Keys.ReachedScenes(profile));

        FileBasedPrefs.DeleteKey(Keys.CollectedStoryItems(profile));
        FileBasedPrefs.DeleteKey(Keys.CollectedFerriteCores(profile));
        FileBasedPrefs.DeleteKey(Keys.CollectedRedOwls(profile));
        FileBasedPrefs.DeleteKey(Keys.GrenadeTippingObjectsTipped(profile));
        FileBasedPrefs.DeleteKey(Keys.ParentProfileIndex(profile));

        FileBasedPrefs.DeleteKey(Keys.CurrentMissions(profile));
        FileBasedPrefs.DeleteKey(Keys.CompletedMissions(profile));

        FileBasedPrefs.DeleteKey(Keys.Abilities(profile));
        FileBasedPrefs.DeleteKey(Keys.GlassesOn(profile));
        FileBasedPrefs.DeleteKey(Keys.WorldMap(profile));

        // Per-scene keys are removed only for scenes listed in
        // ReadSceneNames.Instance.realSceneNames. Data stored for any other scene name remains.
        foreach (string sceneName in ReadSceneNames.Instance.realSceneNames)
        {
            FileBasedPrefs.DeleteKey(Keys.ProgressInScene(profile, sceneName));
            FileBasedPrefs.DeleteKey(Keys.PositionInScene(profile, sceneName));
            FileBasedPrefs.DeleteKey(Keys.PositionSaveModeInScene(profile, sceneName));
            FileBasedPrefs.DeleteKey(Keys.MinigameProgressInScene(profile, sceneName));
        }

        FileBasedPrefs.DeleteKey(Keys.InspectButtonsInspected(profile));
        FileBasedPrefs.DeleteKey(Keys.CollectableDescriptionSeen(profile));
        FileBasedPrefs.DeleteKey(Keys.StorySetDescriptionSeen(profile));
        FileBasedPrefs.DeleteKey(Keys.StorySetHasNewThings(profile));
        FileBasedPrefs.DeleteKey(Keys.StorySetCompletedSeen(profile));
        FileBasedPrefs.DeleteKey(Keys.StorySetCompletedMovieSeen(profile));
        FileBasedPrefs.DeleteKey(Keys.StorySetButtonCompletedClicked(profile));
        FileBasedPrefs.DeleteKey(Keys.StorySetButtonUnRedacted(profile));
        FileBasedPrefs.DeleteKey(Keys.CompletedMatrixSeen(profile));
        FileBasedPrefs.DeleteKey(Keys.CompletedMatrixMovieSeen(profile));
        FileBasedPrefs.DeleteKey(Keys.MapCollectableSeen(profile));
        FileBasedPrefs.DeleteKey(Keys.OrienteeringCompletionTime(profile));
        FileBasedPrefs.DeleteKey(Keys.ObstacleCourseTime(profile));
    }

    /// <summary>
    /// Deletes all game progress
    /// </summary>
    public static void DeleteAllProgress()
    {
        // Signature images are deleted before DeleteAll, because GetAllProfileNames finds profiles
        // through display-name keys that DeleteAll removes.
        Debug.LogWarning("Clearing all progress");

        foreach (var profile in GetAllProfileNames())
        {
            File.Delete(ProfileSignaturePath(profile));
        }

        FileBasedPrefs.DeleteAll();
    }
    #endregion
}
