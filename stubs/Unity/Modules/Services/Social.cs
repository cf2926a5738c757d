// Stand-in for Unity (UnityEngine.Social, UnityEngine.SocialPlatforms): no platform is signed in; sign-in and reports answer false.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	internal sealed class LocalUser : ILocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			// Sign-in always fails here, where Unity gets the answer from the active social
			// platform.
			Debug.Log("Social: sign-in asked; not signed in");
			if (callback != null)
				callback(false);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private static readonly SocialPlatforms.ILocalUser user = new SocialPlatforms.LocalUser();

		public static SocialPlatforms.ILocalUser localUser
		{
			get { return user; }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}

		public static void ShowAchievementsUI()
		{
		}
	}
}
