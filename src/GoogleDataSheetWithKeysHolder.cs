using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset that holds one keyed sheet and answers lookups by row and column key.
/// </summary>
public class GoogleDataSheetWithKeysHolder : ScriptableObject
{
	#region Member Variables //---------------------------------------------
	// Sheet with dictionary for the data
    [HideInInspector]
    public DataSheetWithKeys sheet;

    public string uri;      // Top level url for the google docs sheet
    public string sheetName;// the name of the sheet. Is set during progression
	#endregion

	#region public Methods //------------------------------------------------
	/// <summary>
	/// A fresh sheet is built so the current one is kept if the new data fails validation.
	/// </summary>
	public void SetData( string[,] data )
    {
        DataSheetWithKeys d = new DataSheetWithKeys( sheetName );

		if (d.SetData (data))
        {
            sheet = d;
			Debug.Log("Data successfully set for sheet with name: " + sheetName);
        }
		else
		{
			Debug.LogWarning ("Could not download set data from sheet named: " + sheetName );
		}
    }

	// Gets the data from a row (with key) and column (with key)
	public string GetData( string rowKey, string columnKey )
	{	
		// Returns null for an unknown row or column; callers cannot tell that from a stored null
		// cell.
		if (sheet.dataWithKeys.ContainsKey(rowKey))
		{
			Dictionary<string,string> innerDict = sheet.dataWithKeys[ rowKey ];
			if (innerDict.ContainsKey(columnKey)) 
			{
				return innerDict[ columnKey ];
			}
		}

		return null;
   }

	// Determining if there's a certain key
	public bool HasKey( string rowKey ) { return sheet.dataWithKeys.ContainsKey( rowKey ); }	

	#endregion
}
