/*
 * On start, logs the dialogue text ID of the first LocalizeText on this object or its children to
 * the conversation log, and refuses non-dialogue texts with an error.
 */
using UnityEngine;

public class LogConversationText : MonoBehaviour {
	// Use this for initialization
	void Start () {
		LocalizeText textComponent = GetComponentInChildren<LocalizeText>();
		if(textComponent.textDatabaseType != LocalizeText.TextDatabaseType.DIALOGUE) {
			Debug.LogError ("LogConversation text only works with dialogue text IDS");
			return;
		}	
		AppMaster.Instance.conversationLog.Log(AppSettings.TextReferenceType.DIALOGUE, textComponent.textID);
	}
}
