using UnityEngine;

/// <summary>
/// Saves one frame of this camera's output as a PNG when SaveAsPNG is called, then turns itself
/// off.
/// </summary>
public class SaveCameraTexture : MonoBehaviour
{

    bool save = false;
    private string fileName = string.Empty;

    // Update is called once per frame
    void Update()
    {

    }

    public void SaveAsPNG(string fileName)
    {
        this.fileName = fileName;
        save = true;
    }

    /// <summary>
    /// ReadPixels in SavePNG reads from the active render target, so the save runs after the blit.
    /// </summary>
    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination);
        if (save)
        {
            SavePNG(destination);
            save = false;
            // Disabling stops further image passes until a new save enables it again.
            enabled = false;
        }
    }

    private void SavePNG(RenderTexture rendText)
    {
        int width = rendText != null ? rendText.width : Screen.width;
        int height = rendText != null ? rendText.height : Screen.height;
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = rendText;
        texture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
        RenderTexture.active = previous;
        byte[] bytes = texture.EncodeToPNG();
        System.IO.File.WriteAllBytes(fileName, bytes);
    }
}
