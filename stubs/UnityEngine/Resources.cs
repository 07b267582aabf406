// Stand-in for the Unity engine's Resources and TextAsset. Assets are the files of the "Resources" folder beside the
// running program (AppContext.BaseDirectory), found by file name without extension: .txt files give a TextAsset, .png
// a blank 1x1 Texture2D, .mat a Material, .wav an AudioClip (length from the WAV header), each named after the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string content;

		internal TextAsset(string text) { content = text; }

		public string text { get { return content; } }

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static Dictionary<string, string> index;
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		// The files of the Resources folder by name without extension.
		static Dictionary<string, string> Index
		{
			get
			{
				if (index != null) return index;
				index = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
				if (Directory.Exists(folder))
					foreach (string file in Directory.GetFiles(folder)) index[Path.GetFileNameWithoutExtension(file)] = file;
				return index;
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// The file of that name when its asset is of the asked type; null otherwise.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path) || !Index.TryGetValue(path, out string file)) return null;
			Object asset = LoadFile(file);
			return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		// Drops the cached assets that were destroyed; those still in use stay the same objects.
		public static void UnloadUnusedAssets()
		{
			foreach (string key in new List<string>(cache.Keys)) if (!cache[key]) cache.Remove(key);
		}

		static Object LoadFile(string file)
		{
			if (cache.TryGetValue(file, out Object cached) && cached) return cached;
			string name = Path.GetFileNameWithoutExtension(file);
			Object asset;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".txt":
					asset = new TextAsset(File.ReadAllText(file));
					break;
				case ".png":
					asset = new Texture2D(1, 1);
					break;
				case ".mat":
					asset = new Material((Shader)null);
					break;
				case ".wav":
					asset = LoadClip(file, name);
					break;
				default:
					return null;
			}
			asset.name = name;
			cache[file] = asset;
			return asset;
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
