/*
 * Draws the assigned text asset's whole text on every GUI pass as a white, word-wrapped label in a
 * fixed 700 by 400 box at (100, 100), using the chosen font.
 */
using UnityEngine;

public class DisplayText : MonoBehaviour 
{
  public TextAsset textAsset;
  public UnityEngine.Font myFont;

  public void OnDestroy()
  {
    textAsset = null;
    myFont = null;
  }

  void Start () 
  {

  }

  public void OnGUI () 
  {
    GUIStyle labelStyle = new GUIStyle();
    labelStyle.font = myFont;
    labelStyle.normal.textColor = Color.white;
    labelStyle.wordWrap = true;
    GUI.Label(new Rect(100, 100, 700, 400), textAsset.text, labelStyle);
  }
}
