// Stand-in for the Unity engine's rendering types: Renderer, MeshRenderer, SkinnedMeshRenderer, Material, Shader,
// Texture, Texture2D, TextMesh, Font, CharacterInfo, Gizmos and GUI. Nothing is drawn; the state callers set and
// read (materials, colours, texts, glyph advances) is kept.
using System.Collections.Generic;

namespace UnityEngine
{
	// Holds materials and a visibility switch. Reading material clones the shared one once, as the engine does.
	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool ownsFirst;			// shared[0] is this renderer's own instance
		Vector3 meshSize = Vector3.one, boundsOffset;

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { SetFirst(value); ownsFirst = false; }
		}

		public Material material
		{
			get
			{
				if (!ownsFirst && shared.Length > 0 && shared[0] != null)
				{
					shared[0] = Instance(shared[0]);
					ownsFirst = true;
				}
				return sharedMaterial;
			}
			set { SetFirst(value); ownsFirst = false; }
		}

		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value == null ? new Material[0] : (Material[])value.Clone(); ownsFirst = false; } }

		public Material[] materials
		{
			get
			{
				for (int i = ownsFirst ? 1 : 0; i < shared.Length; i++)
					if (shared[i] != null) shared[i] = Instance(shared[i]);
				ownsFirst = shared.Length > 0;
				return (Material[])shared.Clone();
			}
			set { sharedMaterials = value; }
		}

		// A unit box at the object's position, scaled by its world scale (or the size the host set).
		public Bounds bounds
		{
			get { return new Bounds(transform.position + boundsOffset, Vector3.Scale(meshSize, transform.lossyScale)); }
			set
			{
				Vector3 s = transform.lossyScale;
				meshSize = new Vector3(s.x != 0 ? value.size.x / s.x : 0, s.y != 0 ? value.size.y / s.y : 0, s.z != 0 ? value.size.z / s.z : 0);
				boundsOffset = value.center - transform.position;
			}
		}

		void SetFirst(Material m)
		{
			if (shared.Length == 0) shared = new Material[1];
			shared[0] = m;
		}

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
			shared = (Material[])shared.Clone();
			ownsFirst = false;
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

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

	// Shader properties by name: floats, colours, textures with offset/scale. "_Color" and "_MainTex" always exist.
	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;

		public Material() { colors["_Color"] = Color.white; }
		public Material(Shader shader) : this() { this.shader = shader; }
		public Material(Material source) : this() { CopyPropertiesFromMaterial(source); name = source.name; shader = source.shader; renderQueue = source.renderQueue; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public bool HasProperty(string name)
		{
			return name == "_Color" || name == "_MainTex" || floats.ContainsKey(name) || colors.ContainsKey(name)
				|| vectors.ContainsKey(name) || textures.ContainsKey(name) || offsets.ContainsKey(name) || scales.ContainsKey(name);
		}

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
		public void SetInt(string name, int value) { floats[name] = value; }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : new Color(0, 0, 0, 0); }
		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
		public Vector4 GetVector(string name) { return vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
		public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one; }

		public void CopyPropertiesFromMaterial(Material m)
		{
			foreach (var p in m.floats) floats[p.Key] = p.Value;
			foreach (var p in m.colors) colors[p.Key] = p.Value;
			foreach (var p in m.vectors) vectors[p.Key] = p.Value;
			foreach (var p in m.textures) textures[p.Key] = p.Value;
			foreach (var p in m.offsets) offsets[p.Key] = p.Value;
			foreach (var p in m.scales) scales[p.Key] = p.Value;
		}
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

		// Reads the size from PNG or JPEG bytes; the pixels are not kept.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				return true;
			}
			for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length; i += 2 + (data[i + 2] << 8 | data[i + 3]))
			{
				if (data[i] != 0xFF) break;
				if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC2)
				{
					height = data[i + 5] << 8 | data[i + 6];
					width = data[i + 7] << 8 | data[i + 8];
					return true;
				}
			}
			return false;
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	// 3D text; keeps what it shows. Its object needs a MeshRenderer, as in the engine.
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; } = Font.Default;
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public Color color { get; set; } = Color.white;
		public float tabSize { get; set; } = 4f;
		public bool richText { get; set; } = true;
		public float offsetZ { get; set; }
	}

	// Glyph metrics of one character.
	public struct CharacterInfo
	{
		public int index;
		public int size;
		public FontStyle style;
		public float width;
		public int advance { get; set; }
		public int glyphWidth { get; set; }
		public int glyphHeight { get; set; }
		public int bearing { get; set; }
		public int minX { get; set; }
		public int maxX { get { return minX + glyphWidth; } set { glyphWidth = value - minX; } }
		public int minY { get; set; }
		public int maxY { get { return minY + glyphHeight; } set { glyphHeight = value - minY; } }
	}

	// A font whose every character has the same advance: 10 at the default size, else 0.6 of the size asked.
	public class Font : Object
	{
		internal static readonly Font Default = new Font("Arial");

		public Material material { get; set; }
		public int fontSize { get; set; }
		public int lineHeight { get; set; } = 16;
		public bool dynamic { get { return true; } }

		public Font() { }
		public Font(string name) { this.name = name; }

		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }

		public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 0, FontStyle.Normal); }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			int s = size > 0 ? size : fontSize;
			int adv = s > 0 ? Mathf.Max(1, Mathf.RoundToInt(s * 0.6f)) : 10;
			info = new CharacterInfo { index = ch, size = size, style = style, width = adv, advance = adv, glyphWidth = adv, glyphHeight = s > 0 ? s : 16 };
			return true;
		}
	}

	// Editor drawing aids: the colour is kept, nothing is drawn.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	// Immediate-mode GUI look; kept, not drawn.
	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap, richText = true;
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText; normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background }; }
	}

	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	// Immediate-mode GUI: nothing is drawn and no button is ever pressed.
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static bool enabled { get; set; } = true;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
	}
}
