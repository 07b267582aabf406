// Stands in for the third-party ArabicSupport library (ArabicFixer), which turns Arabic and Farsi
// text into what a plain left-to-right text mesh can draw: letters in their joined presentation
// forms, laid out right-to-left. Written from the Unicode tables (Arabic Presentation Forms-A and
// -B), with a reduced bidi ordering: per line, Arabic runs reversed, Latin and digit runs kept.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		// Letter -> isolated form; the final form follows it, then initial and medial for letters
		// that join on both sides.
		private static readonly Dictionary<char, int> isolatedForm = new Dictionary<char, int>();
		private static readonly HashSet<char> dualJoining = new HashSet<char>();
		private const char TATWEEL = '\u0640';
		private const char LAM = '\u0644';
		private const char ZWNJ = '\u200C';

		static ArabicFixer()
		{
			// Forms-B from U+FE80 holds U+0621..U+064A in order (not U+063B..U+0640), each taking
			// 1 (hamza, no joining), 2 (joins to the right only) or 4 forms.
			const string letters = "\u0621\u0622\u0623\u0624\u0625\u0626\u0627\u0628\u0629\u062A\u062B\u062C\u062D\u062E\u062F\u0630\u0631\u0632\u0633\u0634\u0635\u0636\u0637\u0638\u0639\u063A\u0641\u0642\u0643\u0644\u0645\u0646\u0647\u0648\u0649\u064A";
			const string counts = "122224242444442222444444444444444224";
			int form = 0xFE80;
			for (int i = 0; i < letters.Length; i++)
			{
				Add(letters[i], form, counts[i] - '0');
				form += counts[i] - '0';
			}
			// Farsi letters from Forms-A: peh, tcheh, jeh, keheh, gaf, farsi yeh.
			Add('\u067E', 0xFB56, 4);
			Add('\u0686', 0xFB7A, 4);
			Add('\u0698', 0xFB8A, 2);
			Add('\u06A9', 0xFB8E, 4);
			Add('\u06AF', 0xFB92, 4);
			Add('\u06CC', 0xFBFC, 4);
		}

		private static void Add(char letter, int isolated, int count)
		{
			if (count > 1)
			{
				isolatedForm[letter] = isolated;
			}
			if (count == 4)
			{
				dualJoining.Add(letter);
			}
		}

		/// <summary>
		/// Shapes and orders text for display. showTashkeel keeps the vowel marks (else they are
		/// dropped); useHinduNumbers writes the digits 0-9 as Arabic-Indic digits.
		/// </summary>
		public static string Fix(string text, bool showTashkeel, bool useHinduNumbers)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			string[] lines = text.Replace("\r", string.Empty).Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				lines[i] = Order(Shape(lines[i], showTashkeel, useHinduNumbers));
			}
			return string.Join("\n", lines);
		}

		private static bool IsMark(char c)
		{
			return (c >= '\u064B' && c <= '\u065F') || c == '\u0670' || (c >= '\u0610' && c <= '\u061A') || (c >= '\u06D6' && c <= '\u06ED');
		}

		private static bool JoinsForward(char c)
		{
			return dualJoining.Contains(c) || c == TATWEEL;
		}

		private static bool JoinsBackward(char c)
		{
			return isolatedForm.ContainsKey(c) || c == TATWEEL;
		}

		/// <summary>
		/// The nearest letter before (step -1) or after (step 1), vowel marks skipped; '\0' if none.
		/// </summary>
		private static char Neighbour(StringBuilder s, int i, int step)
		{
			for (i += step; i >= 0 && i < s.Length; i += step)
			{
				if (!IsMark(s[i]))
				{
					return s[i];
				}
			}
			return '\0';
		}

		private static int LamAlef(char c)
		{
			switch (c)
			{
				case '\u0622': return 0xFEF5;	// with madda above
				case '\u0623': return 0xFEF7;	// with hamza above
				case '\u0625': return 0xFEF9;	// with hamza below
				case '\u0627': return 0xFEFB;
			}
			return 0;
		}

		private static string Shape(string line, bool showTashkeel, bool useHinduNumbers)
		{
			StringBuilder s = new StringBuilder();
			foreach (char c in line)
			{
				if (showTashkeel || !IsMark(c))
				{
					s.Append(useHinduNumbers && c >= '0' && c <= '9' ? (char)('\u0660' + (c - '0')) : c);
				}
			}

			StringBuilder shaped = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				int isolated;
				if (!isolatedForm.TryGetValue(c, out isolated))
				{
					// The non-joiner has done its work once the neighbours are shaped.
					if (c != ZWNJ)
					{
						shaped.Append(c);
					}
					continue;
				}
				bool joinsBefore = JoinsForward(Neighbour(s, i, -1));
				char next = Neighbour(s, i, 1);
				if (c == LAM && LamAlef(next) != 0)
				{
					// Lam and alef become one glyph, which joins only to the right.
					shaped.Append((char)(LamAlef(next) + (joinsBefore ? 1 : 0)));
					for (i++; IsMark(s[i]); i++)
					{
						shaped.Append(s[i]);
					}
					continue;
				}
				bool joinsAfter = dualJoining.Contains(c) && JoinsBackward(next);
				int form = joinsBefore ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0);
				shaped.Append((char)(isolated + form));
			}
			return shaped.ToString();
		}

		private static bool IsRightToLeft(char c)
		{
			return (c >= '\u0600' && c <= '\u06FF' && !IsDigit(c)) || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
		}

		private static bool IsDigit(char c)
		{
			return (c >= '0' && c <= '9') || (c >= '\u0660' && c <= '\u0669') || (c >= '\u06F0' && c <= '\u06F9');
		}

		/// <summary>
		/// Lays out one line for a left-to-right mesh, read as a right-to-left line: the runs in
		/// reverse order, Arabic runs reversed (a letter keeps its marks after it, brackets are
		/// mirrored), Latin and digit runs as they are. Other signs go with the run around them
		/// when both sides are left-to-right, else with the Arabic. A line without Arabic letters
		/// stays as it is.
		/// </summary>
		private static string Order(string line)
		{
			bool hasArabic = false;
			foreach (char c in line)
			{
				hasArabic |= IsRightToLeft(c);
			}
			if (!hasArabic)
			{
				return line;
			}

			// Strong direction per character: 1 left-to-right, -1 right-to-left, 0 neutral.
			int[] dir = new int[line.Length];
			for (int i = 0; i < line.Length; i++)
			{
				dir[i] = IsRightToLeft(line[i]) ? -1 : (char.IsLetterOrDigit(line[i]) || IsDigit(line[i]) ? 1 : 0);
			}
			for (int i = 0; i < line.Length; i++)
			{
				if (dir[i] != 0)
				{
					continue;
				}
				int end = i;
				while (end < line.Length && dir[end] == 0)
				{
					end++;
				}
				int resolved = (i > 0 && dir[i - 1] == 1 && end < line.Length && dir[end] == 1) ? 1 : -1;
				for (; i < end; i++)
				{
					dir[i] = resolved;
				}
				i--;
			}

			StringBuilder result = new StringBuilder();
			for (int end = line.Length; end > 0; )
			{
				int start = end - 1;
				while (start > 0 && dir[start - 1] == dir[end - 1])
				{
					start--;
				}
				if (dir[start] == 1)
				{
					result.Append(line, start, end - start);
				}
				else
				{
					// Walks back letter by letter, each with the marks that follow it.
					for (int i = end - 1; i >= start; )
					{
						int letter = i;
						while (letter > start && IsMark(line[letter]))
						{
							letter--;
						}
						result.Append(Mirror(line[letter]));
						result.Append(line, letter + 1, i - letter);
						i = letter - 1;
					}
				}
				end = start;
			}
			return result.ToString();
		}

		private static char Mirror(char c)
		{
			const string pairs = "()[]{}<>\u00AB\u00BB";
			int at = pairs.IndexOf(c);
			return at < 0 ? c : pairs[at ^ 1];
		}
	}
}
