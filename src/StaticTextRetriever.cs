using UnityEngine;

public class StaticTextRetriever : MonoBehaviour 
{
	[SerializeField] float maxWidth;	// max width of the TextMesh
	
	/// <summary>
	/// Static, so it is shared by all instances and each Start overwrites it.
	/// </summary>
	static TextMesh textMesh;			// need this because the TextMesh may be in child object

	public void Start()
	{
		bool loadTextMeshSuccessful = true;

		// The TextMesh is looked for first on this object, then on a child named exactly "text".
		textMesh = gameObject.GetComponent<TextMesh>();
		if (textMesh == null)
		{
			// could not get the TextMesh, then check its child called "text"

			Transform txt = transform.Find("text");
			if (txt != null)
			{
				textMesh = txt.GetComponent<TextMesh>();
				if (textMesh == null)
				{
					// got an error, so will need to deactivate this later
					loadTextMeshSuccessful = false;
				}
			}
			else
			{
				// got an error, so will need to deactivate this later
				loadTextMeshSuccessful = false;
			}
		}

		if (!loadTextMeshSuccessful)
		{
			Debug.LogError("Error: Unable to get the TextMesh. (" + GetType() + ")", this);
            // Deactivates the object when no TextMesh is found, so no unlabeled text is shown.
            gameObject.SetActive(false);
			return;
		}

		// The text is looked up by this object's name.
		textMesh.text = CommentsParser.GetStaticText(name);

		// A maxWidth of 0 or less turns wrapping off.
		if (maxWidth > 0)
		{
			// wrap lines that are too wide
			textMesh.text = HelperFuncs.LineSplit(textMesh.text, textMesh, maxWidth);
		}
	}
}
