// Stand-in for the native share plugin: ShareTexture shares a screenshot, ShareText (the options
// window's share of the store link) a text alone. Both print what they would share.
using System;
using UnityEngine;

public static class NativeShare
{
    public static void ShareTexture(Texture2D texture, string text)
    {
        bool none = texture == null;
        Console.WriteLine("[share] " + (none ? 0 : texture.width) + "x" + (none ? 0 : texture.height) + " \"" + text + "\"");
    }

    public static void ShareText(string text)
    {
        Console.WriteLine("[share] \"" + text + "\"");
    }
}
