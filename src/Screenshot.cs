using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class is used for capturing a screenshot of the current Scene.
/// </summary>
public class Screenshot : MonoBehaviour
{
    public KeyCode captureKey;
    public string fileName;
    public int superSize;

    void Update()
    {
        if (Input.GetKeyDown(captureKey))
        {
            // superSize multiplies the resolution; for example, 2 on a 1920x1080 screen saves
            // 3840x2160. The same name is reused, so each capture overwrites the last.
            Application.CaptureScreenshot(fileName + ".png", superSize);
        }
    }
}
