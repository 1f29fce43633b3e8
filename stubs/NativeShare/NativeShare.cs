// Stands in for NativeShare, the phone's share sheet: it logs what it would share.
using UnityEngine;

public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject, string mimeType)
    {
        Debug.Log("NativeShare: body=" + body + " file=" + filePath + " url=" + url + " subject=" + subject + " mime=" + mimeType);
    }
}
