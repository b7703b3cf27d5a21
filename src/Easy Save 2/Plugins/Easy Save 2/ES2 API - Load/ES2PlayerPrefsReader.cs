using System;
using System.IO;
using UnityEngine;

internal sealed class ES2PlayerPrefsReader : ES2Reader
{
	#region 'Create' methods.

	public ES2PlayerPrefsReader(ES2Settings settings)
	{
		this.settings = settings;
		this.stream = this.CreateStream();
		this.formatReader = new ES2BinaryReader(settings, this.stream);
	}

	public ES2PlayerPrefsReader(string identifier)
	{
		this.settings = new ES2Settings(identifier);
		this.formatReader = new ES2BinaryReader(this.settings, CreateStream());
	}

	#endregion

	/// <summary>
	/// A missing key gives an empty stream, so TagExists returns false and a tagged read throws
	/// KeyNotFoundException.
	/// </summary>
	private Stream CreateStream()
	{
		if (!PlayerPrefs.HasKey(this.settings.filenameData.playerPrefsPath))
		{
			return new MemoryStream();
		}

		var stream = new MemoryStream(Convert.FromBase64String(PlayerPrefs.GetString(this.settings.filenameData.playerPrefsPath)));

		// If data is padded with zeroes, strip the zeroes before deserialising data.
		if (stream.Length > 0)
		{
			stream.Position = stream.Length - 1;
			while (stream.ReadByte() == 0)
			{
				stream.SetLength(stream.Length - 1);
				stream.Position = stream.Length - 1;
			}
		}

		// Begin from the start of the Stream before deserialising data.
		stream.Position = 0;

		return stream;
	}
}
