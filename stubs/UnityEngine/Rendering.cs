// Stand-in for the Unity engine (UnityEngine): sprites, textures (PNG encode and decode for
// real), sprite renderers, sound sources that print what they would play, and WWW.EscapeURL.
// Nothing is drawn: the host's scene listing stands in for the renderer.
using System;
using System.IO;
using System.Text;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Keeps texture pixels and sizes, sprite rects and clip names; sounds print a line instead of
    /// playing.
    /// </summary>
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        byte[] pixels;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        byte[] Pixels => pixels ??= new byte[width * height * 4];

        /// <summary>Reads the frame, which is blank here: opaque white where the rect lies on the screen.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            byte[] p = Pixels;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= Screen.width || sy >= Screen.height || dx >= width || dy >= height) continue;
                    int i = (dy * width + dx) * 4;
                    p[i] = p[i + 1] = p[i + 2] = p[i + 3] = 255;
                }
        }

        /// <summary>
        /// Empty here, unlike Unity, which uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(Pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        /// <summary>Decodes PNG bytes; the texture takes the image's size.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                pixels = image.Data;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is ignored here, unlike Unity, which places the sprite around it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };

        /// <summary>The size in world units, at 100 pixels a unit.</summary>
        internal Vector2 Size => new Vector2(rect.width / 100f, rect.height / 100f);
    }

    public class Renderer : Component
    {
        public Bounds bounds => Bounds();
        internal virtual Bounds Bounds() => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;

        internal override Bounds Bounds()
        {
            Vector2 s = sprite == null ? Vector2.zero : sprite.Size;
            Vector3 l = transform.lossyScale;
            return new Bounds(transform.position, new Vector3(Math.Abs(s.x * l.x), Math.Abs(s.y * l.y), 0));
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Length, channels and frequency are ignored here; Unity builds a clip of that size.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    /// <summary>Plays nothing: prints what it would play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Stays true until Stop in this stub, unlike Unity, where it turns false when the clip
            // ends.
            isPlaying = true;
            Engine.Print("[sound] music " + clip?.name + " plays");
        }

        public void Stop()
        {
            if (isPlaying) Engine.Print("[sound] music " + clip?.name + " stops");
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip effect) => Engine.Print("[sound] effect " + effect?.name);
    }

    public class WWW
    {
        public static string EscapeURL(string s, Encoding e) => System.Web.HttpUtility.UrlEncode(s, e);
    }
}
