/*
 * Checks the key sheet holder: SetData reads a grid whose header row names the language columns,
 * GetData looks up by key and language (null for an absent language), and a sheet with a repeated
 * key is refused.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TextSheetTests
{
	static string[,] Sheet(string key1, string key2)
	{
		return new string[,] {
			{ "", "", "", "" },
			{ "", "key", "DK", "EN" },
			{ "", key1, "Hej", "Hello" },
			{ "", key2, "Farvel", "Goodbye" },
		};
	}

	[Fact]
	public void SetDataLooksUpByKeyAndLanguageAndKeepsOldDataOnDuplicateKey()
	{
		var holder = ScriptableObject.CreateInstance<GoogleDataSheetWithKeysHolder>();
		holder.SetData(Sheet("greet", "bye"));
		Assert.Equal("Hello", holder.GetData("greet", "EN"));
		Assert.Equal("Farvel", holder.GetData("bye", "DK"));
		Assert.Null(holder.GetData("greet", "IT"));

		// A sheet repeating a key is rejected whole: the earlier rows still answer and the
		// repeated key is absent.
		holder.SetData(Sheet("same", "same"));
		Assert.Equal("Goodbye", holder.GetData("bye", "EN"));
		Assert.False(holder.HasKey("same"));
	}
}
