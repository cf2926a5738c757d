/// <summary>
/// Draws a registered texture centred within a 2048 by 1536 area, but only while a level is
/// loading.
/// </summary>
public class LoadingLevelGUIElement:WELVANIX_GUIElement{	UnityEngine.Texture2D loadingTexture;
	UnityEngine.Rect loadingRect;
	
	public LoadingLevelGUIElement(){
	}
	
	public void RegisterLoadingTexture(UnityEngine.Texture2D tex){
		loadingTexture = tex;
		// Centring arithmetic: a 512 by 256 texture gets x = (2048 - 512) * 0.5 = 768 and y =
		// (1536 - 256) * 0.5 = 640.
		loadingRect = new UnityEngine.Rect((2048 - tex.width) * 0.5f, (1536 - tex.height) * 0.5f, (float)tex.width, (float)tex.height);
	}
	
	public void Draw(){
		if(UnityEngine.Application.isLoadingLevel){
			UnityEngine.GUI.DrawTexture(loadingRect, loadingTexture);
		}
	}
	
	public void ForwardUpdate(){
	}
	}
