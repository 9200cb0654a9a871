// Stand-in for the phone's share sheet plugin: ShareText prints the text.
using UnityEngine;

public class ShareHelper
{
    public void ShareText(string text, string subject, string chooserTitle)
    {
        Debug.Log("share: " + text);
    }
}
