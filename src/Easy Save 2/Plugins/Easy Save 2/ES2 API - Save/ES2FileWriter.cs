using System.IO;

/// <summary>
/// Writes are buffered in memory; the file is created, and any old one truncated, only when Save
/// opens the storage stream.
/// </summary>
internal sealed class ES2FileWriter : ES2Writer
{
	public ES2FileWriter(ES2Settings settings)
	{
		this.settings = settings;
		this.stream = new MemoryStream();
		this.formatWriter = new ES2BinaryWriter(this.stream);
	}

	// The storage stream is the file itself.
	protected override Stream CreateStorageStream()
	{
		return ES2FileUtility.CreateFileStream(this.settings.filenameData.filePath, ES2Settings.ES2FileMode.Create);
	}

	/// <summary>
	/// This stream is the file itself, so flushing it is all that is needed; Save's using block
	/// closes it.
	/// </summary>
	public override void Store(Stream stream)
	{
		stream.Flush();
	}

	// Untagged or raw data replaces the save whole.
	protected override bool MayRequireOverwrite()
	{
		return this.formatWriter.tags.Count > 0 && File.Exists(this.settings.filenameData.filePath);
	}
}
