/*
 * Loads a TextAsset from Resources by resourcesPath and reads its bytes through a format reader
 * from ES2FormatReader.Create.
 */
using UnityEngine;
using System.IO;

internal sealed class ES2ResourcesReader : ES2Reader
{
	public ES2ResourcesReader(ES2Settings settings)
	{
		// A wrong extension is only logged; loading still goes ahead.
		if (settings.filenameData.extension != ".bytes")
		{
			Debug.LogError("Easy Save 2 Error: Can only load files from Resources with the extension '.bytes'.");
		}

		this.settings = settings;

		var textAsset = Resources.Load(settings.filenameData.resourcesPath) as TextAsset;
		if (textAsset == null)
		{
			Debug.LogError("Easy Save 2 Error: The data, tag, file or folder you are looking for does not exist. Please ensure that ES2.Exists(string identifier) returns true before calling this method.");
		}
			
		formatReader = ES2FormatReader.Create(settings, new MemoryStream(textAsset.bytes));
	}
}
