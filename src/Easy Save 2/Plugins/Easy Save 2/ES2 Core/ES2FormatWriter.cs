using System;
using System.Collections.Generic;
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
public abstract class ES2FormatWriter : IDisposable
{
	// The tags that this writer holds, which a save's own are not copied over.
	public HashSet<string> tags = new HashSet<string>();

	public abstract void WriteRaw(byte[] param);

	/// <summary>
	/// Untagged writes look up the declared type, while ES2Writer's tagged writes look up the
	/// runtime type.
	/// </summary>
	public void Write<T>(T param)
	{
		this.Write<T>(param, ES2TypeManager.GetES2Type(typeof(T)));
	}

	// Arrays, lists, hash sets, queues and stacks.
	public void Write<T>(IEnumerable<T> param)
	{
		this.Write<T>(param, ES2TypeManager.GetES2Type(typeof(T)));
	}

	public void Write<T>(T[,] param)
	{
		this.Write<T>(param, ES2TypeManager.GetES2Type(typeof(T)));
	}

	public void Write<TKey, TValue>(Dictionary<TKey, TValue> param)
	{
		this.Write<TKey, TValue>(param, ES2TypeManager.GetES2Type(typeof(TKey)), ES2TypeManager.GetES2Type(typeof(TValue)));
	}

	public abstract void Write<T>(T param, ES2Type type);

	public abstract void Write<T>(IEnumerable<T> param, ES2Type type);

	public abstract void Write<T>(T[,] param, ES2Type type);

	public abstract void Write<TKey, TValue>(Dictionary<TKey, TValue> param, ES2Type keyType, ES2Type valueType);

	// A tagged entry is its header (tag, keys, length), its data and a terminator; WriteLength ends it.
	public abstract void WriteHeader(string tag, byte[] keys);

	public abstract void WriteTerminator();

	public abstract void WriteLength();

	public abstract void Dispose();
}
