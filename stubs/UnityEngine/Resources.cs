// Stand-in for the Unity engine's Resources and TextAsset. Assets are the files of the "Resources" folder beside the
// running program (AppContext.BaseDirectory), found by file name without extension (or by the path below Resources):
// text files give a TextAsset, .png/.jpg a Texture2D (size from the file header), .mat a Material, .wav/.ogg an
// AudioClip (length from the WAV header), .ttf/.otf/.fontsettings a Font, each named after the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this(string.Empty) { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? string.Empty); }
		internal TextAsset(byte[] bytes) { data = bytes; }

		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		public byte[] bytes { get { return (byte[])data.Clone(); } }
		public long dataSize { get { return data.Length; } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static Dictionary<string, List<string>> index;
		static string indexedFolder;
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// Files by name without extension and by path below Resources without extension ("sub/name").
		static Dictionary<string, List<string>> Index
		{
			get
			{
				if (index != null && indexedFolder == Folder) return index;
				index = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
				indexedFolder = Folder;
				if (!Directory.Exists(Folder)) return index;
				List<string> files = new List<string>(Directory.GetFiles(Folder, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				foreach (string file in files)
				{
					string rel = Path.GetRelativePath(Folder, file).Replace('\\', '/');
					string relNoExt = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
					Add(relNoExt, file);
					Add(Path.GetFileNameWithoutExtension(file), file);
				}
				return index;
			}
		}

		static void Add(string key, string file)
		{
			if (!index.TryGetValue(key, out List<string> list)) index[key] = list = new List<string>();
			if (!list.Contains(file)) list.Add(file);
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// The first file of that name whose asset is of the asked type; null when there is none.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path) || !Index.TryGetValue(path.Trim('/'), out List<string> files)) return null;
			foreach (string file in files)
			{
				Object asset = LoadFile(file);
				if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }

		// Every asset of the type in the folder below Resources (and its subfolders).
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Folder, (path ?? string.Empty).Trim('/'));
			List<Object> found = new List<Object>();
			if (!Directory.Exists(dir)) return found.ToArray();
			string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				Object asset = LoadFile(file);
				if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) found.Add(asset);
			}
			return found.ToArray();
		}

		// Drops the cached assets that were destroyed; those still in use stay the same objects.
		public static AsyncOperation UnloadUnusedAssets()
		{
			foreach (string key in new List<string>(cache.Keys)) if (!cache[key]) cache.Remove(key);
			return new AsyncOperation { isDone = true };
		}

		public static void UnloadAsset(Object assetToUnload) { }

		static Object LoadFile(string file)
		{
			if (cache.TryGetValue(file, out Object cached) && cached) return cached;
			string name = Path.GetFileNameWithoutExtension(file);
			Object asset;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".txt": case ".xml": case ".json": case ".csv": case ".bytes": case ".html": case ".htm": case ".yaml":
					asset = new TextAsset(File.ReadAllBytes(file));
					break;
				case ".png": case ".jpg": case ".jpeg":
					ImageSize(File.ReadAllBytes(file), out int w, out int h);
					asset = new Texture2D(w, h);
					break;
				case ".mat":
					asset = new Material((Shader)null);
					break;
				case ".wav": case ".ogg":
					asset = LoadClip(file, name);
					break;
				case ".ttf": case ".otf": case ".fontsettings":
					asset = new Font(name);
					break;
				default:
					return null;
			}
			asset.name = name;
			cache[file] = asset;
			return asset;
		}

		// Width and height from a PNG's header; 1x1 for other images.
		static void ImageSize(byte[] b, out int w, out int h)
		{
			w = h = 1;
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
				h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
			}
		}

		// Reads the WAV "fmt " and "data" chunks for the length; other files give a one-second clip.
		static AudioClip LoadClip(string file, string name)
		{
			int channels = 1, frequency = 44100, samples = 44100;
			byte[] b = File.ReadAllBytes(file);
			if (b.Length >= 12 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
			{
				int bits = 16;
				for (int i = 12; i + 8 <= b.Length;)
				{
					string id = Encoding.ASCII.GetString(b, i, 4);
					int size = BitConverter.ToInt32(b, i + 4);
					if (size < 0) break;
					if (id == "fmt " && i + 24 <= b.Length)
					{
						channels = Math.Max(1, (int)BitConverter.ToInt16(b, i + 10));
						frequency = BitConverter.ToInt32(b, i + 12);
						bits = Math.Max(8, (int)BitConverter.ToInt16(b, i + 22));
					}
					else if (id == "data")
					{
						int bytes = Math.Min(size, b.Length - i - 8);
						samples = bytes / (channels * bits / 8);
						break;
					}
					i += 8 + size + (size & 1);
				}
			}
			return AudioClip.Create(name, samples, channels, frequency, false);
		}
	}
}
