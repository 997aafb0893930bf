// Stand-in for the Unity engine's built-in components and assets (not Unity's code). They hold
// plain state: nothing is rendered, played or simulated. Camera.ScreenPointToRay is computed.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public Color backgroundColor;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject o in EngineHost.SceneObjects)
                {
                    Camera c = o.GetComponent<Camera>();
                    if (c != null && c.enabled && o.tag == "MainCamera" && o.activeInHierarchy) return c;
                }
                return null;
            }
        }

        // A ray from the camera through a pixel (origin bottom-left), by field of view and aspect.
        public Ray ScreenPointToRay(Vector3 pixel)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((2 * pixel.x / Screen.width - 1) * tan * aspect, (2 * pixel.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
    }

    public static class RenderSettings
    {
        public static Color fogColor;
        public static float fogDensity;
        public static Material skybox;
        public static Color ambientLight;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
    }

    public class Collider : Component { }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// This stub plays nothing, unlike Unity, which creates a temporary audio source at the
        /// position and plays the clip there.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Handheld
    {
        public static int VibrateCount;
        /// <summary>
        /// This stub only counts calls in VibrateCount, whereas Unity vibrates the device.
        /// </summary>
        public static void Vibrate() { VibrateCount++; }
    }

    public static class GL
    {
        public static bool wireframe;
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class GUITexture : Behaviour
    {
        public Texture texture;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Material : Object
    {
        internal Material() { }
        /// <summary>
        /// This stub copies only the name, whereas Unity's copy constructor also copies the shader
        /// and all properties of the source.
        /// </summary>
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            name = source.name;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Font : Object { }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    [Serializable]
    public class GUIStyle
    {
        public Font font;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUISkin : Object { }
}
