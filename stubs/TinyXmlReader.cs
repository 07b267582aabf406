// Stands in for the third-party TinyXmlReader: a forward-only walk over the tags of an XML text
// with the members NewsReader uses, handing the parsing on to System.Xml's XmlReader.
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class TinyXmlReader
{
	private class Tag
	{
		public string name;
		public bool opening;
		public string content = string.Empty;
	}

	private readonly List<Tag> tags = new List<Tag>();
	private int index = -1;

	public bool isOpeningTag;
	public string tagName = string.Empty;
	/// <summary>
	/// The text right after the current tag, up to the next tag (for an opening tag: its text).
	/// </summary>
	public string content = string.Empty;

	public TinyXmlReader(string xml)
	{
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.IgnoreWhitespace = true;
		settings.IgnoreComments = true;
		settings.IgnoreProcessingInstructions = true;
		settings.DtdProcessing = DtdProcessing.Ignore;
		settings.ConformanceLevel = ConformanceLevel.Fragment;

		// The tags are collected up front; a text that stops being XML ends the walk there.
		try
		{
			using (XmlReader reader = XmlReader.Create(new StringReader(xml ?? string.Empty), settings))
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
					case XmlNodeType.Element:
						tags.Add(new Tag { name = reader.Name, opening = true });
						if (reader.IsEmptyElement)
						{
							tags.Add(new Tag { name = reader.Name, opening = false });
						}
						break;
					case XmlNodeType.EndElement:
						tags.Add(new Tag { name = reader.Name, opening = false });
						break;
					case XmlNodeType.Text:
					case XmlNodeType.CDATA:
					case XmlNodeType.SignificantWhitespace:
						if (tags.Count > 0)
						{
							tags[tags.Count - 1].content += reader.Value;
						}
						break;
					}
				}
			}
		}
		catch (XmlException)
		{
		}
	}

	/// <summary>
	/// Moves to the next tag; false once there are no more.
	/// </summary>
	public bool Read()
	{
		if (index + 1 >= tags.Count)
		{
			index = tags.Count;
			return false;
		}

		index++;
		isOpeningTag = tags[index].opening;
		tagName = tags[index].name;
		content = tags[index].content;
		return true;
	}

	/// <summary>
	/// Moves to the next tag; false at the closing tag of untilTag (or at the end).
	/// </summary>
	public bool Read(string untilTag)
	{
		if (!Read())
		{
			return false;
		}

		return isOpeningTag || tagName != untilTag;
	}
}
