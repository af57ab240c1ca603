// Stand-in for the native share plugin's static NativeShare.ShareTexture: prints what it would share.
using System;
using UnityEngine;

public static class NativeShare
{
    public static void ShareTexture(Texture2D texture, string text)
    {
        bool none = texture == null;
        Console.WriteLine("[share] " + (none ? 0 : texture.width) + "x" + (none ? 0 : texture.height) + " \"" + text + "\"");
    }
}
