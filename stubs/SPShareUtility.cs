// Stand-in for the native share plug-in: no share sheet here, so the share is logged.
using UnityEngine;

public static class SPShareUtility
{
    public static void ShareMedia(string caption, string message, Texture2D image)
    {
        Debug.Log("Share \"" + caption + "\": " + message + " [image " + image.width + "x" + image.height + "]");
    }
}
