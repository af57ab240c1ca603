// Stand-in for Unity assets and data-holding components: materials, meshes, textures, sprites, fonts, renderers, audio, particles, animator, camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { name = "Material"; }
        public Material(Material source) { name = source.name; colors = new Dictionary<string, Color>(source.colors); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
        internal override Object CloneAsset() => new Material(this);
    }
    public class Mesh : Object { public Mesh() { name = "Mesh"; } }
    public class Font : Object { public Font() { name = "Font"; } }
    public class AudioClip : Object { public float length; public AudioClip() { name = "AudioClip"; } }

    public class Texture : Object { public virtual int width { get; protected set; } public virtual int height { get; protected set; } }
    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; name = ""; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                {
                    int px = x + i, py = y + j;
                    if (px < 0 || py < 0 || px >= width || py >= height) throw new ArgumentException("Texture rectangle is out of bounds");
                    r[j * blockWidth + i] = pixels[py * width + px];
                }
            return r;
        }
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
            pixels = (Color[])colors.Clone();
        }
        /// <summary>
        /// Out-of-range coordinates index the flat array directly in this stub, so they throw or
        /// read from a neighbouring row, unlike Unity, which clamps or repeats them by the
        /// texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixel(int x, int y, Color c) => pixels[y * width + x] = c;
        /// <summary>
        /// Empty in this stub: Unity uploads pixel changes to the GPU here, but in this stub
        /// GetPixel and GetPixels already see every change without it.
        /// </summary>
        public void Apply() { }
        internal override Object CloneAsset() { var t = (Texture2D)MemberwiseClone(); t.pixels = (Color[])pixels.Clone(); return t; }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Sprite() { name = "Sprite"; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        Material shared;
        [NonSerialized] bool instanced;
        public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }
        // As in Unity: the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!instanced) { shared = shared == null ? new Material() : new Material(shared) { name = shared.name + " (Instance)" }; instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself in this stub, unlike Unity, where reading mesh gives this
        /// filter its own copy of sharedMesh.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }
    public class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public Color color = Color.white;
        public int fontSize;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop or Pause and never turns false when the clip ends,
        /// unlike Unity; it is also set with no clip.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = clip != null;
        /// <summary>
        /// Empty in this stub: nothing plays and isPlaying is unchanged.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class ParticleSystem : Component
    {
        float duration = 5f, lifetime = 5f, lifetimeMultiplier = 1f;
        Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only flips the flag: no particles are simulated, and isPlaying never turns false after
        /// duration, as it does in Unity.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public MinMaxCurve startLifetime { get => ps.lifetime; set { ps.lifetime = value.constant; } }
            public float startLifetimeMultiplier { get => ps.lifetimeMultiplier; set => ps.lifetimeMultiplier = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value.color; }
        }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
        public AnimationClip() { name = "AnimationClip"; }
    }
    public class AnimationEvent
    {
        public float time;
        public string functionName, stringParameter;
        public int intParameter;
        public float floatParameter;
    }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        public AnimatorUpdateMode updateMode;
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] AnimationClip playing;
        [NonSerialized] float clipTime;
        [NonSerialized] int nextEvent;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void Play(string stateName)
        {
            var c = clips.FirstOrDefault(x => x != null && x.name == stateName);
            // An unknown state name is ignored silently here, whereas Unity logs a warning.
            if (c == null) return;
            playing = c; clipTime = 0; nextEvent = 0;
        }
        internal void Advance()
        {
            if (playing == null) return;
            var c = playing;
            clipTime += updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            var evs = (c.events ?? new AnimationEvent[0]).OrderBy(e => e.time).ToArray();
            while (playing == c && nextEvent < evs.Length && evs[nextEvent].time <= clipTime + 1e-5f && !destroyed && gameObject.activeInHierarchy)
            {
                var e = evs[nextEvent++];
                Fire(e);
                if (playing != c || nextEvent == 0) return;
            }
            if (playing == c && clipTime >= c.length && nextEvent >= evs.Length) playing = null;
        }
        void Fire(AnimationEvent e)
        {
            foreach (var comp in gameObject.components.ToArray())
            {
                if (!(comp is MonoBehaviour b) || b.destroyed) continue;
                var m = Player.Methods(b.GetType(), e.functionName).FirstOrDefault(x => x.GetParameters().Length <= 1);
                // A component without a matching method is skipped silently, unlike Unity, which
                // logs that the event has no receiver.
                if (m == null) continue;
                var ps = m.GetParameters();
                if (ps.Length == 0) { Player.Call(b, m); continue; }
                var t = ps[0].ParameterType;
                object arg = t == typeof(string) ? e.stringParameter : t == typeof(int) ? e.intParameter : t == typeof(float) ? e.floatParameter
                    : t == typeof(AnimationEvent) ? e : t.IsEnum ? Enum.ToObject(t, e.intParameter) : null;
                Player.Call(b, m, arg);
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f, fieldOfView = 60f;
        public bool orthographic;
        public static Camera main => Player.comps.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.enabled && !c.gameObject.prefab && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
        public Ray ScreenPointToRay(Vector3 p)
        {
            float aspect = (float)Screen.width / Screen.height, sx = 2f * p.x / Screen.width - 1f, sy = 2f * p.y / Screen.height - 1f;
            var t = transform;
            if (orthographic)
                return new Ray(t.position + t.right * (sx * orthographicSize * aspect) + t.up * (sy * orthographicSize), t.forward);
            float k = (float)Math.Tan(fieldOfView * Math.PI / 360);
            // The ray starts at the camera position in this stub, unlike Unity, where it starts on
            // the near clip plane.
            return new Ray(t.position, t.rotation * new Vector3(sx * k * aspect, sy * k, 1f));
        }
    }
}
