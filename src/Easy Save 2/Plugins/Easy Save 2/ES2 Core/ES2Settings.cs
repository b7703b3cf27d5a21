/*
 * Holds how and where one save is kept: location, optimize mode, buffer size, and the path and tag
 * taken from an identifier. From the path it derives the name each location goes by, and Clone
 * copies the other settings, then gives the copy its own path data and tag.
 */
using System;
using System.IO;

public sealed class ES2Settings
{
	public enum OptimizeMode
	{
		HighSpeed,
		LowMemory
	}

	public enum SaveLocation
	{
		File,
		PlayerPrefs,
		Resources
	}

	public enum ES2FileMode
	{
		Create,
		Open
	}

	public ES2FilenameData filenameData = new ES2FilenameData("");

	public OptimizeMode optimizeMode = OptimizeMode.HighSpeed;

	public SaveLocation saveLocation = SaveLocation.File;

	public string tag = "";

	public int bufferSize = 2048;

	public ES2Settings()
	{
	}

	public ES2Settings(string identifier)
	{
		this.SetIdentifier(identifier);
	}

	public ES2Settings Clone(string identifier)
	{
		ES2Settings settings = (ES2Settings)this.MemberwiseClone();
		settings.SetIdentifier(identifier);
		return settings;
	}

	// An identifier is a path with an optional "?tag=name".
	private void SetIdentifier(string identifier)
	{
		// Splits at the first "?tag=" only: "save.txt?tag=a?tag=b" gives path "save.txt" and tag
		// "a?tag=b"; with no marker the tag is empty.
		string[] parts = identifier.Split(new string[] { "?tag=" }, 2, StringSplitOptions.None);
		this.filenameData = new ES2FilenameData(parts[0]);
		this.tag = parts.Length > 1 ? parts[1] : "";
	}

	public sealed class ES2FilenameData
	{
		public string filePath;

		public string extension;

		public string playerPrefsPath;

		public string resourcesPath;

		public ES2FilenameData(string path)
		{
			this.filePath = path;
			this.extension = Path.GetExtension(path);
			this.playerPrefsPath = path;
			// Drops the extension: "Saves/game.bytes" gives "Saves/game".
			this.resourcesPath = Path.ChangeExtension(path, null);
		}

		public bool IsURL()
		{
			return this.filePath.StartsWith("http://") || this.filePath.StartsWith("https://");
		}
	}
}
