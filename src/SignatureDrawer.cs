using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Records mouse or touch strokes as LineRenderers while the pointer is over the signature area.
/// </summary>
public class SignatureDrawer : MonoBehaviour
{
    public GameObject lineRendererPrefab;
    public SaveCameraTexture RenderCam;
    public bool grab;
    public Renderer display;

    public float updateInterval = 0.2f;
    public int maxPointsPrLine = 200;
    public int maxLines = 100;

    private float maxLineWidth = 0.2f;
    private float minLineWidth = 0.1f;
    private float minDistance = 3f;
    private float currentInterval = 0;

    private List<LineRenderer> lines;
    private LineRenderer currentLine;
    private RectTransform rect;
    private Vector3 trackingPoint;

    private bool PointerInside = false;

    // Use this for initialization

    void Start()
    {
        lines = new List<LineRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (PointerInside)
        {

            if (Input.GetMouseButtonDown(0))
            {
                StartNewLine();
            }


           

            if (Input.GetMouseButton(0) && currentLine != null)
            {


                // Simple check to see if the current line is getting too detailed an should be restarted 
                if (currentLine.positionCount >= maxPointsPrLine)
                    StartNewLine();

                // The point is taken one unit in front of the camera, then scaled by 10 into
                // drawing space.
                trackingPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 1))* 10;

                // Calculate the current interval
                if (currentInterval <= 0)
                {
                    // A point is added only after the interval has run out and the pointer has
                    // moved more than 0.1 units, which avoids duplicate points.
                    if (currentLine.positionCount == 0 || Vector3.Distance(trackingPoint, currentLine.GetPosition(currentLine.positionCount - 1)) > 0.1f)
                    {
                        // Add a new point to the current line
                        currentInterval = updateInterval;
                        AddPointToCurrentLine(trackingPoint);
                    }
                }

                // Update the current Inteval
                currentInterval -= Time.deltaTime;
            }
        }

        // The button release is checked even outside the area, so a stroke that ends elsewhere
        // still stops.
        if(Input.GetMouseButtonUp(0))
        {
            StopDrawing();
        }
    }

    /// <summary>
    /// A stroke with fewer than two points is replaced by a short vertical dash, so a single tap
    /// still leaves a visible dot.
    /// </summary>
    public void StopDrawing()
    {
        if (currentLine != null)
        {
            if (currentLine.positionCount < 2)
            {
                currentLine.positionCount = 0;

                AddPointToCurrentLine(trackingPoint);
                AddPointToCurrentLine(trackingPoint + new Vector3(0, lineRendererPrefab.GetComponent<LineRenderer>().endWidth / 2, 0));
            }

            // Every stroke ends here, so only a new press draws again.
            lines.Add(currentLine);
            currentLine = null;
        }
    }

    /// <summary>
    /// Turns the capture camera on; the file is written on its next rendered frame.
    /// </summary>
    public void SaveAsProfilePicture(int profileIndex)
    {
        RenderCam.enabled = true;
        RenderCam.SaveAsPNG(AppProgressionManager.ProfileSignaturePath(profileIndex));
    }

    public void Clear()
    {
        StopDrawing();

        // Remove all lines on next frame. We need this workaround, because OnPointerUp is called after this method for some reason
        StartCoroutine(ClearNextFrame());
    }

    /// <summary>
    /// Waiting one frame lets a pending pointer-up finish before the lines are destroyed.
    /// </summary>
    private IEnumerator ClearNextFrame()
    {
        yield return 0;

        // Destroy lines and clear list
        foreach (LineRenderer lineRenderer in lines)
        {
            Destroy(lineRenderer.gameObject);
        }
        lines.Clear();

        // Destroy current line
        if (currentLine != null)
        {
            // A stroke begun since Clear keeps its reference after being destroyed, so HasDrawn can
            // still return true after a clear.
            Destroy(currentLine.gameObject);
        }
    }

    public void StartNewLine()
    {
        // Add last created line to list
        if (currentLine != null)
        {
            lines.Add(currentLine);
        }

        // Create new line
        GameObject go = Instantiate(lineRendererPrefab);
        go.transform.SetParent(transform, false);
        go.layer = gameObject.layer;
        currentLine = go.GetComponent<LineRenderer>();
    }

    private void AddPointToCurrentLine(Vector3 point)
    {
        currentLine.positionCount++;
        currentLine.SetPosition(currentLine.positionCount - 1, point);
    }

    /// <summary>
    /// Width keys are placed at each segment's share of the total length, with wider widths on
    /// shorter segments.
    /// </summary>
    private void UpdateWidthCurve()
    {
        AnimationCurve curve = new AnimationCurve();
        float currentLength = CurrentLineLength();

        for (int i = 0; i < currentLine.positionCount; i++)
        {
            // Set width of last point
            if (i == currentLine.positionCount - 1)
            {
                curve.AddKey(1, maxLineWidth);
            }

            else
            {
                float distance = Vector3.Distance(currentLine.GetPosition(i), currentLine.GetPosition(i + 1));
                float width = (1 / currentLength) * distance;
                curve.AddKey(width, GetPointWidth(distance));
            }
        }

        currentLine.widthCurve = curve;
    }

    private float GetPointWidth(float distance)
    {
        return Mathf.LerpUnclamped(maxLineWidth, minLineWidth, distance);
    }

    private float CurrentLineLength()
    {
        if (currentLine.positionCount <= 1)
            return 0;

        float length = 0;

        for (int i = 1; i < currentLine.positionCount; i++)
        {
            length += Vector3.Distance(currentLine.GetPosition(i - 1), currentLine.GetPosition(i));
        }

        return length;
    }


    /// <summary>
    /// True once any stroke has started, even a stroke that has no points yet.
    /// </summary>
    public bool HasDrawn()
    {
        if(lines.Count > 0 || currentLine != null)
            return true;

        return false;
    }


    public void PointerEnter()
    {
        PointerInside = true;
    }

    /// <summary>
    /// Leaving the area ends the current stroke, so returning starts a new one.
    /// </summary>
    public void PointerExit()
    {
        PointerInside = false;
        StopDrawing();
    }
}
