/*
 * Base for per-type serializers: subclasses implement Write and may override either Read form,
 * whose defaults log an error, with the value-returning one giving null. GetOrCreate returns a T
 * on a new GameObject, adding one when it is missing.
 */
using System;
using UnityEngine;
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
public abstract class ES2Type
{
	public byte key;

	public Type type;

	protected ES2Type()
	{
	}

	public abstract void Write(object data, ES2BinaryWriter writer);

	public virtual object Read(ES2BinaryReader reader)
	{
		Debug.LogError("This Load method is not supported on Types of " + type + ". Try a self-assigning Load method instead");
		return null;
	}

	public virtual void Read(ES2BinaryReader reader, Component c)
	{
		Debug.LogError ("Self-Assigning Load is not supported on Types of " + type + ".");
	}

	#region Instantiation
	public static T GetOrCreate<T>() where T : Component
	{
		var gameObject = new GameObject();
		T t = gameObject.GetComponent<T>();
		if (t == null)
		{
			t = gameObject.AddComponent<T>();
		}
		return t;
	}
	#endregion
}
