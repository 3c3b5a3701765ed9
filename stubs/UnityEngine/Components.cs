// Stand-in for Unity's camera, sprite, particle and audio types (UnityEngine): placeholders that
// keep their settings; nothing is drawn, PlayOneShot prints "sound: <clip name>" and a particle
// system's Play "particles: <object name>".
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float aspect { get; set; } = 0.5625f;
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = Color.black;

        // The first enabled camera on an active object.
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.components)
                {
                    if (c is Camera cam && !cam.destroyed && cam.enabled && cam.go.activeInHierarchy)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // Sprite size in units times |lossyScale|, centred on the position.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 s = t.lossyScale;
                float w = 0f, h = 0f;
                if (sprite is object && sprite.pixelsPerUnit > 0f)
                {
                    w = sprite.rect.width / sprite.pixelsPerUnit;
                    h = sprite.rect.height / sprite.pixelsPerUnit;
                }
                return new Bounds(t.position, new Vector3(w * Math.Abs(s.x), h * Math.Abs(s.y), 0f));
            }
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Console.Out.WriteLine("particles: " + name);
        }

        public void Stop()
        {
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        // Prints what would be heard; nothing when disabled, inactive or without a clip.
        public void PlayOneShot(AudioClip clip)
        {
            if (clip is object && isActiveAndEnabled)
            {
                Console.Out.WriteLine("sound: " + clip.name);
            }
        }
    }
}
