/*
 * Gives one place to close a BinaryReader or BinaryWriter by calling Close on it.
 */
using System.IO;
using System.ComponentModel;
using UnityEngine;

[EditorBrowsable(EditorBrowsableState.Never)]
public static class ES2Dispose
{
#region Helpers for closing streams.
	public static void Dispose(BinaryReader reader)
	{
		reader.Close();
	}

	public static void Dispose(BinaryWriter writer)
	{
		writer.Close();
	}
#endregion
}
