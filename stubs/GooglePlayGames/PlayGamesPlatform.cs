// Small working replacement for Google Play Games (GooglePlayGames.PlayGamesPlatform): a sign-in service that is never signed in.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance {
			get { return instance; }
		}

		public static PlayGamesPlatform Activate()
		{
			return instance;
		}

		public bool IsAuthenticated()
		{
			return false;
		}
	}
}
