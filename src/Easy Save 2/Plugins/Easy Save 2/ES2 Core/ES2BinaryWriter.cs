/*
 * Writes the binary save format through a BinaryWriter: collections as an int count followed by
 * their items, and tagged entries as a header whose int length is first written as 0 and filled in
 * later by WriteLength.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

public sealed class ES2BinaryWriter : ES2FormatWriter
{
	// Not zero, as PlayerPrefs data loses its trailing zeroes.
	private const byte terminator = 123;

	public BinaryWriter writer;

	/// <summary>
	/// Where the latest header's length placeholder sits; only one is kept, so each WriteLength
	/// must come before the next WriteHeader.
	/// </summary>
	private long lengthPosition;

	public ES2BinaryWriter(Stream stream)
	{
		this.writer = new BinaryWriter(stream);
	}

	public override void WriteRaw(byte[] param)
	{
		this.writer.Write(param);
	}

	public override void Write<T>(T param, ES2Type type)
	{
		type.Write(param, this);
	}

	public override void Write<T>(IEnumerable<T> param, ES2Type type)
	{
		this.writer.Write(param.Count());
		foreach (T item in param)
		{
			type.Write(item, this);
		}
	}

	public override void Write<T>(T[,] param, ES2Type type)
	{
		this.writer.Write(param.GetLength(0));
		this.writer.Write(param.GetLength(1));
		foreach (T item in param)
		{
			type.Write(item, this);
		}
	}

	public override void Write<TKey, TValue>(Dictionary<TKey, TValue> param, ES2Type keyType, ES2Type valueType)
	{
		this.writer.Write(param.Count);
		foreach (KeyValuePair<TKey, TValue> pair in param)
		{
			keyType.Write(pair.Key, this);
			valueType.Write(pair.Value, this);
		}
	}

	public override void WriteHeader(string tag, byte[] keys)
	{
		this.tags.Add(tag);
		this.writer.Write(tag);
		// Stored in a single byte; ES2Keys gives one to three keys.
		this.writer.Write((byte)keys.Length);
		this.writer.Write(keys);
		this.lengthPosition = this.writer.BaseStream.Position;
		this.writer.Write(0);
	}

	public override void WriteTerminator()
	{
		this.writer.Write(terminator);
	}

	// Fills in the length of what follows the header, and leaves the stream at its end.
	public override void WriteLength()
	{
		Stream stream = this.writer.BaseStream;
		long end = stream.Position;
		stream.Position = this.lengthPosition;
		// The 4 skips the length field itself: with a 4-byte int and a 1-byte terminator after it,
		// end is lengthPosition + 9 and 5 is written.
		this.writer.Write((int)(end - this.lengthPosition - 4));
		stream.Position = end;
	}

	public override void Dispose()
	{
		ES2Dispose.Dispose(this.writer);
	}
}
