// Stand-in for the Unity engine's built-in components: the camera, sprites, physics bodies,
// sound, animation, particles and UI. Nothing is drawn or simulated; sounds, animator triggers
// and bools, particles and forces are written to Debug.Lines, so the host can show them.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public Color backgroundColor;

        /// <summary>
        /// Takes the first active object with any Camera, unlike Unity, which also requires the
        /// MainCamera tag.
        /// </summary>
        public static Camera main => Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float unit = orthographicSize * 2 / Screen.height;
            // point.z becomes the world z as given, unlike Unity, which treats it as distance from
            // the camera; orthographic is not read here.
            return transform.position + new Vector3((point.x - Screen.width / 2f) * unit, (point.y - Screen.height / 2f) * unit, point.z);
        }
    }

    /// <summary>
    /// Blank art: only a size.
    /// </summary>
    public class Sprite : Object
    {
        public Bounds bounds;

        public Sprite(float width, float height) => bounds.size = new Vector3(width, height, 0);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class PolygonCollider2D : Component
    {
        public bool isTrigger;
    }

    public class Rigidbody2D : Component
    {
        public void AddForce(Vector2 force) => Debug.Log(gameObject.name + " force " + force.x + "," + force.y);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class AudioSource : Component
    {
        public float pitch = 1;

        public void Play() => Debug.Log("sound " + gameObject.name);

        public void Stop() => Debug.Log("sound stop " + gameObject.name);
    }

    public class Animator : Component
    {
        public void SetTrigger(string name) => Debug.Log(gameObject.name + " trigger " + name);

        public void SetBool(string name, bool value) => Debug.Log(gameObject.name + " " + name + " " + value);
    }

    public class ParticleSystem : Component
    {
        public bool loop;

        public void Play() => Debug.Log("particles " + gameObject.name);

        public void Stop() => Debug.Log("particles stop " + gameObject.name);
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public Action onClick;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Text : Component
    {
        public string text;
    }
}
