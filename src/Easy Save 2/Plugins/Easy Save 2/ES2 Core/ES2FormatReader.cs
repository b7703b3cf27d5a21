using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
public abstract class ES2FormatReader : IDisposable
{
	/// <summary>
	/// Always binary; settings are passed through to the reader.
	/// </summary>
	public static ES2FormatReader Create(ES2Settings settings, Stream stream)
	{
		return new ES2BinaryReader(settings, stream);
	}

	public abstract T Read<T>(ES2Type type);

	public abstract void Read<T>(ES2Type type, T c) where T : Component;

	public abstract T[] ReadArray<T>(ES2Type type);

	public abstract void ReadArray<T>(ES2Type type, T[] c) where T : Component;

	public abstract T[,] Read2DArray<T>(ES2Type type);

	public abstract Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>(ES2Type keyType, ES2Type valueType);

	/// <summary>
	/// List, HashSet and Queue share the array layout, an Int32 count then the elements; a queue
	/// was written front to back, so its order is kept.
	/// </summary>
	public List<T> ReadList<T>(ES2Type type)
	{
		return new List<T>(this.ReadArray<T>(type));
	}

	public HashSet<T> ReadHashSet<T>(ES2Type type)
	{
		return new HashSet<T>(this.ReadArray<T>(type));
	}

	public Queue<T> ReadQueue<T>(ES2Type type)
	{
		return new Queue<T>(this.ReadArray<T>(type));
	}

	public Stack<T> ReadStack<T>(ES2Type type)
	{
		// A stack is written from its top down, and is pushed again from its bottom up.
		T[] array = this.ReadArray<T>(type);
		Array.Reverse(array);
		return new Stack<T>(array);
	}

	// Moves to the data of the tag, which must have been saved with these keys.
	public abstract void ReadHeader(byte[] keys, string tag);

	public abstract bool TagExists(string tag);

	public abstract string[] GetTags();

	// Copies every tag into the writer, the old tag under its new name; returns whether the old tag was there.
	public abstract bool RenameTag(string oldTag, string newTag, ES2FormatWriter formatWriter);

	// Copies every tag but this one into the writer; returns whether it was there.
	public abstract bool DeleteTag(string tag, ES2FormatWriter formatWriter);

	public abstract void Dispose();
}
