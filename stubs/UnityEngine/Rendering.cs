// Stand-in for the engine's rendering and audio components. Nothing is drawn or heard: Camera,
// LineRenderer, Material, Projector, AudioSource and the rest keep what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Engine rendering and audio types kept down to state that tests read back: camera matrices
    /// come from the transform and clip settings, and an audio source counts as playing until its
    /// clip's length passes on the player loop clock, unless it loops.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1 }

    public class Shader : Object
    {
        public static Shader Find(string name) => (Shader)Assets.Blank(typeof(Shader), name);
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class RenderTexture : Texture
    {
        public int width, height, depth;
        public RenderTextureFormat format;
        public FilterMode filterMode;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        /// <summary>Frees the texture's GPU memory; nothing is rendered here, so there is none.</summary>
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public Vector2 mainTextureOffset;

        Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }

        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => properties.TryGetValue(name, out var v) ? (Texture)v : null;
        public void SetMatrix(string name, Matrix4x4 value) => properties[name] = value;
        public Matrix4x4 GetMatrix(string name) => properties.TryGetValue(name, out var v) ? (Matrix4x4)v : Matrix4x4.identity;
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>Bit mask of named layers; a name the project has not used before gets the next free layer.</summary>
        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (var n in names)
            {
                // Unity's GetMask leaves a name that is not a defined layer out of the mask; here
                // the name is appended, and its new index is used on every later call.
                if (!layers.Contains(n)) layers.Add(n);
                mask |= 1 << layers.IndexOf(n);
            }
            return mask;
        }
    }

    public static class GL
    {
        /// <summary>
        /// Returns the matrix unchanged and ignores renderIntoTexture; Unity adapts it to the
        /// graphics API in use, such as its depth range and a flipped y when rendering into a
        /// texture.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
        public RenderTexture targetTexture;
        public Shader replacementShader;
        public string replacementTag;
        public int renderCount;

        public float aspect => targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height;

        public void SetReplacementShader(Shader shader, string tag)
        {
            replacementShader = shader;
            replacementTag = tag;
        }

        /// <summary>
        /// Only counts calls; Unity's Render draws the view at once.
        /// </summary>
        public void Render() => renderCount++;

        /// <summary>World to view space: the inverse of the camera's placement, with z flipped.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var inv = Quaternion.Inverse(transform.rotation);
                Vector3 x = inv * new Vector3(1, 0, 0), y = inv * new Vector3(0, 1, 0), z = inv * new Vector3(0, 0, 1);
                var t = inv * -transform.position;
                return new Matrix4x4 { m = new[] { x.x, y.x, z.x, t.x, x.y, y.y, z.y, t.y, -x.z, -y.z, -z.z, -t.z, 0, 0, 0, 1f } };
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                float n = nearClipPlane, f = farClipPlane;
                if (orthographic)
                    return new Matrix4x4 { m = new[] { 1 / (aspect * orthographicSize), 0, 0, 0, 0, 1 / orthographicSize, 0, 0,
                        0, 0, -2 / (f - n), -(f + n) / (f - n), 0, 0, 0, 1f } };
                float c = 1 / (float)System.Math.Tan(fieldOfView * System.Math.PI / 360);
                return new Matrix4x4 { m = new[] { c / aspect, 0, 0, 0, 0, c, 0, 0, 0, 0, -(f + n) / (f - n), -2 * f * n / (f - n), 0, 0, -1, 0f } };
            }
        }
    }

    public class Projector : Behaviour
    {
        public float nearClipPlane, farClipPlane, fieldOfView, aspectRatio, orthographicSize;
        public bool orthographic;
        public Material material;
        public int ignoreLayers;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] positions = new Vector3[0];
        public float widthMultiplier = 1f;
        public Color startColor = Color.white, endColor = Color.white;

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];

        public void SetPositions(Vector3[] values)
        {
            for (int i = 0; i < values.Length && i < positions.Length; i++) positions[i] = values[i];
        }
    }

    public class AudioClip : Object
    {
        /// <summary>A blank clip lasts one second.</summary>
        public float length => 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        bool playing;
        double playedAt;

        public bool isPlaying => playing && clip != null && (loop || PlayerLoop.time - playedAt < clip.length);

        public void Play()
        {
            playing = true;
            playedAt = PlayerLoop.time;
        }

        public void Stop() => playing = false;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
    }
}
