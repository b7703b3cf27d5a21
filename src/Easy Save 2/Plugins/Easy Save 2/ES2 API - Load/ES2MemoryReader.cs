/*
 * Reads saved data from a byte array already in memory, with default settings or the ones given,
 * through an ES2BinaryReader over a MemoryStream.
 */
using System.IO;
using UnityEngine;

public sealed class ES2MemoryReader : ES2Reader
{
	#region 'Create' methods.

	public ES2MemoryReader(byte[] bytes)
	{
		this.settings = new ES2Settings();
		this.stream = new MemoryStream(bytes);
		this.formatReader = new ES2BinaryReader(this.settings, this.stream);
	}

	public ES2MemoryReader(byte[] bytes, ES2Settings settings)
	{
		this.settings = settings;
		this.stream = new MemoryStream(bytes);
		this.formatReader = new ES2BinaryReader(this.settings, this.stream);
	}

	#endregion
}
