// Stand-in for the NativeShare plug-in (the phone's share sheet).
// It is a stand-in: nothing is shown or sent, the request is only printed and kept.
using UnityEngine;

public class NativeShare
{
    /// <summary>Text and file path of the last share request (test side).</summary>
    public static string lastText;
    public static string lastPath;

    public NativeShare()
    {
    }

    public void Share(string text, string path, string url, string subject)
    {
        lastText = text;
        lastPath = path;
        Debug.Log("[share] text: \"" + text + "\", file: " + path);
    }
}
