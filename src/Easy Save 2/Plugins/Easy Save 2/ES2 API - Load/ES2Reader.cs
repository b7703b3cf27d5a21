/*
 * Front end for loading: Create picks a concrete reader from the settings' save location, and each
 * read call resolves the ES2Type for its generic argument and forwards to the formatReader.
 * Untagged calls read from the stream's current position. Tagged calls first have ReadHeader
 * locate the tag, using keys built from the type and collection kind, and then read the value. Tag
 * queries, rename and delete also go to the formatReader, and Dispose releases it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

public abstract class ES2Reader : IDisposable
{
	/// <summary>
	/// Does the format-specific decoding; the subclasses here set it in their constructors.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public ES2FormatReader formatReader;

	public Stream stream;

	public ES2Settings settings;

	protected ES2Reader()
	{
	}

	/// <summary>
	/// Copies the stream's full length into a new array with a single Read call, starting from the
	/// stream's current position.
	/// </summary>
	public byte[] ReadRaw()
	{
		byte[] array = new byte[this.stream.Length];
		this.stream.Read(array, 0, (int)this.stream.Length);
		return array;
	}

	/// <summary>
	/// No header is read, so the value must start at the stream's current position.
	/// </summary>
	public T Read<T>()
	{
		return this.formatReader.Read<T>(ES2TypeManager.GetES2Type(typeof(T)));
	}

	/// <summary>
	/// Loads into the existing component c instead of returning a new value.
	/// </summary>
	public void Read<T>(T c) where T : Component
	{
		this.formatReader.Read<T>(ES2TypeManager.GetES2Type(typeof(T)), c);
	}

	public T[] ReadArray<T>()
	{
		return this.formatReader.ReadArray<T>(ES2TypeManager.GetES2Type(typeof(T)));
	}

	public void ReadArray<T>(T[] c) where T : Component
	{
		this.formatReader.ReadArray<T>(ES2TypeManager.GetES2Type(typeof(T)), c);
	}

	public T[,] Read2DArray<T>()
	{
		return this.formatReader.Read2DArray<T>(ES2TypeManager.GetES2Type(typeof(T)));
	}

	public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>()
	{
		// Key and value types are resolved separately, and both go into the header keys along with
		// TypeDictionary.
		return this.formatReader.ReadDictionary<TKey, TValue>(ES2TypeManager.GetES2Type(typeof(TKey)), ES2TypeManager.GetES2Type(typeof(TValue)));
	}

	public List<T> ReadList<T>()
	{
		return this.formatReader.ReadList<T>(ES2TypeManager.GetES2Type(typeof(T)));
	}

	public HashSet<T> ReadHashSet<T>()
	{
		return this.formatReader.ReadHashSet<T>(ES2TypeManager.GetES2Type(typeof(T)));
	}

	public Queue<T> ReadQueue<T>()
	{
		return this.formatReader.ReadQueue<T>(ES2TypeManager.GetES2Type(typeof(T)));
	}

	public Stack<T> ReadStack<T>()
	{
		return this.formatReader.ReadStack<T>(ES2TypeManager.GetES2Type(typeof(T)));
	}

	/// <summary>
	/// The keys passed to ReadHeader describe the expected type, built the same way
	/// ES2Writer.Write&lt;T&gt;(param, tag) builds them from the value's type.
	/// </summary>
	public T Read<T>(string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatReader.ReadHeader(ES2Keys.KeysFromES2Type(type), tag);
		return this.formatReader.Read<T>(type);
	}

	public void Read<T>(string tag, T c) where T : Component
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatReader.ReadHeader(ES2Keys.KeysFromES2Type(type), tag);
		this.formatReader.Read<T>(type, c);
	}

	public T[] ReadArray<T>(string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatReader.ReadHeader(ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeArray), tag);
		return this.formatReader.ReadArray<T>(type);
	}

	public void ReadArray<T>(string tag, T[] c) where T : Component
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatReader.ReadHeader(ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeArray), tag);
		this.formatReader.ReadArray<T>(type, c);
	}

	/// <summary>
	/// Uses the same TypeArray key as one-dimensional arrays, matching how ES2Writer tags a 2D
	/// array.
	/// </summary>
	public T[,] Read2DArray<T>(string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatReader.ReadHeader(ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeArray), tag);
		return this.formatReader.Read2DArray<T>(type);
	}

	public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>(string tag)
	{
		ES2Type keyType = ES2TypeManager.GetES2Type(typeof(TKey));
		ES2Type valueType = ES2TypeManager.GetES2Type(typeof(TValue));
		this.formatReader.ReadHeader(ES2Keys.KeysFromES2Type(keyType, valueType, ES2Keys.Key.TypeDictionary), tag);
		return this.formatReader.ReadDictionary<TKey, TValue>(keyType, valueType);
	}

	public List<T> ReadList<T>(string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatReader.ReadHeader(ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeList), tag);
		return this.formatReader.ReadList<T>(type);
	}

	public HashSet<T> ReadHashSet<T>(string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatReader.ReadHeader(ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeHashSet), tag);
		return this.formatReader.ReadHashSet<T>(type);
	}

	public Queue<T> ReadQueue<T>(string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatReader.ReadHeader(ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeQueue), tag);
		return this.formatReader.ReadQueue<T>(type);
	}

	public Stack<T> ReadStack<T>(string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatReader.ReadHeader(ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeStack), tag);
		return this.formatReader.ReadStack<T>(type);
	}

	/// <summary>
	/// Checks the tag held in settings.
	/// </summary>
	public bool TagExists()
	{
		return this.formatReader.TagExists(this.settings.tag);
	}

	public bool TagExists(string tag)
	{
		return this.formatReader.TagExists(tag);
	}

	public string[] GetTags()
	{
		return this.formatReader.GetTags();
	}

	/// <summary>
	/// Passes the caller's formatWriter through; ES2Writer.Rename and Delete call these with their
	/// own writer.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool RenameTag(string oldTag, string newTag, ES2FormatWriter formatWriter)
	{
		return this.formatReader.RenameTag(oldTag, newTag, formatWriter);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool DeleteTag(string tag, ES2FormatWriter formatWriter)
	{
		return this.formatReader.DeleteTag(tag, formatWriter);
	}

	#region 'Create' methods.

	public static ES2Reader Create(string identifier)
	{
		return ES2Reader.Create(new ES2Settings(identifier));
	}

	/// <summary>
	/// Builds settings for identifier from the given settings through Clone before choosing a
	/// reader.
	/// </summary>
	public static ES2Reader Create(string identifier, ES2Settings settings)
	{
		return ES2Reader.Create(settings.Clone(identifier));
	}

	/// <summary>
	/// Returns null after logging when the path is a URL, and also when the save location matches
	/// none of the three branches.
	/// </summary>
	public static ES2Reader Create(ES2Settings settings)
	{
		if (settings.filenameData.IsURL())
		{
			Debug.LogError("Easy Save 2 Error: Please use the ES2Web class to download using a URL.");
		}
		else
		{
			if (settings.saveLocation == ES2Settings.SaveLocation.Resources)
			{
				return new ES2ResourcesReader(settings);
			}

			if (settings.saveLocation == ES2Settings.SaveLocation.PlayerPrefs)
			{
				return new ES2PlayerPrefsReader(settings);
			}

			if (settings.saveLocation == ES2Settings.SaveLocation.File)
			{
				// Web player builds can't load from file, so the data is read from PlayerPrefs
				// with the same settings.
				if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
				{
					Debug.LogError ("Easy Save 2 Error: You cannot load from file on this platform. Loading from PlayerPrefs instead.");
					return new ES2PlayerPrefsReader(settings);
				}
				return new ES2FileReader(settings);
			}
		}
			
		return null;
	}

	#endregion

	/// <summary>
	/// Disposes only the formatReader; the stream field isn't touched here.
	/// </summary>
	public void Dispose()
	{
		this.formatReader.Dispose();
	}
}
