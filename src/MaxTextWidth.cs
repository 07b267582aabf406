/*
 * Word-wraps a TextMesh's starting text so each line fits a width limit, rebuilding the text every
 * frame from the copy stored in Start. Widths are summed from the font's per-character advance at
 * the mesh's font size and compared against maxWidth times RATIO. The editor gizmo marks maxWidth
 * in world units.
 */
using UnityEngine;

[RequireComponent (typeof(TextMesh))]
public class MaxTextWidth : MonoBehaviour
{
  /// <summary>
  /// Converts maxWidth into font advance units: a maxWidth of 10 allows 166.
  /// </summary>
  protected const float RATIO = 16.6f;
  protected const float HEIGHT = 20.0f;
  [SerializeField]
  protected float maxWidth = 0.0f;
  [SerializeField]
  protected string origText;
  protected TextMesh textMesh = null;
  /// <summary>
  /// Advance of a space, measured once in Start and added between words.
  /// </summary>
  protected float spaceSize = 0.0f;
  /// <summary>
  /// Reused output buffer for GetCharacterInfo.
  /// </summary>
  protected CharacterInfo info = new CharacterInfo();

  private void OnDrawGizmos()
  {
    Vector3 position = transform.position;
    Vector3 endPoint = position + new Vector3(-maxWidth, 0, 0);
    Vector3 heightVec = new Vector3(0, -HEIGHT, 0);

    Gizmos.color = Color.gray;
    Gizmos.DrawLine(position, position + heightVec);
    Gizmos.DrawLine(endPoint, endPoint + heightVec);
  }

  private void Start()
  {
    textMesh = GetComponent<TextMesh>();
    // Keeps the unwrapped text, so each wrap starts from it and never from already-broken text.
    origText = textMesh.text;
    spaceSize = GetCharWidth(' ');
  }

  private void Update()
  {
    int lines;
    string text = AddLineBreaks(origText, out lines);
    textMesh.text = text;
  }

  /// <summary>
  /// With a space of 5, a limit of 166 and words of width 80, 80 and 10, the second word fits
  /// (80+5+80=165) and the third breaks (165+5+10=180). Each word is followed by a space and each
  /// paragraph by a newline, which is also counted as a line.
  /// </summary>
  private string AddLineBreaks(string text, out int lines)
  {
    if (text == string.Empty)
    {
      lines = 0;
      return string.Empty;
    }

    // A zero or negative limit disables wrapping.
    if (maxWidth <= 0.0f)
    {
      lines = 1;
      return text;
    }

    string lineText = string.Empty;
    int lineCount = 1;
    float width = 0;
    text = text.Replace("\r", string.Empty);  // remove carriage-returns.
    // Existing newlines split paragraphs, and each paragraph starts at width 0.
    string[] paragraphs = text.Split('\n');
    foreach (string paragraph in paragraphs)
    {
      string[] words = paragraph.Split(' ');
      width = 0;
      foreach (string word in words)
      {
        float wordWidth = GetWordWidth(word.Trim());
        // The width check counts the space before the word, and lets an over-long word take a line
        // of its own instead of breaking it.
        if ((width + spaceSize + wordWidth > maxWidth * RATIO) && (width > 0))
        {
          lineText += "\n";
          ++lineCount;
          width = 0;
        }

        if (width > 0)
        {
          width += spaceSize;
        }
        lineText += word.Trim() + " ";
        width += wordWidth;
      }
      lineText += "\n";
      ++lineCount;
    }

    lines = lineCount;
    return lineText;
  }

  private float GetWordWidth(string word)
  {
    float width = 0.0f;
    foreach (char ch in word)
    {
      width += GetCharWidth(ch);
    }
    return width;
  }

  private float GetCharWidth(char ch)
  {
    textMesh.font.GetCharacterInfo(ch, out info, textMesh.fontSize);
    return info.advance;
  }
}
