// Stand-in for the NativeShare plugin (the component that opens the device's share sheet): prints
// the text, file, URL and subject it was handed.
using System.IO;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void Share(string body, string filePath = null, string url = null, string subject = "")
    {
        string file = string.IsNullOrEmpty(filePath) ? "(none)" : filePath + (File.Exists(filePath) ? "" : " (missing)");
        Debug.Log("[NativeShare] text: " + body + " | file: " + file + " | url: " + (string.IsNullOrEmpty(url) ? "(none)" : url)
            + " | subject: " + subject);
    }
}
