/*
 * Reads the binary save format, a run of entries each holding a tag, its type keys, an int length
 * and the data. Lookups walk the entries from the start through the lazy Tags() iterator, which
 * leaves the stream at the data of whichever entry the caller stops on; ReadHeader then checks
 * that entry's keys against the ones asked for.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public sealed class ES2BinaryReader : ES2FormatReader
{
	public BinaryReader reader;

	// The keys and the length of the tagged entry that Tags() stands at.
	private byte[] keys;

	private int length;

	public ES2BinaryReader(ES2Settings settings, Stream stream)
	{
		this.reader = new BinaryReader(stream);
	}

	public override T Read<T>(ES2Type type)
	{
		return (T)type.Read(this);
	}

	public override void Read<T>(ES2Type type, T c)
	{
		type.Read(this, c);
	}

	public override T[] ReadArray<T>(ES2Type type)
	{
		T[] array = new T[this.reader.ReadInt32()];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = this.Read<T>(type);
		}
		return array;
	}

	public override void ReadArray<T>(ES2Type type, T[] c)
	{
		// c must hold at least the saved count of components; they are filled in place, and any
		// extra ones are left as they were.
		int count = this.reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			type.Read(this, c[i]);
		}
	}

	public override T[,] Read2DArray<T>(ES2Type type)
	{
		// Arguments are evaluated left to right, matching the writer's GetLength(0)-first order;
		// rows are read as foreach wrote them, so {{1,2,3},{4,5,6}} comes as 2, 3, 1, 2, 3, 4, 5,
		// 6.
		T[,] array = new T[this.reader.ReadInt32(), this.reader.ReadInt32()];
		for (int i = 0; i < array.GetLength(0); i++)
		{
			for (int j = 0; j < array.GetLength(1); j++)
			{
				array[i, j] = this.Read<T>(type);
			}
		}
		return array;
	}

	public override Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>(ES2Type keyType, ES2Type valueType)
	{
		int count = this.reader.ReadInt32();
		var dictionary = new Dictionary<TKey, TValue>(count);
		for (int i = 0; i < count; i++)
		{
			TKey key = this.Read<TKey>(keyType);
			dictionary.Add(key, this.Read<TValue>(valueType));
		}
		return dictionary;
	}

	public override void ReadHeader(byte[] keys, string tag)
	{
		if (!this.TagExists(tag))
		{
			Debug.LogError("Easy Save 2 Error: The tag '" + tag + "' does not exist.");
			throw new KeyNotFoundException(tag);
		}
		if (!keys.SequenceEqual(this.keys))
		{
			Debug.LogError("Easy Save 2 Error: The tag '" + tag + "' was saved as another type.");
			throw new InvalidDataException(tag);
		}
	}

	// Leaves the stream at the tag's data when it is there.
	public override bool TagExists(string tag)
	{
		// Contains stops at the first match, so the iterator never seeks past that entry and
		// this.keys holds its keys; a miss leaves the stream at its end.
		return this.Tags().Contains(tag);
	}

	public override string[] GetTags()
	{
		return this.Tags().ToArray();
	}

	public override bool RenameTag(string oldTag, string newTag, ES2FormatWriter formatWriter)
	{
		return this.CopyTags(oldTag, newTag, formatWriter);
	}

	public override bool DeleteTag(string tag, ES2FormatWriter formatWriter)
	{
		return this.CopyTags(tag, null, formatWriter);
	}

	// The writer's own tags are kept as it wrote them.
	private bool CopyTags(string oldTag, string newTag, ES2FormatWriter formatWriter)
	{
		bool found = false;
		foreach (string tag in this.Tags())
		{
			string name = tag;
			if (tag == oldTag)
			{
				found = true;
				// A null name, as DeleteTag passes, drops the entry; names the writer already
				// holds are skipped, so a new name that is also in the save keeps whichever entry
				// comes first.
				name = newTag;
			}
			if (name != null && !formatWriter.tags.Contains(name))
			{
				formatWriter.WriteHeader(name, this.keys);
				formatWriter.WriteRaw(this.reader.ReadBytes(this.length));
				formatWriter.WriteLength();
			}
		}
		return found;
	}

	// Goes through the tagged entries from the start of the stream, standing at each one's data in turn.
	private IEnumerable<string> Tags()
	{
		Stream stream = this.reader.BaseStream;
		stream.Position = 0;
		while (stream.Position < stream.Length)
		{
			string tag = this.reader.ReadString();
			this.keys = this.reader.ReadBytes(this.reader.ReadByte());
			this.length = this.reader.ReadInt32();
			// Taken before the yield, so the caller may read any part of the data without losing
			// the next entry.
			long next = stream.Position + this.length;
			yield return tag;
			stream.Position = next;
		}
	}

	public override void Dispose()
	{
		ES2Dispose.Dispose(this.reader);
	}
}
