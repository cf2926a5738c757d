/*
 * Keeps a rolling log of the latest dialogue text IDs and builds one rich-text string of them,
 * newest first. Log queues an entry and, when the scene's menu and event log view exist, asks that
 * view to refresh. GetLogAsString looks up each ID's text through the app settings, greys it, and
 * puts before it a bold speaker initial taken from the ID and mapped by the current language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConversationLog
{
	/// <summary>
	/// With 12 entries held, the next Log call dequeues the oldest before adding, so the count
	/// never goes above this.
	/// </summary>
	public const int LogSize = 12;

	private Queue<LogEntry> logEntries = new Queue<LogEntry>(LogSize);

	#region Constructor

	public ConversationLog ()
	{
	}
	#endregion
	#region Public methods

	public void Log (AppSettings.TextReferenceType type, string textID )
	{
		// Limit the amount of entries in the log
		if( logEntries.Count >= LogSize )
		{
			logEntries.Dequeue();
		}

		logEntries.Enqueue( new LogEntry( type, textID ) );

		// Make sure to refresh the log
		SceneController sc = SceneController.Instance;
		if( sc.uiMenu != null && sc.uiMenu.eventLogView != null )
		{
			sc.uiMenu.eventLogView.UpdateConversationLog();
		}
	}

	public void ClearLog()
	{
		logEntries.Clear();
	}

	public string GetLogAsString()
	{
		string outputString = string.Empty;

		// Copy the queue to a list so the newest entries come first
		List<LogEntry> listOfEntries = new List<LogEntry>();
		listOfEntries.AddRange( logEntries );
		listOfEntries.Reverse();

		foreach( LogEntry entry in listOfEntries )
		{
			// Guard 
			if( string.IsNullOrEmpty( entry.textId ) ) 
			{
				continue;
			}

			// The ID's last character is the speaker initial: an ID ending in 'C' shows 'P' under
			// DK and 'G' under EN, and any other letter passes through unchanged.
			string speaker = "<size=22><b>" + GetLocalizedInitial( entry.textId[entry.textId.Length - 1] ) + ":  </b></size>";

			string text = AppMaster.Instance.settings.GetDialogueText( entry.type, entry.textId );

			// Grey out text
			if( !string.IsNullOrEmpty( text ) )
			{
				text = "<color=#333333>" + text.TrimEnd( '\n' ) + "</color>";
			}

			outputString += speaker + text + "\n<size=0> </size>\n";
		}

		return outputString;
	}

	#endregion

	private char GetLocalizedInitial(char initial)
	{	
		if(AppMaster.Instance.Language == "DK")
		{
			if( initial == '0' || initial == 'C' || Char.IsDigit(initial) )
				return 'P';
			else
				return initial;
		}
		
		if(AppMaster.Instance.Language == "EN")
		{
			if( initial == 'F' )
				return 'D';
			else if ( initial == 'P' ||initial == 'C' || Char.IsDigit(initial))
				return 'G';
			else
				return initial;
		}
		
		return initial;
	}
}

public struct LogEntry
{
	public AppSettings.TextReferenceType type;
	public string textId;

	public LogEntry( AppSettings.TextReferenceType type, string textId )
	{
		this.type = type;
		this.textId = textId;
	}
}
