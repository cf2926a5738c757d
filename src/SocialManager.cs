/*
 * Wraps Unity's Social API with Google Play Games as the active platform and maps each in-game
 * achievement to an identifier for each store. InitSocialPlatform activates Play Games and starts
 * sign-in, passing the result to the caller's callback. RegisterAchievement then reports progress
 * only on Android and only once the Play Games user is signed in. PlatformInfo.ActivePlatform
 * decides which branch runs when achievements are reported, shown or reset.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;

public abstract class SocialManager 
{
	public enum Achievement
	{
		FirstDossier,
		Unclassified,
		Restricted,
		Confidential,
		Secret,
		TopSecret,
		Cosmic,
		AllPiecesOfIntel,
		ArmySportsExpert,
		SmokeBomb,
		TheEgg,
		CallFE
	}

	#region In-game-ID dictionaries to platform specific IDs
	/// <summary>
	/// Every Achievement value has an entry, so the lookup in RegisterAchievement finds a key for
	/// each enum member; a new enum value needs a matching entry here or that lookup throws
	/// KeyNotFoundException.
	/// </summary>
	public static Dictionary<Achievement, string> GooglePlayAchievementKeys = new Dictionary<Achievement, string>()
	{
		{ Achievement.FirstDossier, 	"GOOGLE_PLAY_ACHIEVEMENT_ID_FIRST_DOSSIER" },
		{ Achievement.Unclassified, 	"GOOGLE_PLAY_ACHIEVEMENT_ID_UNCLASSIFIED" },
		{ Achievement.Restricted, 		"GOOGLE_PLAY_ACHIEVEMENT_ID_RESTRICTED" },
		{ Achievement.Confidential, 	"GOOGLE_PLAY_ACHIEVEMENT_ID_CONFIDENTIAL" },
		{ Achievement.Secret, 			"GOOGLE_PLAY_ACHIEVEMENT_ID_SECRET" },
		{ Achievement.TopSecret, 		"GOOGLE_PLAY_ACHIEVEMENT_ID_TOP_SECRET" },
		{ Achievement.Cosmic, 			"GOOGLE_PLAY_ACHIEVEMENT_ID_COSMIC" },
		{ Achievement.AllPiecesOfIntel, "GOOGLE_PLAY_ACHIEVEMENT_ID_ALL_PIECES_OF_INTEL" },
		{ Achievement.ArmySportsExpert, "GOOGLE_PLAY_ACHIEVEMENT_ID_ARMY_SPORTS_EXPERT" },
		{ Achievement.SmokeBomb, 		"GOOGLE_PLAY_ACHIEVEMENT_ID_SMOKE_BOMB" },
		{ Achievement.TheEgg, 			"GOOGLE_PLAY_ACHIEVEMENT_ID_THE_EGG" },
		{ Achievement.CallFE, 			"GOOGLE_PLAY_ACHIEVEMENT_ID_CALL_FE" },

	};
	
	public static Dictionary<Achievement, string> iOSGameCenterAchievementKeys = new Dictionary<Achievement, string>()
	{
		{ Achievement.FirstDossier, 	"testachievement1" },
		{ Achievement.Unclassified, 	"Unclassified" },
		{ Achievement.Restricted, 		"Restricted" },
		{ Achievement.Confidential, 	"Confidential" },
		{ Achievement.Secret, 			"Secret" },
		{ Achievement.TopSecret, 		"TopSecret" },
		{ Achievement.Cosmic, 			"Cosmic" },
		{ Achievement.AllPiecesOfIntel, "AllPiecesOfIntel" },
		{ Achievement.ArmySportsExpert, "ArmySportsExpert" },
		{ Achievement.SmokeBomb, 		"SmokeBomb" },
		{ Achievement.TheEgg, 			"TheEgg" },
		{ Achievement.CallFE, 			"CallFE" },
		
	};
	
	public static Dictionary<Achievement, string> SteamAchievementKeys = new Dictionary<Achievement, string>()
	{
		{ Achievement.FirstDossier, 	"FirstDossier" },
		{ Achievement.Unclassified, 	"Unclassified" },
		{ Achievement.Restricted, 		"Restricted" },
		{ Achievement.Confidential, 	"Confidential" },
		{ Achievement.Secret, 			"Secret" },
		{ Achievement.TopSecret, 		"TopSecret" },
		{ Achievement.Cosmic, 			"Cosmic" },
		{ Achievement.AllPiecesOfIntel, "AllPiecesOfIntel" },
		{ Achievement.ArmySportsExpert, "ArmySportsExpert" },
		{ Achievement.SmokeBomb, 		"SmokeBomb" },
		{ Achievement.TheEgg, 			"TheEgg" },
		{ Achievement.CallFE, 			"CallFE" },
		
	};
	#endregion
	#region Public methods
	public static void InitSocialPlatform( Action<bool> callback )
	{
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate makes Play Games the Social.Active implementation, so the Social calls here go
		// through it; it runs whatever the platform, not just on Android.
		PlayGamesPlatform.Activate();

		Social.localUser.Authenticate( callback );
	}
	
	/// <summary>
	/// progress is a percentage where 100 unlocks the achievement; the completion callback ignores
	/// its result, so a failed report is dropped without notice.
	/// </summary>
	public static void RegisterAchievement( Achievement achievement, double progress = 100 )
	{
		switch( PlatformInfo.ActivePlatform )
		{
		case PlatformInfo.Platform.IOS:
			// iOS handled out of game
			break;
		case PlatformInfo.Platform.Android:
			// Check authenticated
			if( IsAuthenticated() )
			{
				Social.ReportProgress( GooglePlayAchievementKeys[achievement], progress, (bool acchieveSuccess) => { } );
			}
			break;
		case PlatformInfo.Platform.PC:
			// PC handled out of game
			break;
		}
	}
	
	public static void ShowAchievements()
	{
		switch( PlatformInfo.ActivePlatform )
		{
		case PlatformInfo.Platform.IOS:
			Social.ShowAchievementsUI();
			break;
		case PlatformInfo.Platform.Android:
			Social.ShowAchievementsUI();
			break;
		case PlatformInfo.Platform.PC:
			break;
		}
	}

	public static bool IsAuthenticated()
	{
		// Asks the Play Games instance directly rather than Social.localUser, so this reflects the
		// Play Games sign-in state.
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	/// <summary>
	/// Performs no reset on any platform: iOS does nothing, Android only logs a message, and PC has
	/// no case.
	/// </summary>
	public static void ResetAchievemtns()
	{
		switch( PlatformInfo.ActivePlatform )
		{
		case PlatformInfo.Platform.IOS:
		{
		}
		break;
		case PlatformInfo.Platform.Android:
		{
			Debug.Log("Reset achievements failed, not implemented for Android");
		}
		break;
		}
	}
	#endregion
}
