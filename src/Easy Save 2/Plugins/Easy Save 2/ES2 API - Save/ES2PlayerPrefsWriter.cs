/*
 * Keeps a save in PlayerPrefs: the bytes built in a MemoryStream are stored as one Base64 string
 * under the path's key, and MayRequireOverwrite is true only for tagged data when that key already
 * holds a save.
 */
using System;
using System.IO;
using UnityEngine;

internal sealed class ES2PlayerPrefsWriter : ES2Writer
{
	public ES2PlayerPrefsWriter(ES2Settings settings)
	{
		this.settings = settings;
		this.stream = new MemoryStream();
		this.formatWriter = new ES2BinaryWriter(this.stream);
	}

	public override void Store(Stream stream)
	{
		PlayerPrefs.SetString(this.settings.filenameData.playerPrefsPath, Convert.ToBase64String((stream as MemoryStream).ToArray()));
	}

	// Untagged or raw data replaces the save whole.
	protected override bool MayRequireOverwrite()
	{
		return this.formatWriter.tags.Count > 0 && PlayerPrefs.HasKey(this.settings.filenameData.playerPrefsPath);
	}
}
