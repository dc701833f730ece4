// Stand-in for the Unity engine: the components the game only sets, kept as state for the host to show.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;

        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main { get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(); } }

        /// <summary>With no renderer, screen units are world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The clips played, in order.</summary>
        public List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { played.Add(clip); }
    }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        public int sortingOrder;
        public Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
        public MainModule main;

        public struct MainModule
        {
            public float duration;
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}
