/*
 * Wraps System.IO; Open needs an existing file, while Create makes a file or empties an existing
 * one.
 */
using System.IO;

public static class ES2FileUtility
{
	public static byte[] ReadAllBytes(string path)
	{
		return File.ReadAllBytes(path);
	}

	public static Stream CreateFileStream(string path, ES2Settings.ES2FileMode fileMode)
	{
		return new FileStream(path, fileMode == ES2Settings.ES2FileMode.Open ? FileMode.Open : FileMode.Create);
	}
}
