using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared by the scripts.
/// </summary>
public static class HelperFuncs
{
	/// <summary>
	/// Advance units per unit of width, as MaxTextWidth uses: a width of 10 allows 166 units per line.
	/// </summary>
	private const float WIDTH_RATIO = 16.6f;

	/// <summary>
	/// Logs the message as an error, with the context, when the condition is false.
	/// </summary>
	public static void Assert(UnityEngine.Object context, bool condition, string message)
	{
		if (!condition)
		{
			Debug.LogError(message, context);
		}
	}

	public static List<T> EnumToList<T>()
	{
		return new List<T>((T[])Enum.GetValues(typeof(T)));
	}

	/// <summary>
	/// 0 at min, 1 at max and the smooth curve between them (Pointer.SmoothStep shows it); clamped outside.
	/// </summary>
	public static float Smoothstep(float value, float min, float max)
	{
		float t = Mathf.Clamp01((value - min) / (max - min));
		return t * t * (3.0f - (2.0f * t));
	}

	public static string LineSplit(string text, TextMesh textMesh, float maxWidth)
	{
		int lines;
		return LineSplit(text, textMesh, maxWidth, out lines);
	}

	/// <summary>
	/// Wraps the text at spaces so no line is wider than maxWidth in the text mesh's font advances, as
	/// MaxTextWidth.AddLineBreaks does; a word longer than a line keeps a line of its own. Gives the number of
	/// lines (0 for empty text).
	/// </summary>
	public static string LineSplit(string text, TextMesh textMesh, float maxWidth, out int lines)
	{
		lines = 0;
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}

		float limit = maxWidth * WIDTH_RATIO;
		float spaceSize = CharWidth(textMesh, ' ');
		List<string> result = new List<string>();
		foreach (string paragraph in text.Replace("\r", string.Empty).Split('\n'))
		{
			string line = string.Empty;
			float width = 0f;
			foreach (string word in paragraph.Split(' '))
			{
				float wordWidth = 0f;
				foreach (char ch in word)
				{
					wordWidth += CharWidth(textMesh, ch);
				}

				if (width > 0f && width + spaceSize + wordWidth > limit)
				{
					result.Add(line);
					line = string.Empty;
					width = 0f;
				}

				if (line.Length > 0)
				{
					line += " ";
					width += spaceSize;
				}
				line += word;
				width += wordWidth;
			}
			result.Add(line);
		}

		lines = result.Count;
		return string.Join("\n", result.ToArray());
	}

	private static float CharWidth(TextMesh textMesh, char ch)
	{
		CharacterInfo info;
		if (textMesh != null && textMesh.font != null && textMesh.font.GetCharacterInfo(ch, out info, textMesh.fontSize))
		{
			return info.advance;
		}
		return 0f;
	}
}
