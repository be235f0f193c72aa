// Stand-in for Unity's rendering, animation, audio and particle components: plain state holders.
// Nothing is drawn or played; a trigger set is recorded, Play sets isPlaying, and so on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TransparencySortMode
    {
        Default,
        Perspective,
        Orthographic
    }

    public partial class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject pGo = GameObject.FindWithTag("MainCamera");
                // With nothing tagged MainCamera this falls back to any active camera, where
                // Unity's Camera.main gives null.
                return pGo != null ? pGo.GetComponent<Camera>() : FindObjectOfType<Camera>();
            }
        }

        /// <summary>
        /// Unity's new cameras are perspective; here orthographic starts true, and the projection
        /// methods below read neither this flag nor fieldOfView.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = Color.black;
        public int cullingMask = -1;
        public float depth;
        public TransparencySortMode transparencySortMode;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>Orthographic projection: the camera's view is orthographicSize high around its position.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 vLocal = transform.InverseTransformPoint(position);
            float fUnits = Screen.height / (2f * orthographicSize);
            return new Vector3(Screen.width / 2f + vLocal.x * fUnits, Screen.height / 2f + vLocal.y * fUnits, vLocal.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float fUnits = Screen.height / (2f * orthographicSize);
            return transform.TransformPoint(new Vector3((position.x - Screen.width / 2f) / fUnits, (position.y - Screen.height / 2f) / fUnits, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = WorldToScreenPoint(position);
            return new Vector3(v.x / Screen.width, v.y / Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
        }
    }

    public partial class Texture : Object
    {
        public int width;
        public int height;
    }

    public partial class Texture2D : Texture
    {
        public byte[] m_vData;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Keeps the bytes and takes the width and height from a PNG's header or a JPEG's frame
        /// marker; false, and the size left, for other data. Pixels are not decoded.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            m_vData = data;
            if (data == null || data.Length < 24)
            {
                return false;
            }
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = ReadBigEndian(data, 16, 4);
                height = ReadBigEndian(data, 20, 4);
                return true;
            }
            // JPEG: markers after the start of image; a start of frame (C0..CF but not C4, C8, CC) holds the size.
            for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length && data[i] == 0xFF; i += 2 + ReadBigEndian(data, i + 2, 2))
            {
                byte bMarker = data[i + 1];
                if (bMarker >= 0xC0 && bMarker <= 0xCF && bMarker != 0xC4 && bMarker != 0xC8 && bMarker != 0xCC)
                {
                    height = ReadBigEndian(data, i + 5, 2);
                    width = ReadBigEndian(data, i + 7, 2);
                    return true;
                }
            }
            return false;
        }

        private static int ReadBigEndian(byte[] data, int index, int count)
        {
            int iValue = 0;
            for (int i = 0; i < count; i++)
            {
                iValue = (iValue << 8) | data[index + i];
            }
            return iValue;
        }

        public void Apply()
        {
        }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture;
    }

    public partial class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Always makes a new shader with the given name, where Unity gives null for a shader
            // it can't find.
            return new Shader { name = name };
        }
    }

    public partial class Material : Object
    {
        private readonly Dictionary<string, object> m_dValues = new Dictionary<string, object>();

        public Shader shader;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
        public Color color = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            // Only the shader, main texture and color are copied; values set through SetFloat,
            // SetColor or SetTexture and the texture offset and scale are not, while Unity copies
            // all properties.
            shader = source.shader;
            mainTexture = source.mainTexture;
            color = source.color;
        }

        public void SetColor(string name, Color value) { m_dValues[name] = value; if (name == "_Color") color = value; }
        public Color GetColor(string name) { object o; return m_dValues.TryGetValue(name, out o) ? (Color)o : (name == "_Color" ? color : default(Color)); }
        public void SetFloat(string name, float value) { m_dValues[name] = value; }
        public float GetFloat(string name) { object o; return m_dValues.TryGetValue(name, out o) ? (float)o : 0f; }
        public void SetTexture(string name, Texture value) { m_dValues[name] = value; if (name == "_MainTex") mainTexture = value; }
        public Texture GetTexture(string name) { object o; return m_dValues.TryGetValue(name, out o) ? (Texture)o : null; }
        public void SetTextureOffset(string name, Vector2 value) { if (name == "_MainTex") mainTextureOffset = value; }
        /// <summary>
        /// True only for names set through this class's setters; Unity answers from the shader's
        /// properties.
        /// </summary>
        public bool HasProperty(string name) { return m_dValues.ContainsKey(name); }
    }

    public partial class Renderer : Component
    {
        private Material[] m_vMaterials;
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        /// <summary>Set by the host when the renderer is seen by a camera (the game reads it).</summary>
        public bool isVisible;

        public Material[] materials
        {
            get
            {
                if (m_vMaterials == null)
                {
                    m_vMaterials = new[] { new Material((Shader)null) };
                }
                return m_vMaterials;
            }
            set { m_vMaterials = value; }
        }

        public Material[] sharedMaterials
        {
            get { return materials; }
            set { materials = value; }
        }

        public Material material
        {
            // Unity's material getter makes a copy of the shared material for this renderer; here
            // material and sharedMaterial are the same object.
            get { return materials[0]; }
            set { materials[0] = value; }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        public Bounds bounds
        {
            // A box of the transform's scale at its position, where Unity uses the bounds of what
            // is rendered.
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
    }

    public partial class LineRenderer : Renderer
    {
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public partial class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public partial class Font : Object
    {
    }

    public partial class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public partial struct AnimatorStateInfo
    {
        public int shortNameHash;
        public int fullPathHash;
        public float normalizedTime;
        public float length;

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == shortNameHash;
        }
    }

    /// <summary>Records the parameters and triggers that the game sets; the state is whatever the host put in.</summary>
    public partial class Animator : Behaviour
    {
        public readonly Dictionary<int, object> m_dParameters = new Dictionary<int, object>();
        public readonly List<int> m_lTriggers = new List<int>();
        public float speed = 1f;
        public bool applyRootMotion;
        public AnimatorStateInfo m_pCurrentState;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int iHash = 5381;
                foreach (char c in name ?? "")
                {
                    iHash = iHash * 33 + c;
                }
                return iHash;
            }
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_lTriggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_lTriggers.RemoveAll(t => t == id); }
        public bool IsTriggerSet(string name) { return m_lTriggers.Contains(StringToHash(name)); }

        public void SetBool(string name, bool value) { m_dParameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_dParameters[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { object o; return m_dParameters.TryGetValue(id, out o) && (bool)o; }
        public void SetFloat(string name, float value) { m_dParameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_dParameters[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { object o; return m_dParameters.TryGetValue(id, out o) ? (float)o : 0f; }
        public void SetInteger(string name, int value) { m_dParameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_dParameters[id] = value; }
        public int GetInteger(string name) { object o; return m_dParameters.TryGetValue(StringToHash(name), out o) ? (int)o : 0; }

        public void Play(string stateName) { m_pCurrentState.shortNameHash = StringToHash(stateName); }
        public void Play(string stateName, int layer) { Play(stateName); }
        /// <summary>
        /// The layer and normalizedTime are ignored, and normalizedTime in the state info is left
        /// as it was.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return m_pCurrentState;
        }
    }

    public partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8
    }

    public partial class AnimationClip : Object
    {
        public float length;
    }

    public partial class Animation : Behaviour, System.Collections.IEnumerable
    {
        public string m_sPlaying;
        public WrapMode wrapMode;
        public AnimationClip clip;

        public bool isPlaying
        {
            get { return m_sPlaying != null; }
        }

        /// <summary>
        /// Always returns true, even with no clip or an unknown name, where Unity returns false
        /// when it can't play.
        /// </summary>
        public bool Play() { m_sPlaying = clip != null ? clip.name : ""; return true; }
        public bool Play(string animation) { m_sPlaying = animation; return true; }
        public bool Play(string animation, PlayMode mode) { m_sPlaying = animation; return true; }
        public void CrossFade(string animation) { m_sPlaying = animation; }
        public bool IsPlaying(string name) { return m_sPlaying == name; }
        public void Stop() { m_sPlaying = null; }

        public System.Collections.IEnumerator GetEnumerator()
        {
            // Yields nothing here; Unity's Animation enumerates its animation states.
            return new object[0].GetEnumerator();
        }
    }

    public partial class AudioClip : Object
    {
        public float length;
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    /// <summary>Plays nothing: Play sets isPlaying, PlayOneShot records the clip.</summary>
    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float time;
        public AudioClip m_pLastOneShot;
        private bool m_bPlaying;

        public bool isPlaying
        {
            get { return m_bPlaying; }
        }

        /// <summary>
        /// isPlaying stays true until Stop or Pause, since nothing plays to the clip's end as Unity
        /// does.
        /// </summary>
        public void Play() { m_bPlaying = clip != null; time = 0f; }
        public void Stop() { m_bPlaying = false; }
        public void Pause() { m_bPlaying = false; }
        public void PlayOneShot(AudioClip clip) { m_pLastOneShot = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { m_pLastOneShot = clip; }
    }

    /// <summary>Simulates nothing: Play starts it, Emit counts particles, IsAlive answers while playing or holding particles.</summary>
    public partial class ParticleSystem : Component
    {
        public int particleCount;
        private bool m_bPlaying;

        public bool isPlaying
        {
            get { return m_bPlaying; }
        }

        public bool isStopped
        {
            get { return !m_bPlaying; }
        }

        public void Play() { m_bPlaying = true; }
        public void Play(bool withChildren) { m_bPlaying = true; }
        /// <summary>
        /// Clears particleCount at once; Unity's default Stop only stops emitting and lets live
        /// particles finish.
        /// </summary>
        public void Stop() { m_bPlaying = false; particleCount = 0; }
        public void Stop(bool withChildren) { Stop(); }
        public void Pause() { m_bPlaying = false; }
        public void Clear() { particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
        public bool IsAlive() { return m_bPlaying || particleCount > 0; }
        public bool IsAlive(bool withChildren) { return IsAlive(); }
    }
}
