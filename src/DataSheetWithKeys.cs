using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A data sheet whose rows and columns are addressed by header strings instead of indices.
/// </summary>
[System.Serializable]
public class DataSheetWithKeys : DataSheet, ISerializationCallbackReceiver
{
	public Dictionary<string, Dictionary<string, string>> dataWithKeys = new Dictionary<string, Dictionary<string, string>>();// dictionary with the column-header associated with the entries of the column

	#region Constructors //--------------------------------------------

	/* Constructor */
	public DataSheetWithKeys ( string sheetName ) : base(sheetName)
	{
	}

	#endregion
	#region Overrides //----------------------------------------------

	/// <summary>
	/// Dictionaries are not serialized by Unity, so they are rebuilt from the raw array after every
	/// load.
	/// </summary>
	public override void OnAfterDeserialize ()
	{
		base.OnAfterDeserialize ();
		ConstructDictionaries ();
	}

	/*
	 * Constructs the dictionaries
	 * 
	 */
	private bool ConstructDictionaries ()
	{
		// This assignment happens on every rebuild, before any checks.
		signe = new string[] { "lkjlk","jjj","k" };
		Dictionary<string, Dictionary<string, string>> tempDataWithKeys = new Dictionary<string, Dictionary<string, string>>();

		// Retrieve length of data arrays
		int rows = data.GetLength( 0 );
		// Row 1 and column 1 hold the keys, and rows and columns 0 and 1 are not data, so the
		// sheet needs more than one of each.
		int columns = data.GetLength( 1 );
		
		// Get keys for rows and columns. Will not allow duplicates, nulls or emptys
		Dictionary<int, string> rowHeadersAndIndex = new Dictionary<int, string>();
		Dictionary<int, string> columnHeadersAndIndex = new Dictionary<int, string>();
		
		// Make sure data has multiple values
		if( rows <= 1 || columns <= 1 )
		{
			Debug.LogWarning( "The sheet with name: " + name + " had either 0 rows or 0 cols" );
			return false;
		}
		
		// Populate the rowkeys from indexes 2 and above (0, 1 contains data types)
		for( int i = 2; i < rows; i++ )
		{
			// Rows with a null or empty key are skipped silently and cannot be looked up.
			string rowKey = data[i,1];
			if( rowKey == null || rowKey == string.Empty ) continue;
			// A duplicate row key aborts the whole build, leaving the previous dataWithKeys
			// untouched.
			if( rowHeadersAndIndex.ContainsValue( rowKey ) ) 
			{ 
				Debug.LogError( "The sheet had multiple rows with the header: " + rowKey + ". Data not set" );
				return false; 
			}

			// Keyed by index so the data loop can read the matching row; ContainsValue makes
			// duplicate checks linear per row.
			rowHeadersAndIndex[i] = rowKey;
		}
		
		// Populate the columnKeys from indexes 2 and above (0, 1 contains data types)
		for( int i = 2; i < columns; i++ )
		{
			string columnKey = data[1,i];
			if( columnKey == null || columnKey == string.Empty ) continue;
			if( columnHeadersAndIndex.ContainsValue( columnKey ) ) 
			{ 
				Debug.LogError( "The sheet had multiple columns with the header: " + columnKey + ". Data not set" );
				return false; 
			}

			columnHeadersAndIndex[i] = columnKey;
		}
		
		// construct the nested tempDataWithKeys dictionary. 
		//   Outer Dictionary = rowHeaders -> Dictionarys with columnHeader -> entriri
		foreach ( KeyValuePair<int, string> rowHeaderIndex in rowHeadersAndIndex )
		{
			// Create the inner dictionary and add it to the outer
			int rowIndex = rowHeaderIndex.Key;
			Dictionary<string,string> innerDictionary = new Dictionary<string, string>();
			tempDataWithKeys[rowHeaderIndex.Value] = innerDictionary;

			foreach ( KeyValuePair<int, string> colHeaderIndex in columnHeadersAndIndex )
			{
				// fetch the data and add it to the inner dictionary
				int colIndex = colHeaderIndex.Key;
				
				string fetchedData = data[rowIndex,colIndex];
				innerDictionary[colHeaderIndex.Value] = fetchedData;
			}
		}
		// Save the new data if we succeed
		dataWithKeys = tempDataWithKeys;
		return true;
	}

	/*
	 * Sets the data to the data given
	 */	
	public override bool SetData( string[,] dataToSet )
	{
		// Save copy so that we can rollback
		string[,] memberCopy = data;

		// The raw data is swapped first and restored if keys cannot be built, keeping data and
		// dictionaries consistent.
		if (!base.SetData( dataToSet ))
		{
			return false;
		}

		// now construct the dictionaries
		if( !ConstructDictionaries() )
		{
			data = memberCopy;

			return false;
		}

		return true;
	}
	#endregion

	#region Public Methods //----------------------------------------------
	
	// Prints the contents of the sheet to the console
	public void PrintToConsole()
	{
		Debug.Log ("----------- Start printing contens of DataSheetHolder: " + name + " -----------");

		foreach ( string rowKey in dataWithKeys.Keys )
		{
			if (rowKey == null) 
			{
				Debug.LogWarning ("Should be fixed");
				continue;
			}

			string rowString = "row with key: " + rowKey + " has values: ";
			
			foreach ( string colKey in dataWithKeys[rowKey].Keys )
			{	
				if (colKey == null)
				{
					Debug.LogWarning ("Should be fixed");
					continue;
				}

				Dictionary<string,string> colDict = dataWithKeys[rowKey];
				string cell = null;
				if (colDict.ContainsKey(colKey)) {
					cell = colDict[colKey];
				}

				if( cell != null )
				{
					rowString += cell + ", ";
				}
			}

			Debug.Log( rowString );
		}

		Debug.Log ("----------- End   printing contens of DataSheetHolder: " + name + " -----------");
	}
	#endregion
}
