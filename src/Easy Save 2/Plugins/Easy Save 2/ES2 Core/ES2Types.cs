// The built-in types, each with its own key.
public sealed class ES2_int : ES2Type
{
	public ES2_int()
	{
		// Saved in every header and matched by ReadHeader, so changing a key makes earlier saves
		// fail as "saved as another type".
		this.key = 1;
		this.type = typeof(int);
	}

	public override void Write(object data, ES2BinaryWriter writer)
	{
		// Unboxing needs exactly a boxed int; a boxed long or short throws InvalidCastException.
		writer.writer.Write((int)data);
	}

	public override object Read(ES2BinaryReader reader)
	{
		// Four bytes, little-endian, as BinaryWriter wrote them.
		return reader.reader.ReadInt32();
	}
}

public sealed class ES2_float : ES2Type
{
	public ES2_float()
	{
		this.key = 2;
		this.type = typeof(float);
	}

	public override void Write(object data, ES2BinaryWriter writer)
	{
		writer.writer.Write((float)data);
	}

	public override object Read(ES2BinaryReader reader)
	{
		return reader.reader.ReadSingle();
	}
}

public sealed class ES2_bool : ES2Type
{
	public ES2_bool()
	{
		this.key = 3;
		this.type = typeof(bool);
	}

	public override void Write(object data, ES2BinaryWriter writer)
	{
		writer.writer.Write((bool)data);
	}

	public override object Read(ES2BinaryReader reader)
	{
		return reader.reader.ReadBoolean();
	}
}

public sealed class ES2_string : ES2Type
{
	public ES2_string()
	{
		this.key = 4;
		this.type = typeof(string);
	}

	public override void Write(object data, ES2BinaryWriter writer)
	{
		// BinaryWriter throws ArgumentNullException on a null string, so null can't be saved as
		// one.
		writer.writer.Write((string)data);
	}

	public override object Read(ES2BinaryReader reader)
	{
		return reader.reader.ReadString();
	}
}
