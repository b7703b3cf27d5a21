/*
 * Maps each .NET type to the ES2Type that writes and reads it; for a type with no entry the lookup
 * logs an error and returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ES2TypeManager
{
	// A game adds an ES2Type of its own here.
	public static Dictionary<Type, ES2Type> types = new Dictionary<Type, ES2Type>
	{
		{ typeof(int), new ES2_int() },
		{ typeof(float), new ES2_float() },
		{ typeof(bool), new ES2_bool() },
		{ typeof(string), new ES2_string() }
	};

	public static ES2Type GetES2Type(Type type)
	{
		ES2Type es2Type;
		if (!types.TryGetValue(type, out es2Type))
		{
			Debug.LogError("Easy Save 2 Error: The type " + type + " is not supported. Add an ES2Type for it to ES2TypeManager.types.");
		}
		return es2Type;
	}
}
