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
			TinyXmlReader xmlReader = new TinyXmlReader(www.text);
			while (xmlReader.Read())
			{
				if (xmlReader.isOpeningTag && xmlReader.tagName == "news")
				{
					// Each nested Read(tag) stops at that tag's closing tag. With several items,
					// the last item's text and link are the ones kept.
					while (xmlReader.Read("news")) {

						if (xmlReader.isOpeningTag && xmlReader.tagName == "item")
						{
							while (xmlReader.Read("item")) {

								if (xmlReader.isOpeningTag && xmlReader.tagName == "text")
								{
									content = xmlReader.content;
								} else if (xmlReader.isOpeningTag && xmlReader.tagName == "link") {
									link = xmlReader.content;
								}

							}
						}

					}
				}
			}

		} else {
			Debug.Log("News request failed because: " + www.error);
		}

		// Also runs when the request failed, showing empty content.
		UpdateDisplay ();
	}
	
	private void UpdateDisplay() {
		// Updates the text mesh
		GetComponent<TextMesh>().text = content;
		
		// Attaches a collider
		gameObject.AddComponent<BoxCollider>();
	}
	
	public override bool Select() {
		// Without a link, Select does nothing but still returns true.
		if (link != string.Empty)
			Application.OpenURL(link);
		return true;
	}
}
