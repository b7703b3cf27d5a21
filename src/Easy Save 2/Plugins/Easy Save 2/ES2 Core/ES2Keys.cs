using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
public static class ES2Keys
{
	// The first key of a collection's header; the keys of its types follow.
	public enum Key : byte
	{
		TypeArray = 250,
		TypeDictionary,
		TypeList,
		TypeHashSet,
		TypeQueue,
		TypeStack
	}

	public static byte[] KeysFromES2Type(ES2Type type)
	{
		return new byte[] { type.key };
	}

	public static byte[] KeysFromES2Type(ES2Type type, Key collectionKey)
	{
		return new byte[] { (byte)collectionKey, type.key };
	}

	public static byte[] KeysFromES2Type(ES2Type keyType, ES2Type valueType, Key collectionKey)
	{
		return new byte[] { (byte)collectionKey, keyType.key, valueType.key };
	}
}
