// Small working replacement for Google Play Games (GooglePlayGames.PlayGamesPlatform): a sign-in service that is never signed in.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		public static void Activate()
		{
		}

		public bool IsAuthenticated()
		{
			return false;
		}
	}
}
