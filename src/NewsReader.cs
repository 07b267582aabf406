using System.Collections;
using UnityEngine;

public class NewsReader : ClickableObject {

	public string url = "http://news.example/gamefeed/android.php";
	private string link = string.Empty;
	private string content = string.Empty;

	private IEnumerator Start() {

		base.Start();
		
		// Moves this all to the left
		transform.position = new Vector3(-Camera.main.orthographicSize * Camera.main.aspect + 1f * Camera.main.aspect,
		                                 transform.position.y, transform.position.z);
		
		// The address is a setting; the one written above is never used.
		url = GameSettings.Get(GameSettings.NEWS_URL);
		WWW www = new WWW(url);
		yield return www;

		// Enters the news folder
		if(www.error == null) {

			// Opens the XML reader
			TinyXmlReader arteryXmlReader = new TinyXmlReader(www.text);
			while (arteryXmlReader.Read())
			{
				if (arteryXmlReader.isOpeningTag && arteryXmlReader.tagName == "news")
				{
					while (arteryXmlReader.Read("news")) {

						if (arteryXmlReader.isOpeningTag && arteryXmlReader.tagName == "item")
						{
							while (arteryXmlReader.Read("item")) {

								if (arteryXmlReader.isOpeningTag && arteryXmlReader.tagName == "text")
								{
									content = arteryXmlReader.content;
								} else if (arteryXmlReader.isOpeningTag && arteryXmlReader.tagName == "link") {
									link = arteryXmlReader.content;
								}

							}
						}

					}
				}
			}

		} else {
			Debug.Log("News request failed because: " + www.error);
		}

		UpdateDisplay ();
	}
	
	private void UpdateDisplay() {
		// Updates the text mesh
		GetComponent<TextMesh>().text = content;
		
		// Attaches a collider
		gameObject.AddComponent<BoxCollider>();
	}
	
	public override bool Select() {
		if (link != string.Empty)
			Application.OpenURL(link);
		return true;
	}
}
