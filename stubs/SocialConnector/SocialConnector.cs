// Stand-in for the SocialConnector share-sheet plug-in (a device feature): prints the text, the
// address and the image's pixel size instead of opening the share sheet.
using System.IO;
using StbImageSharp;
using UnityEngine;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url, string textureUrl)
        {
            string image = "no image";
            if (!string.IsNullOrEmpty(textureUrl))
            {
                if (File.Exists(textureUrl))
                {
                    using FileStream f = File.OpenRead(textureUrl);
                    ImageInfo? info = ImageInfo.FromStream(f);
                    image = Path.GetFileName(textureUrl) + " " + (info.HasValue ? info.Value.Width + "x" + info.Value.Height : "unreadable");
                }
                else image = Path.GetFileName(textureUrl) + " missing";
            }
            Engine.Print("[share] " + text.Replace("\n", "\\n") + " | " + url + " | " + image);
        }
    }
}
