/*
 * Two debug helpers. WELVANIXDebug wraps Unity logging so messages print only in the editor or
 * when the AppMaster reports debugging enabled. It also forwards quick messages to three numbered
 * slots of the scene's debug menu. DebugConsole subscribes to Unity's log event when constructed,
 * keeps recent messages in a capped list, and Draw shows them in a draggable IMGUI window with
 * collapse and stack-trace toggles.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WELVANIXDebug{
	 /// <summary>
	 /// Caches AppMaster.Instance; the getter retries while the cache is null, so a master created
	 /// later is still picked up.
	 /// </summary>
	 static AppMaster aM;
	public static AppMaster appMaster{get{
			if(aM == null){
				aM = AppMaster.Instance;
			}
			return aM;
		}}
	
	public static void Log(string message)
	{
		// Editor runs always log, while builds log only when an AppMaster exists with DebugEnabled
		// set.
		if((appMaster != null && appMaster.DebugEnabled) || Application.isEditor)
		{
			Debug.Log(message);
		}
		
	}
	
	public static void LogWarning(string message)
	{
		if((appMaster != null && appMaster.DebugEnabled) || Application.isEditor)
		{
			Debug.LogWarning(message);
		}
	}
	
	public static void LogError(string message)
	{
		if((appMaster != null && appMaster.DebugEnabled) || Application.isEditor)
		{
			Debug.LogError(message);
		}
	}
	
	public static void QuickLog1(string message, Action action = null){
		SceneController.Instance.DebugMenuInstance.setQLog(1, message, action);
	}
	
	public static void QuickLog2(string message, Action action = null){
		SceneController.Instance.DebugMenuInstance.setQLog(2, message, action);
	}
	
	public static void QuickLog3(string message, Action action = null){
		SceneController.Instance.DebugMenuInstance.setQLog(3, message, action);
	}
}

public class DebugConsole{
 
 
		private Vector2 scrollPosition;
		private bool collapse;
		private bool showStack;
		 
		/// <summary>
		/// Covers each LogType value, so the lookup in ConsoleWindow always finds a color.
		/// </summary>
		private static readonly Dictionary<LogType,Color> logTypeColors = new Dictionary<LogType, Color>{
			{ LogType.Assert, Color.white },
			{ LogType.Error, Color.red },
			{ LogType.Exception, Color.red },
			{ LogType.Log, Color.white },
			{ LogType.Warning, Color.yellow },
		};

		public const int LOGSIZE = 1000;
	 
		const int margin = 20;
 
		Rect windowRect;
 
		List<Log> logs = new List<Log>();
	 
		 
		Rect titleBarRect = new Rect(0, 0, 10000, 20);
	 
		GUIContent testLabel = new GUIContent(string.Empty);
		GUIContent collapseLabel = new GUIContent ("Collapse", "Hide repeated messages.");
		GUIContent showStackLabel = new GUIContent("Show stack", "Show stack trace.");
	 
		 
		void OnEnable ()
		{
			Application.logMessageReceived += HandleLog;
		}
	 
		void OnDisable ()
		{
			Application.logMessageReceived -= HandleLog;
		}
	 
	 
		/// <summary>
		/// Subscribing here means messages are captured from construction onward, even before Draw
		/// is first called.
		/// </summary>
		public DebugConsole(){
			OnEnable();
		}
		
		
		
		public void Draw(float top){
			float ratio = (float)Screen.height/(float)Screen.width;
			
			
			// The window is laid out for a 2048-unit-wide reference with 20-unit margins; a
			// 1920x1080 screen gives a ratio of 0.5625 and, with top 0, a 2008 by 1112 window.
			windowRect = new Rect (20, top + 20, 2048 - 40, 2048*ratio - top - 40);
			
			windowRect = GUILayout.Window (123456, windowRect, ConsoleWindow, "Console");
		}
		 
		 
		void ConsoleWindow (int windowID)
		{
			// These lines change the shared active skin, so later IMGUI controls that use it also
			// get the larger sizes.
			GUI.skin.label.fontSize = 25;
			GUI.skin.toggle.fontSize = 25;
			
			
			GUI.skin.verticalScrollbarThumb.fixedWidth = 45.0f;
			GUI.skin.verticalScrollbar.fixedWidth = 45.0f;
			
			
			scrollPosition = GUILayout.BeginScrollView (scrollPosition);
			 
			for (int i = 0; i < logs.Count; i++) {
				var log = logs[i];
				 
				if (collapse) {
					// Collapse hides only consecutive repeats, so A, A, B, A shows as A, B, A.
					if (i > 0 && log.message == logs[i - 1].message) {
						continue;
					}
				}
				 
				GUI.contentColor = logTypeColors[log.type];
				GUILayout.Label (log.message);
				if (showStack) {
					var col = logTypeColors[log.type];
					col.a = 0.7f;
					GUI.contentColor = col;
					GUILayout.Label (log.stackTrace);
				}
			}
			 
			GUILayout.EndScrollView ();
			 
			GUI.contentColor = Color.white;
			 
			GUILayout.BeginHorizontal ();
			 
			GUILayout.Label (testLabel);
			collapse = GUILayout.Toggle (collapse, collapseLabel, GUILayout.ExpandWidth (false));
			showStack = GUILayout.Toggle (showStack, showStackLabel, GUILayout.ExpandWidth (false));
			 
   			GUILayout.EndHorizontal ();
			 
			GUI.DragWindow (titleBarRect);
		}
		
		
		void SendMail(){
			
			string body = string.Empty;
			foreach (var log in logs) {
				body += log.message;
				body += '\n';
				
				body += log.stackTrace;
				body += '\n';
			}
		
			var to = "debug.reports@mail.example";
			var subject = EscapeURL("WELVANIX Log");
			var message = EscapeURL(body + "\n\n\n________" + "Model: " + SystemInfo.deviceModel + "\n\nOS: " + SystemInfo.operatingSystem + "\n\n________");
			Application.OpenURL("mailto:"+to+"?subject="+subject+"&body="+message);
		}
		
		public string GetLatestLog(int lines = 100){
			// Joins every stored entry as type:message, a newline, then its stack trace and
			// another newline.
			string body = string.Empty;
			foreach (var log in logs) {
				body += log.type + ":" + log.message;
				body += '\n';
				
				body += log.stackTrace;
				body += '\n';
			}
			
			return body;
		}
		
		 
		string EscapeURL(string url)
		{
		    return WWW.EscapeURL(url).Replace ("+", "%20");
		}
		
		
		
		void HandleLog (string message, string stackTrace, LogType type)
		{
			logs.Add(new Log() {
				message = message, 
				stackTrace = stackTrace,
				type = type,
			});
			
			// Trims in blocks: adding the 1001st entry drops the oldest 100, leaving 901.
			if(logs.Count > DebugConsole.LOGSIZE){
				logs.RemoveRange(0, 100);
			}
		}
 
		struct Log{
			public string message;
			public string stackTrace;
			public LogType type;
		}
	 
}
