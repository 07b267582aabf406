using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the texts of one level or menu screen in the selected language: display names, comments,
/// dialogues, monologues and actions. It sits on the object tagged COMMENT_PARSER and reads the
/// text resource "&lt;dataName&gt;_&lt;code&gt;" (e.g. "level_01_en"; English when the language has none).
/// The static texts shared by all screens come from "static_texts_&lt;code&gt;".
///
/// Format: one entry a line; blank lines and lines starting with '#' are skipped; "[section]"
/// lines switch the section. In [names], [comments], [actions] and [static] a line is
/// "key = value", split at the first '='. Keys are an object name, or "object + item" for an
/// object with an inventory item.
///   [names]     poster = old poster
///   [comments]  poster = First comment.@Its second page.[trackevent=a,b,c]
///               poster = Second comment.     (each line adds one comment, in order)
///               safe + inv_key = It fits!
///               boss = > dialogue_boss_01    (this comment plays that dialogue or monologue)
///   [actions]   safe + inv_key = remove=inv_key|show=safe_open   (repeated keys add with '|')
///   [dialogue dialogue_boss_01]   first line "npc;player" faces, then the lines
///               boss;Text;commands;afterCommands;voiceDelay
///   [monologue monologue_radio_01]  the lines only, same form
///   [static]    what_is = What is   (static_texts_&lt;code&gt; only; a missing key gives the key)
/// Values run to the end of the line (no trailing '#' comments).
/// </summary>
public class CommentsParser : MonoBehaviour
{
	public string dataName = string.Empty;	// base name of the text resource; empty: the scene's name
	public int chapterNumber = 0;			// chapter number used in voice file names

	private const string NO_ITEM = "none";
	private const string DIALOG_REFERENCE = ">";
	private static Dictionary<string, string> staticTexts = null;

	private Dictionary<string, string> names = new Dictionary<string, string>();
	private Dictionary<string, List<string>> texts = new Dictionary<string, List<string>>();
	private Dictionary<string, string> actions = new Dictionary<string, string>();
	private Dictionary<string, string> dialogs = new Dictionary<string, string>();
	private int lastTextLength = 1;
	private int textId = 0;
	private string dialogOrMonologName = string.Empty;

	public void Awake()
	{
		if (dataName == string.Empty && !string.IsNullOrEmpty(gameObject.scene.name))
		{
			dataName = gameObject.scene.name;
		}
		// Loaded here, so every ClickableObject finds its display name in its Start.
		Load();
	}

	public void Start()
	{
		StartCoroutine(CheckSavedMessageWhenReady());
	}

	/// <summary>
	/// Hands over to DialogController.CheckSavedMessage once a DialogController has existed for a
	/// whole frame, so its Start has run whatever the order of Starts; tries for about two seconds.
	/// </summary>
	private IEnumerator CheckSavedMessageWhenReady()
	{
		for (int frame = 0; frame < 120; frame++)
		{
			bool found = FindObjectOfType<DialogController>() != null;
			yield return null;
			if (found)
			{
				DialogController.CheckSavedMessage();
				yield break;
			}
		}
	}

	/// <summary>
	/// The language changed: reloads the static texts and the texts of every live parser.
	/// </summary>
	public static void Reset()
	{
		staticTexts = ReadStaticTexts();
		foreach (CommentsParser parser in FindObjectsOfType<CommentsParser>())
		{
			parser.Load();
		}
	}

	/// <summary>
	/// The static text of the key in the selected language; the key itself when it is missing.
	/// </summary>
	public static string GetStaticText(string key)
	{
		if (staticTexts == null)
		{
			staticTexts = ReadStaticTexts();
		}
		string text;
		return staticTexts.TryGetValue(key, out text) ? text : key;
	}

	public string GetDisplayName(string obj)
	{
		string displayName;
		return names.TryGetValue(obj, out displayName) ? displayName : string.Empty;
	}

	/// <summary>
	/// The index-th comment of obj with item ("none": no item), the index wrapping around the
	/// comment count; a dialogue or monologue comes whole, "[dialogue]npc;player" or "[monologue]"
	/// then its lines, separated by '\n'. string.Empty when there is no comment.
	/// </summary>
	public string GetText(string obj, string item, int index)
	{
		List<string> list;
		texts.TryGetValue(Key(obj, item), out list);
		int count = list == null ? 0 : list.Count;
		// Never 0, so callers can wrap their comment index with it.
		lastTextLength = Mathf.Max(count, 1);
		if (count == 0)
		{
			return string.Empty;
		}

		textId = ((index % count) + count) % count;
		string text = list[textId];
		if (text.StartsWith(DIALOG_REFERENCE))
		{
			string dialogName = text.Substring(DIALOG_REFERENCE.Length).Trim();
			if (!dialogs.TryGetValue(dialogName, out text))
			{
				Debug.LogWarning("(CommentsParser) - Unknown dialogue '" + dialogName + "' in " + dataName);
				return string.Empty;
			}
			dialogOrMonologName = dialogName;
		}
		return text;
	}

	public int GetLastTextLength()
	{
		return lastTextLength;
	}

	public string GetAction(string obj, string item)
	{
		string action;
		return actions.TryGetValue(Key(obj, item), out action) ? action : string.Empty;
	}

	public int GetTextId()
	{
		return textId;
	}

	public void SetTextId(int id)
	{
		textId = id;
	}

	public int GetLevelNumber()
	{
		return chapterNumber;
	}

	public string GetDialogOrMonologName()
	{
		return dialogOrMonologName;
	}

	private static string Key(string obj, string item)
	{
		return (item == null || item == NO_ITEM || item == string.Empty) ? obj : obj + "+" + item;
	}

	private void Load()
	{
		names.Clear();
		texts.Clear();
		actions.Clear();
		dialogs.Clear();

		string section = string.Empty;
		string dialogName = null;
		foreach (string rawLine in ReadLines(dataName))
		{
			string line = rawLine.Trim();
			if (line == string.Empty || line.StartsWith("#"))
			{
				continue;
			}
			if (line.StartsWith("[") && line.EndsWith("]"))
			{
				section = line.Substring(1, line.Length - 2).Trim();
				dialogName = null;
				int space = section.IndexOf(' ');
				if (space > 0)
				{
					// "[dialogue name]" or "[monologue name]": the text begins with the tag.
					dialogName = section.Substring(space + 1).Trim();
					section = section.Substring(0, space);
					dialogs[dialogName] = "[" + section + "]";
				}
				continue;
			}

			if (dialogName != null)
			{
				// A dialogue's first line (the faces) follows its tag on the same line; a monologue
				// has none, so its tag stands alone on line 0.
				string soFar = dialogs[dialogName];
				dialogs[dialogName] = soFar + (soFar == "[dialogue]" ? string.Empty : "\n") + line;
				continue;
			}

			string key, value;
			if (!SplitEntry(line, out key, out value))
			{
				continue;
			}
			switch (section)
			{
				case "names":
					names[key] = value;
					break;
				case "comments":
					if (!texts.ContainsKey(key))
					{
						texts[key] = new List<string>();
					}
					texts[key].Add(value);
					break;
				case "actions":
					string action;
					actions[key] = actions.TryGetValue(key, out action) ? action + "|" + value : value;
					break;
			}
		}
	}

	private static Dictionary<string, string> ReadStaticTexts()
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		foreach (string line in ReadLines("static_texts"))
		{
			string key, value;
			if (SplitEntry(line.Trim(), out key, out value))
			{
				result[key] = value;
			}
		}
		return result;
	}

	/// <summary>
	/// Splits "key = value" at the first '=' ("object + item" keys become "object+item"); false for
	/// blank lines, '#' lines, section lines and lines without '='.
	/// </summary>
	private static bool SplitEntry(string line, out string key, out string value)
	{
		key = value = string.Empty;
		int equals = line.IndexOf('=');
		if (line == string.Empty || line.StartsWith("#") || line.StartsWith("[") || equals < 1)
		{
			return false;
		}
		string[] parts = line.Substring(0, equals).Split('+');
		key = parts[0].Trim() + (parts.Length > 1 ? "+" + parts[1].Trim() : string.Empty);
		value = line.Substring(equals + 1).Trim();
		return true;
	}

	/// <summary>
	/// The text resource "&lt;baseName&gt;_&lt;code&gt;" for the selected language, else the English one; null when
	/// neither exists.
	/// </summary>
	public static TextAsset LoadLocalized(string baseName)
	{
		TextAsset asset = Resources.Load(baseName + "_" + Game.GetSelectedLanguageInfo().code, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			asset = Resources.Load(baseName + "_en", typeof(TextAsset)) as TextAsset;
		}
		return asset;
	}

	/// <summary>
	/// The lines of "&lt;baseName&gt;_&lt;code&gt;" for the selected language, else of the English one.
	/// </summary>
	private static string[] ReadLines(string baseName)
	{
		TextAsset asset = LoadLocalized(baseName);
		if (asset == null)
		{
			Debug.LogWarning("(CommentsParser) - No texts named " + baseName);
			return new string[0];
		}
		return asset.text.TrimStart('\uFEFF').Replace("\r", string.Empty).Split('\n');
	}
}
