/*
 * Front end for saving: Create picks a PlayerPrefs or file writer from the settings, Write calls
 * send values to the formatWriter, and Save copies what was buffered in the stream field into a
 * storage stream and hands it to the subclass's Store. Tagged writes emit a header of tag and type
 * keys, the payload, a terminator and then the length, in that order. Rename and Delete open an
 * ES2Reader on the same settings and pass it this writer's formatWriter.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public abstract class ES2Writer : IDisposable
{
	public ES2FormatWriter formatWriter;

	public Stream stream;

	public ES2Settings settings;

	protected ES2Writer()
	{
	}

	public void WriteRaw(byte[] param)
	{
		this.formatWriter.WriteRaw(param);
	}

	/// <summary>
	/// Unlike the tagged overloads, no header, terminator or length is written here.
	/// </summary>
	public void Write<T>(T param)
	{
		this.formatWriter.Write<T>(param);
	}

	public void Write<T>(T[] param)
	{
		this.formatWriter.Write<T>(param);
	}

	public void Write<T>(T[,] param)
	{
		this.formatWriter.Write<T>(param);
	}

	public void Write<TKey, TValue>(Dictionary<TKey, TValue> param)
	{
		this.formatWriter.Write<TKey, TValue>(param);
	}

	public void Write<T>(List<T> param)
	{
		this.formatWriter.Write<T>(param);
	}

	public void Write<T>(HashSet<T> param)
	{
		this.formatWriter.Write<T>(param);
	}

	public void Write<T>(Queue<T> param)
	{
		this.formatWriter.Write<T>(param);
	}

	public void Write<T>(Stack<T> param)
	{
		this.formatWriter.Write<T>(param);
	}

	/// <summary>
	/// The ES2Type comes from the runtime type of param, so a derived instance is written with its
	/// own type's ES2Type and keys.
	/// </summary>
	public void Write<T>(T param, string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(param.GetType());
		this.formatWriter.WriteHeader(tag, ES2Keys.KeysFromES2Type(type));
		this.formatWriter.Write<T>(param, type);
		this.formatWriter.WriteTerminator();
		// WriteLength is called after the terminator, so it comes after the whole entry.
		this.formatWriter.WriteLength();
	}

	public void Write<T>(T[] param, string tag)
	{
		// The element type is taken from the runtime array type rather than from T.
		ES2Type type = ES2TypeManager.GetES2Type(param.GetType().GetElementType());
		this.formatWriter.WriteHeader(tag, ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeArray));
		this.formatWriter.Write<T>(param, type);
		this.formatWriter.WriteTerminator();
		this.formatWriter.WriteLength();
	}

	public void Write<T>(T[,] param, string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(param.GetType().GetElementType());
		this.formatWriter.WriteHeader(tag, ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeArray));
		this.formatWriter.Write<T>(param, type);
		this.formatWriter.WriteTerminator();
		this.formatWriter.WriteLength();
	}

	public void Write<TKey, TValue>(Dictionary<TKey, TValue> param, string tag)
	{
		// Collections take their ES2Types from the generic arguments, not from the runtime
		// objects.
		ES2Type keyType = ES2TypeManager.GetES2Type(typeof(TKey));
		ES2Type valueType = ES2TypeManager.GetES2Type(typeof(TValue));
		this.formatWriter.WriteHeader(tag, ES2Keys.KeysFromES2Type(keyType, valueType, ES2Keys.Key.TypeDictionary));
		this.formatWriter.Write<TKey, TValue>(param, keyType, valueType);
		this.formatWriter.WriteTerminator();
		this.formatWriter.WriteLength();
	}

	public void Write<T>(List<T> param, string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatWriter.WriteHeader(tag, ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeList));
		this.formatWriter.Write<T>(param, type);
		this.formatWriter.WriteTerminator();
		this.formatWriter.WriteLength();
	}

	public void Write<T>(HashSet<T> param, string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatWriter.WriteHeader(tag, ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeHashSet));
		this.formatWriter.Write<T>(param, type);
		this.formatWriter.WriteTerminator();
		this.formatWriter.WriteLength();
	}

	public void Write<T>(Queue<T> param, string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatWriter.WriteHeader(tag, ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeQueue));
		this.formatWriter.Write<T>(param, type);
		this.formatWriter.WriteTerminator();
		this.formatWriter.WriteLength();
	}

	public void Write<T>(Stack<T> param, string tag)
	{
		ES2Type type = ES2TypeManager.GetES2Type(typeof(T));
		this.formatWriter.WriteHeader(tag, ES2Keys.KeysFromES2Type(type, ES2Keys.Key.TypeStack));
		this.formatWriter.Write<T>(param, type);
		this.formatWriter.WriteTerminator();
		this.formatWriter.WriteLength();
	}

	public void Save()
	{
		this.Save(true);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void Save(bool checkForOverwrite)
	{
		// With checkForOverwrite, the entry under settings.tag is deleted first whenever the
		// subclass reports that an overwrite may be needed.
		if (checkForOverwrite && this.MayRequireOverwrite())
		{
			this.Delete();
		}
		using (Stream stream = this.CreateStorageStream())
		{
			// A mode other than HighSpeed or LowMemory copies nothing, but Store is still called.
			if (this.settings.optimizeMode == ES2Settings.OptimizeMode.HighSpeed)
			{
				this.WriteToStreamFast(stream);
			}
			else if (this.settings.optimizeMode == ES2Settings.OptimizeMode.LowMemory)
			{
				this.WriteToStreamLowMemory(stream);
			}
			// Store runs inside the using block, so it gets the stream before the stream is
			// disposed.
			this.Store(stream);
		}
	}

	public abstract void Store(Stream stream);

	protected abstract bool MayRequireOverwrite();

	[EditorBrowsable(EditorBrowsableState.Never)]
	protected virtual Stream CreateStorageStream()
	{
		return new MemoryStream();
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private void WriteToStreamFast(Stream writableStream)
	{
		// Only bytes before the stream's current Position are copied: after 100 bytes are written
		// Position is 100, so all 100 go out.
		byte[] bytes = (this.stream as MemoryStream).ToArray();
		writableStream.Write(bytes, 0, (int)this.stream.Position);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private void WriteToStreamLowMemory(Stream writableStream)
	{
		// Rewinds first so the copy starts at the beginning; with a bufferSize of 1024 and 2500
		// bytes, the loop writes 1024, 1024 and 452, then stops when Read returns 0.
		this.stream.Position = 0;
		byte[] buffer = new byte[this.settings.bufferSize];
		int bytesRead;
		while ((bytesRead = this.stream.Read(buffer, 0, buffer.Length)) > 0)
		{
			writableStream.Write(buffer, 0, bytesRead);
		}
	}

	/// <summary>
	/// Disposes only the formatWriter.
	/// </summary>
	public void Dispose()
	{
		this.formatWriter.Dispose();
	}

	public bool Rename(string oldTag, string newTag)
	{
		// The reader opens the stored data for the same settings and receives this writer's
		// formatWriter as the target.
		using (ES2Reader reader = ES2Reader.Create(this.settings))
		{
			return reader.RenameTag(oldTag, newTag, this.formatWriter);
		}
	}

	public bool Delete(string tag)
	{
		using (ES2Reader reader = ES2Reader.Create(this.settings))
		{
			return reader.DeleteTag(tag, this.formatWriter);
		}
	}

	/// <summary>
	/// Reads from the given stream through a new format reader instead of opening storage from
	/// settings.
	/// </summary>
	public bool Delete(string tag, Stream stream)
	{
		return ES2FormatReader.Create(this.settings, stream).DeleteTag(tag, this.formatWriter);
	}

	/// <summary>
	/// Removes the entry under settings.tag.
	/// </summary>
	public bool Delete()
	{
		return this.Delete(this.settings.tag);
	}

	#region 'Create' static methods.

	public static ES2Writer Create(string identifier)
	{
		return ES2Writer.Create(new ES2Settings(identifier));
	}

	public static ES2Writer Create(string identifier, ES2Settings settings)
	{
		return ES2Writer.Create(settings.Clone(identifier));
	}

	/// <summary>
	/// Returns null after logging for a URL or a Resources location, and also when no branch
	/// matches.
	/// </summary>
	public static ES2Writer Create(ES2Settings settings)
	{
		if (settings.filenameData.IsURL())
		{
			Debug.LogError("Easy Save 2 Error: Please use the ES2Web class to upload using a URL.");
		}
		else
		{
			if (settings.saveLocation == ES2Settings.SaveLocation.PlayerPrefs)
			{
				return new ES2PlayerPrefsWriter(settings);
			}

			if (settings.saveLocation == ES2Settings.SaveLocation.Resources)
			{
				Debug.LogError("Easy Save 2 Error: You may not save to Resources using ES2.Save. To save to Resources, create an ES2 file and place it in a Resources folder in your Unity project.");
			}
			else if (settings.saveLocation == ES2Settings.SaveLocation.File)
			{
				// Web player builds fall back to PlayerPrefs with the same settings.
				if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
				{
					Debug.LogWarning ("Easy Save 2 Error: You cannot save to file on this platform. Saving to PlayerPrefs instead.");
					return new ES2PlayerPrefsWriter(settings);
				}
				return new ES2FileWriter(settings);
			}
		}

		return null;
	}

	#endregion
}
