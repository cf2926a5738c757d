using UnityEngine;
/// <summary>
/// This is an abstract class so that its sublcasses can define their own minigames.
/// Please inherit from it to define these. You can attach them to any GameObject - they do not need to live on the MiniGameView Object.
/// </summary>
public abstract class MiniGameData : MonoBehaviour {
	/// <summary>
	/// The identifier for your minigame - the subclass overrides this
	/// </summary>
	/// <returns></returns>
	public abstract string GameId();
	/// <summary>
	/// Returns a string of all the game data so that it can be saved. Use whatever format suits you, as long as the string is nonEmpty.
	/// </summary>
	/// <returns></returns>
	public abstract string GetGameStateString();
	/// <summary>
	/// This is specified by the subclasses - they take a saved state in the same format as your GetGameStateString, and set up 
	/// the game state accordingly.
	/// </summary>
	/// <param name="savedState">Saved state.</param>
	public abstract void SetGameState(string savedState);
}
