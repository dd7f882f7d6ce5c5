// Stands in for the Unity engine: renderers, assets, animation, sound, particles, cameras and debug drawing. Nothing is
// drawn or played; each keeps the values set on it, and a loaded asset is a blank object.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader with the asked name, whereas Unity returns null when no shader
		/// of that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; foreach (var p in source.props) props[p.Key] = p.Value; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; }
		public void SetColor(string name, Color value) { props[name] = value; if (name == "_Color") color = value; }
		public Color GetColor(string name) { return props.TryGetValue(name, out object v) ? (Color)v : name == "_Color" ? color : Color.white; }
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) { return props.TryGetValue(name, out object v) ? (float)v : 0f; }
		public void SetInt(string name, int value) { props[name] = value; }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public bool HasProperty(string name) { return props.ContainsKey(name); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 1;
		public virtual int height { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Only checks for a non-empty array: it decodes nothing and leaves width and height as
		/// they were, whereas Unity's LoadImage reads PNG or JPG data, resizes the texture and
		/// returns false on data it cannot read.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; set; } = new Texture2D();
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0f)); } }
		public Vector2 pivot { get; set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Bounds bounds { get; set; }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
		/// <summary>
		/// Leaves uv as it was, unlike Unity's Clear, which empties all vertex data.
		/// </summary>
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
	}

	public class Font : Object { }

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class Renderer : Component
	{
		Material[] mats;
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// Gives the shared array's first material itself, unlike Unity, where reading material
		/// makes a copy for this renderer alone.
		/// </summary>
		public Material material { get { return materials[0]; } set { materials = new[] { value }; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return mats ?? (mats = new[] { new Material() }); } set { mats = value; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		/// <summary>
		/// A zero-size box at the transform's position, unlike Unity, whose bounds enclose the
		/// rendered geometry in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }

	public class MeshFilter : Component
	{
		Mesh m;
		public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public Font font { get; set; }
	}

	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

	public struct AnimatorStateInfo
	{
		internal int hash;
		internal float time;
		public float normalizedTime { get { return time; } }
		/// <summary>
		/// Every state lasts one second here, so normalizedTime is elapsed seconds times speed:
		/// played at time 2 with speed 2, at time 3.5 it reads 3.
		/// </summary>
		public float length { get { return 1f; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
		public int shortNameHash { get { return hash; } }
		public int fullPathHash { get { return hash; } }
	}

	public class RuntimeAnimatorController : Object { }

	// Animator: keeps its parameters and the state asked to play; there are no animation clips here.
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		int state;
		float stateStart;
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public bool applyRootMotion { get; set; }

		/// <summary>
		/// Uses the runtime's string hash, so values differ from Unity's StringToHash.
		/// </summary>
		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }
		public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
		public void SetTrigger(int id) { parameters[id] = true; }
		public void ResetTrigger(string name) { parameters.Remove(StringToHash(name)); }
		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(StringToHash(name), out object v) && (bool)v; }
		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(StringToHash(name), out object v) ? (int)v : 0; }
		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(StringToHash(name), out object v) ? (float)v : 0f; }
		public void Play(string stateName) { Play(StringToHash(stateName)); }
		/// <summary>
		/// Layer and normalizedTime are ignored; the state always starts at the current time.
		/// </summary>
		public void Play(string stateName, int layer) { Play(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
		public void Play(int stateNameHash) { state = stateNameHash; stateStart = Time.time; }
		public void CrossFade(string stateName, float duration) { Play(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { hash = state, time = (Time.time - stateStart) * speed }; }
		public void Rebind() { }
		public void Update(float deltaTime) { }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		public string name { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float length { get { return 1f; } }
		public WrapMode wrapMode { get; set; }
	}

	// Legacy Animation: plays a named clip for one second of game time.
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;
		float playingUntil;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return playing != null && (wrapMode == WrapMode.Loop || Time.time < playingUntil); } }
		public AnimationState this[string name]
		{
			get { if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name }; return s; }
		}
		public bool Play() { return Play(clip != null ? clip.name : "default"); }
		/// <summary>
		/// Returns true for any name, where Unity returns false for a clip the component lacks.
		/// </summary>
		public bool Play(string animation) { playing = animation; playingUntil = Time.time + this[animation].length; return true; }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		public bool IsPlaying(string name) { return isPlaying && playing == name; }
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
		public void Sample() { }
		public IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public class AnimationClip : Object { public float length { get; set; } = 1f; }

	public class AudioSource : Behaviour
	{
		float playingUntil = -1f;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get { return playingUntil >= 0f && (loop || Time.time < playingUntil); } }
		public void Play() { playingUntil = Time.time + (clip != null ? clip.length : 0f); }
		/// <summary>
		/// The delay is ignored, so playback starts at once.
		/// </summary>
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { playingUntil = -1f; }
		/// <summary>
		/// Pause stops outright and UnPause plays from the start again, unlike Unity, which resumes
		/// where it paused.
		/// </summary>
		public void Pause() { playingUntil = -1f; }
		public void UnPause() { Play(); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, ConeVolume = 7, Circle = 10, SingleSidedEdge = 12, MeshRenderer = 13, SkinnedMeshRenderer = 14, BoxShell = 15, BoxEdge = 16, Donut = 17, Rectangle = 18, Sprite = 19, SpriteRenderer = 20 }
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public struct ParticleSystemMinMaxGradient
	{
		public Color color;
		public ParticleSystemMinMaxGradient(Color color) { this.color = color; }
		public static implicit operator ParticleSystemMinMaxGradient(Color color) { return new ParticleSystemMinMaxGradient(color); }
	}

	public struct ParticleSystemMinMaxCurve
	{
		public float constant;
		public ParticleSystemMinMaxCurve(float constant) { this.constant = constant; }
		public static implicit operator ParticleSystemMinMaxCurve(float constant) { return new ParticleSystemMinMaxCurve(constant); }
	}

	// ParticleSystem: its modules keep their values; "playing" lasts for its duration unless it loops.
	public class ParticleSystem : Component
	{
		internal float duration = 1f, simulationSpeed = 1f, playingSince = -1f;
		internal bool loop = true, paused;
		internal ParticleSystemMinMaxGradient startColor = Color.white;
		internal ParticleSystemMinMaxCurve startSize = 1f, startLifetime = 5f, startSpeed = 5f;
		internal ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
		internal Mesh shapeMesh;
		internal MeshRenderer shapeMeshRenderer;
		internal bool emissionEnabled = true;

		public struct MainModule
		{
			internal ParticleSystem ps;
			public float duration { get { return ps.duration; } set { ps.duration = value; } }
			public bool loop { get { return ps.loop; } set { ps.loop = value; } }
			public float simulationSpeed { get { return ps.simulationSpeed; } set { ps.simulationSpeed = value; } }
			public ParticleSystemMinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
			public ParticleSystemMinMaxCurve startSize { get { return ps.startSize; } set { ps.startSize = value; } }
			public ParticleSystemMinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
			public ParticleSystemMinMaxCurve startSpeed { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
			/// <summary>
			/// Kept in this struct copy alone, so the next read of main gives false again, unlike
			/// Unity, whose modules write through to the system.
			/// </summary>
			public bool useUnscaledTime { get; set; }
		}

		public struct ShapeModule
		{
			internal ParticleSystem ps;
			public ParticleSystemShapeType shapeType { get { return ps.shapeType; } set { ps.shapeType = value; } }
			public Mesh mesh { get { return ps.shapeMesh; } set { ps.shapeMesh = value; } }
			public MeshRenderer meshRenderer { get { return ps.shapeMeshRenderer; } set { ps.shapeMeshRenderer = value; } }
			/// <summary>
			/// Like useUnscaledTime above, kept only in this copy of the module.
			/// </summary>
			public bool enabled { get; set; }
		}

		public struct EmissionModule
		{
			internal ParticleSystem ps;
			public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
		}

		public MainModule main { get { return new MainModule { ps = this }; } }
		public ShapeModule shape { get { return new ShapeModule { ps = this }; } }
		public EmissionModule emission { get { return new EmissionModule { ps = this }; } }
		public bool isPlaying { get { return playingSince >= 0f && (loop || Time.time - playingSince < duration); } }
		public bool isStopped { get { return !isPlaying; } }
		public bool isPaused { get { return paused; } }
		public int particleCount { get { return isPlaying ? 1 : 0; } }
		public float time { get { return isPlaying ? Time.time - playingSince : 0f; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { playingSince = Time.time; paused = false; if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Play(false); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playingSince = -1f; paused = false; if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Stop(false); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(withChildren); }
		public void Pause() { paused = true; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren, bool restart) { paused = true; }
		public void Emit(int count) { }
	}

	public class ParticleSystemRenderer : Renderer { }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	// Camera: an orthographic camera whose screen is Screen.width x Screen.height pixels.
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; } = true;
		public float fieldOfView { get; set; } = 60f;
		/// <summary>
		/// The orthographic flag is never read: these conversions always use orthographic math,
		/// whereas Unity projects in perspective when orthographic is false.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>()) if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			float unit = Screen.height / (2f * orthographicSize);
			return new Vector3(Screen.width / 2f + d.x * unit, Screen.height / 2f + d.y * unit, d.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = Screen.height / (2f * orthographicSize);
			return transform.position + new Vector3((p.x - Screen.width / 2f) / unit, (p.y - Screen.height / 2f) / unit, p.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
	}

	// Debug drawing in the editor's scene view: there is no scene view here.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	// Immediate-mode GUI: nothing is shown and no button is ever clicked.
	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static string TextField(Rect position, string text) { return text; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		/// <summary>
		/// Gives 0 for every name, whereas Unity returns -1 for a layer name that is not defined.
		/// </summary>
		public static int NameToLayer(string layerName) { return 0; }
		public static int GetMask(params string[] layerNames) { return 0; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}
}
