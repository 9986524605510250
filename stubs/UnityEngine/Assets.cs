// Stand-in for Unity's assets and plain components (UnityEngine): textures, sprites, sounds,
// materials, canvas groups, the animator and immediate-mode GUI drawing, which the host reads.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        Material own;

        public Material material
        {
            get { return own ?? (own = new Material()); }
            set { own = value; }
        }
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class Animator : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class GUI
    {
        // What OnGUI drew this frame, for the host's screen.
        public static readonly List<(Rect rect, Texture texture)> drawn = new List<(Rect, Texture)>();

        public static void DrawTexture(Rect position, Texture image)
        {
            drawn.Add((position, image));
        }
    }
}
