/*
 * Opens a saved file as a stream, reading it fully into memory in HighSpeed mode or opening it as
 * a file stream otherwise, and decodes it through an ES2BinaryReader.
 */
using System.IO;
using UnityEngine;

internal sealed class ES2FileReader : ES2Reader
{
	#region 'Create' methods.

	public ES2FileReader(ES2Settings settings)
	{
		// Settings must be set before CreateStream, which reads the path and mode from them.
		this.settings = settings;
		this.stream = this.CreateStream();
		this.formatReader = new ES2BinaryReader(settings, this.stream);
	}

	public ES2FileReader(string identifier)
	{
		this.settings = new ES2Settings(identifier);
		this.formatReader = new ES2BinaryReader(this.settings, CreateStream());
	}

	#endregion

	private Stream CreateStream()
	{
		if (this.settings.optimizeMode == ES2Settings.OptimizeMode.HighSpeed)
		{
		   	return new MemoryStream(ES2FileUtility.ReadAllBytes(this.settings.filenameData.filePath));
		}
		else
		{
			return ES2FileUtility.CreateFileStream(this.settings.filenameData.filePath, ES2Settings.ES2FileMode.Open);
		}
	}
}
