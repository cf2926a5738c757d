using System.Collections.Generic;

/// <summary>
/// The scene's inventory: text entries added by PlayMaker, one per call and in that order, so the
/// same text can be held more than once.
/// </summary>
public class Inventory {
	private List<string> entries = new List<string>();

	public void AddEntry(string entry) {
		entries.Add(entry);
	}
}
