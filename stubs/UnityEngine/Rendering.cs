// Stand-in for the Unity engine's rendering types: Renderer, MeshRenderer, SkinnedMeshRenderer, Material, Shader,
// Texture, Texture2D, TextMesh, Font, CharacterInfo, Gizmos and GUI. Nothing is drawn; the state callers set and
// read (materials, colours, texts, glyph advances, the GUI labels of the last frame) is kept.
using System.Collections.Generic;

namespace UnityEngine
{
	// Holds a material and a visibility switch. Reading material clones the shared one once, as the engine does.
	public class Renderer : Component
	{
		Material shared;
		bool owned;			// shared is this renderer's own instance

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; owned = false; }
		}

		public Material material
		{
			get
			{
				if (!owned && shared != null)
				{
					shared = Instance(shared);
					owned = true;
				}
				return shared;
			}
			set { sharedMaterial = value; }
		}

		// A unit box at the object's position, scaled by its world scale.
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		static Material Instance(Material m)
		{
			Material copy = new Material(m);
			if (!copy.name.EndsWith(" (Instance)")) copy.name += " (Instance)";
			return copy;
		}

		// A clone gets its own instance on first read instead of sharing the original's.
		internal override void OnCloned()
		{
			base.OnCloned();
			owned = false;
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	// Named shader; Find gives the same object for the same name.
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			if (name == null) return null;
			if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	// Shader properties by name: floats, colours and the main texture. "_Color" and "_MainTex" always exist.
	// The shader itself is not kept: nothing reads it.
	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material() { colors["_Color"] = Color.white; }
		public Material(Shader shader) : this() { }
		public Material(Material source)
		{
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
			mainTexture = source.mainTexture;
			name = source.name;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get; set; }

		public bool HasProperty(string name)
		{
			return name == "_Color" || name == "_MainTex" || floats.ContainsKey(name) || colors.ContainsKey(name);
		}

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : new Color(0, 0, 0, 0); }
	}

	// An image asset; only its size is kept.
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	// 3D text; keeps what it shows. Its object needs a MeshRenderer, as in the engine.
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; } = Font.Default;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
	}

	// Glyph metrics of one character: only the advance.
	public struct CharacterInfo
	{
		public int advance { get; set; }
	}

	// A font whose every character has the same advance: 10 at the default size, else 0.6 of the size asked.
	public class Font : Object
	{
		internal static readonly Font Default = new Font("Arial");

		public Font(string name) { this.name = name; }

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
		{
			info = new CharacterInfo { advance = size > 0 ? Mathf.Max(1, Mathf.RoundToInt(size * 0.6f)) : 10 };
			return true;
		}
	}

	// Editor drawing aids: the colour is kept, nothing is drawn.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	// Immediate-mode GUI look; kept, not drawn.
	public class GUIStyle
	{
		public Font font;
		public bool wordWrap;
		public GUIStyleState normal = new GUIStyleState();
	}

	// Immediate-mode GUI: nothing is drawn; the labels of a frame's OnGUI calls are kept until the next frame's.
	public static class GUI
	{
		internal static readonly List<string> labels = new List<string>();

		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
	}
}
