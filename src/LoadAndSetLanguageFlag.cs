/*
 * Puts the selected language's flag texture, loaded by its language code, onto this object's
 * renderer.
 */
using UnityEngine;

public class LoadAndSetLanguageFlag : MonoBehaviour {

	private void Start () {
		Renderer renderer = GetComponent<Renderer>();
		string langCode = Game.GetSelectedLanguageInfo().code;
		Texture2D tex = Resources.Load("flag_"+langCode) as Texture2D;
		renderer.material.mainTexture = tex;
	}

}
