/*
 * xUnit tests that run the save API end to end on temp files, in-memory PlayerPrefs and a
 * Resources folder in the working directory. Most save through ES2Writer, read back through
 * ES2Reader or ES2MemoryReader, and check values, tag order or file length; helpers make fresh
 * file names, capture logged errors and save tags a, b and c. Types a test adds to
 * ES2TypeManager.types stay registered for later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// PlayerPrefs, Application.platform and the error output are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game's own Component and its ES2Type.
public class Player : Component
{
	public int health;
	public string name;
}

public class ES2_Player : ES2Type
{
	public ES2_Player()
	{
		// Differs from the built-in keys 1 to 4, so a Player entry never passes ReadHeader as one
		// of them.
		this.key = 100;
		this.type = typeof(Player);
	}

	public override void Write(object data, ES2BinaryWriter writer)
	{
		writer.writer.Write(((Player)data).health);
		writer.writer.Write(((Player)data).name);
	}

	public override object Read(ES2BinaryReader reader)
	{
		Player player = GetOrCreate<Player>();
		// Fills the new Player through the self-assigning overload, so the fields are read in one
		// place only, in Write's order.
		this.Read(reader, player);
		return player;
	}

	public override void Read(ES2BinaryReader reader, Component c)
	{
		((Player)c).health = reader.reader.ReadInt32();
		((Player)c).name = reader.reader.ReadString();
	}
}

public class ES2Tests
{
	private static string NewFile()
	{
		return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
	}

	// What the action logs as an error or warning.
	private static string Logged(Action action)
	{
		// Restored in finally so that a failing action doesn't keep capturing later output.
		TextWriter error = Console.Error;
		var log = new StringWriter();
		Console.SetError(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetError(error);
		}
		return log.ToString();
	}

	/// <summary>
	/// Saves int 1, string "b" and float 0 under a, b and c, in that order; the identifier may
	/// carry a tag as well as the path.
	/// </summary>
	private static void SaveABC(string identifier, ES2Settings settings)
	{
		ES2Writer writer = ES2Writer.Create(identifier, settings);
		writer.Write(1, "a");
		writer.Write("b", "b");
		writer.Write(0f, "c");
		writer.Save();
	}

	[Fact]
	public void SavesAndLoadsTaggedValuesInAFile()
	{
		string file = NewFile();
		// The identifier's tag does not limit what is written: all four tags are read back, in
		// another order than written, since lookup goes by name.
		ES2Writer writer = ES2Writer.Create(file + "?tag=score");
		writer.Write(42, "score");
		writer.Write(0.5f, "volume");
		writer.Write(false, "musicOn");
		writer.Write("Ada", "name");
		writer.Save();

		ES2Reader reader = ES2Reader.Create(file);
		Assert.Equal("Ada", reader.Read<string>("name"));
		Assert.False(reader.Read<bool>("musicOn"));
		Assert.Equal(42, reader.Read<int>("score"));
		Assert.Equal(0.5f, reader.Read<float>("volume"));
	}

	[Fact]
	public void ReadingAMissingTagOrAnotherTypeFailsWithAnError()
	{
		string file = NewFile();
		SaveABC(file, new ES2Settings());
		ES2Reader reader = ES2Reader.Create(file);
		// x is in no entry, so ReadHeader throws KeyNotFoundException.
		Assert.Contains("'x' does not exist", Logged(() => Assert.ThrowsAny<Exception>(() => reader.Read<int>("x"))));
		// b was saved with the string key 4, but int asks for key 1.
		Assert.Contains("'b' was saved as another type", Logged(() => Assert.ThrowsAny<Exception>(() => reader.Read<int>("b"))));
		// An int array asks for keys {250, 1}, while a holds just {1}.
		Assert.Contains("'a' was saved as another type", Logged(() => Assert.ThrowsAny<Exception>(() => reader.ReadArray<int>("a"))));
		// Double has no ES2Type, so the lookup logs and returns null; the test asks only for some
		// exception.
		Assert.Contains("System.Double is not supported", Logged(() => Assert.ThrowsAny<Exception>(() => reader.Read<double>("a"))));
	}

	[Fact]
	public void SavesCollectionsUnderTags()
	{
		string file = NewFile();
		ES2Writer writer = ES2Writer.Create(file);
		writer.Write(new int[] { 1, 2, 3 }, "array");
		writer.Write(new float[,] { { 1, 2, 3 }, { 4, 5, 6 } }, "2d");
		writer.Write(new Dictionary<string, int> { { "x", 1 }, { "y", 2 } }, "dictionary");
		writer.Write(new List<string> { "p", "q" }, "list");
		writer.Write(new HashSet<int> { 5, 6 }, "hashSet");
		writer.Write(new Queue<string>(new string[] { "first", "second" }), "queue");
		writer.Write(new Stack<int>(new int[] { 1, 2, 3 }), "stack");
		writer.Write(new List<int>(), "empty");
		writer.Save();

		ES2Reader reader = ES2Reader.Create(file);
		Assert.Equal(new int[] { 1, 2, 3 }, reader.ReadArray<int>("array"));
		Assert.Equal(new float[,] { { 1, 2, 3 }, { 4, 5, 6 } }, reader.Read2DArray<float>("2d"));
		Assert.Equal(new Dictionary<string, int> { { "x", 1 }, { "y", 2 } }, reader.ReadDictionary<string, int>("dictionary"));
		Assert.Equal(new List<string> { "p", "q" }, reader.ReadList<string>("list"));
		Assert.Equal(new HashSet<int> { 5, 6 }, reader.ReadHashSet<int>("hashSet"));
		Assert.Equal("first", reader.ReadQueue<string>("queue").Dequeue());
		// The stack {1, 2, 3} has 3 on top and is written 3, 2, 1; ReadStack reverses that and
		// pushes 1, 2, 3, so ToArray again gives 3, 2, 1.
		Assert.Equal(new int[] { 3, 2, 1 }, reader.ReadStack<int>("stack").ToArray());
		Assert.Empty(reader.ReadList<int>("empty"));
	}

	[Fact]
	public void ReadsUntaggedDataInSequence()
	{
		string file = NewFile();
		ES2Writer writer = ES2Writer.Create(file);
		// Untagged values are read back below in the order written, with no tag to find them by.
		writer.Write(7);
		writer.Write(new string[] { "a", "b" });
		writer.Write(new int[,] { { 1 }, { 2 } });
		writer.Write(new Dictionary<int, bool> { { 1, true } });
		writer.Write(new List<int> { 4 });
		writer.Write(new HashSet<string> { "h" });
		writer.Write(new Queue<int>(new int[] { 8, 9 }));
		writer.Write(new Stack<string>(new string[] { "bottom", "top" }));
		writer.Save();
		// A second untagged save leaves the same length, so it replaces the file rather than
		// appending to it.
		long length = new FileInfo(file).Length;
		writer.Save();
		Assert.Equal(length, new FileInfo(file).Length);

		ES2Reader reader = ES2Reader.Create(file);
		Assert.Equal(7, reader.Read<int>());
		Assert.Equal(new string[] { "a", "b" }, reader.ReadArray<string>());
		Assert.Equal(new int[,] { { 1 }, { 2 } }, reader.Read2DArray<int>());
		Assert.True(reader.ReadDictionary<int, bool>()[1]);
		Assert.Equal(new List<int> { 4 }, reader.ReadList<int>());
		Assert.Contains("h", reader.ReadHashSet<string>());
		Assert.Equal(new int[] { 8, 9 }, reader.ReadQueue<int>().ToArray());
		Assert.Equal("top", reader.ReadStack<string>().Pop());
	}

	[Fact]
	public void SavingOverASaveReplacesOnlyTheTagsWrittenAgain()
	{
		string file = NewFile();
		SaveABC(file, new ES2Settings());
		// Saving the same three tags again must not grow the file: each rewritten entry replaces
		// the old one.
		long length = new FileInfo(file).Length;
		SaveABC(file, new ES2Settings());
		Assert.Equal(length, new FileInfo(file).Length);

		ES2Writer writer = ES2Writer.Create(file);
		writer.Write("new", "b");
		writer.Save();
		writer = ES2Writer.Create(file + "?tag=c");
		writer.Write(4f, "c");
		writer.Save();

		ES2Reader reader = ES2Reader.Create(file);
		// The rewritten tag is written first and the save's other tags copied after it: b, a, c
		// after the first save, then c, b, a.
		Assert.Equal(new string[] { "c", "b", "a" }, reader.GetTags());
		Assert.Equal(1, reader.Read<int>("a"));
		Assert.Equal("new", reader.Read<string>("b"));
		Assert.Equal(4f, reader.Read<float>("c"));
	}

	[Fact]
	public void TellsWhichTagsASaveHolds()
	{
		string file = NewFile();
		SaveABC(file, new ES2Settings());
		Assert.Equal(new string[] { "a", "b", "c" }, ES2Reader.Create(file).GetTags());
		Assert.True(ES2Reader.Create(file).TagExists("b"));
		Assert.False(ES2Reader.Create(file).TagExists("d"));
		Assert.True(ES2Reader.Create(file + "?tag=c").TagExists());
		Assert.False(ES2Reader.Create(file + "?tag=x").TagExists());
	}

	[Fact]
	public void RenamesATag()
	{
		string file = NewFile();
		SaveABC(file, new ES2Settings());
		ES2Writer writer = ES2Writer.Create(file);
		// Renaming keeps the entry's place, as z comes first below, and its bytes, as it still
		// reads 1.
		Assert.True(writer.Rename("a", "z"));
		writer.Save(false);
		Assert.False(ES2Writer.Create(file).Rename("x", "y"));

		ES2Reader reader = ES2Reader.Create(file);
		Assert.Equal(new string[] { "z", "b", "c" }, reader.GetTags());
		Assert.Equal(1, reader.Read<int>("z"));
		Assert.Equal("b", reader.Read<string>("b"));
	}

	[Fact]
	public void DeletesATag()
	{
		string file = NewFile();
		SaveABC(file, new ES2Settings());
		byte[] saved = File.ReadAllBytes(file);
		ES2Writer writer = ES2Writer.Create(file);
		Assert.True(writer.Delete("b"));
		writer.Save(false);
		Assert.Equal(new string[] { "a", "c" }, ES2Reader.Create(file).GetTags());
		Assert.Equal(0f, ES2Reader.Create(file).Read<float>("c"));

		writer = ES2Writer.Create(file + "?tag=c");
		Assert.True(writer.Delete());
		writer.Save(false);
		Assert.Equal(new string[] { "a" }, ES2Reader.Create(file).GetTags());

		writer = ES2Writer.Create(file);
		// Delete copies every other tag of the given stream even when the tag is missing, so
		// saving this writer puts back a, b and c from the earlier bytes; the second writer is
		// never saved.
		Assert.False(writer.Delete("x", new MemoryStream(saved)));
		Assert.True(ES2Writer.Create(file).Delete("a", new MemoryStream(saved)));
		writer.Save(false);
		Assert.Equal(new string[] { "a", "b", "c" }, ES2Reader.Create(file).GetTags());
	}

	[Fact]
	public void SavesToPlayerPrefs()
	{
		var settings = new ES2Settings();
		settings.saveLocation = ES2Settings.SaveLocation.PlayerPrefs;
		string key = Guid.NewGuid().ToString();
		SaveABC(key, settings);
		ES2Writer writer = ES2Writer.Create(settings.Clone(key));
		writer.Write(false, "a");
		writer.Save();

		ES2Reader reader = ES2Reader.Create(key, settings);
		Assert.True(PlayerPrefs.HasKey(key) && !File.Exists(key));
		Assert.False(reader.Read<bool>("a"));
		Assert.Equal("b", reader.Read<string>("b"));
		Assert.Equal(0f, reader.Read<float>("c"));
	}

	[Fact]
	public void WebPlayerSavesFilesToPlayerPrefs()
	{
		string file = NewFile();
		// A web player is expected to log a warning, keep the file's data in PlayerPrefs under its
		// path and still load it, leaving no file.
		Application.platform = RuntimePlatform.WindowsWebPlayer;
		try
		{
			Assert.Contains("cannot save to file", Logged(() => SaveABC(file, new ES2Settings())));
			Assert.Contains("cannot load from file", Logged(() => Assert.Equal(1, ES2Reader.Create(file).Read<int>("a"))));
		}
		finally
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
		Assert.False(File.Exists(file));
		Assert.True(PlayerPrefs.HasKey(file));
	}

	[Fact]
	public void LoadsFromResources()
	{
		string name = Guid.NewGuid().ToString();
		Directory.CreateDirectory("Resources");
		// Written as a plain file under Resources in the working directory, where Resources.Load
		// here looks for <name>.bytes.
		SaveABC(Path.Combine("Resources", name + ".bytes"), new ES2Settings());
		var settings = new ES2Settings();
		settings.saveLocation = ES2Settings.SaveLocation.Resources;

		// ChangeExtension turns "<name>.bytes" into the Resources name "<name>", and
		// Resources.Load adds ".bytes" back under Resources.
		Assert.Equal("b", ES2Reader.Create(name + ".bytes", settings).Read<string>("b"));
		Assert.Contains("extension '.bytes'", Logged(() => ES2Reader.Create(name + ".txt", settings)));
		Assert.Contains("may not save to Resources", Logged(() => Assert.Null(ES2Writer.Create(name + ".bytes", settings))));
	}

	[Fact]
	public void ReadsFromMemoryAndCopiesRawBytes()
	{
		string file = NewFile();
		SaveABC(file, new ES2Settings());
		// ReadRaw is expected to give the file's exact bytes, which ES2MemoryReader then reads by
		// tag with or without settings.
		byte[] bytes = ES2Reader.Create(file).ReadRaw();
		Assert.Equal(File.ReadAllBytes(file), bytes);
		Assert.Equal(1, new ES2MemoryReader(bytes).Read<int>("a"));
		Assert.Equal("b", new ES2MemoryReader(bytes, new ES2Settings()).Read<string>("b"));

		string copy = NewFile();
		ES2Writer writer = ES2Writer.Create(copy);
		writer.WriteRaw(bytes);
		writer.Save();
		Assert.Equal(0f, ES2Reader.Create(copy).Read<float>("c"));
	}

	[Fact]
	public void LoadsComponents()
	{
		ES2TypeManager.types[typeof(Player)] = new ES2_Player();
		string file = NewFile();
		ES2Writer writer = ES2Writer.Create(file);
		writer.Write(new Player { health = 5, name = "one" }, "player");
		writer.Write(new Player[] { new Player { health = 6, name = "two" } }, "players");
		writer.Save();
		writer = ES2Writer.Create(NewFile());
		writer.Write(new Player { health = 7, name = "three" });
		writer.Write(new Player[] { new Player { health = 8, name = "four" } });
		writer.Save();

		ES2Reader reader = ES2Reader.Create(file);
		var player = new Player();
		// Self-assigning loads fill the given player in place; the array read then overwrites it
		// with health 6 and name "two".
		reader.Read<Player>("player", player);
		Assert.Equal("one", player.name);
		reader.ReadArray<Player>("players", new Player[] { player });
		Assert.Equal(6, player.health);
		// Without a target the ES2Type makes a new Player, so the name read is "one" again.
		Assert.Equal("one", reader.Read<Player>("player").name);

		reader = ES2Reader.Create(writer.settings.filenameData.filePath);
		reader.Read<Player>(player);
		Assert.Equal(7, player.health);
		reader.ReadArray<Player>(new Player[] { player });
		Assert.Equal("four", player.name);
	}

	[Fact]
	public void SelfAssigningLoadOfABuiltInTypeIsReported()
	{
		// Component is mapped to ES2_int, whose key 1 matches a's, so the header check passes and
		// the load reaches ES2_int, which has no self-assigning Read of its own.
		ES2TypeManager.types[typeof(Component)] = new ES2_int();
		string file = NewFile();
		SaveABC(file, new ES2Settings());
		var component = new Component();
		Assert.Contains("Self-Assigning Load is not supported on Types of System.Int32", Logged(() => ES2Reader.Create(file).Read<Component>("a", component)));
	}

	[Fact]
	public void LowMemoryGivesTheSameData()
	{
		string file = NewFile();
		SaveABC(file, new ES2Settings());
		var settings = new ES2Settings();
		settings.optimizeMode = ES2Settings.OptimizeMode.LowMemory;
		// A 3-byte buffer is smaller than any entry here, yet the file must match the HighSpeed
		// one byte for byte.
		settings.bufferSize = 3;
		string lowMemoryFile = NewFile();
		SaveABC(lowMemoryFile, settings);
		Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(lowMemoryFile));
		using (ES2Reader reader = ES2Reader.Create(lowMemoryFile, settings))
		{
			Assert.IsType<FileStream>(reader.stream);
			Assert.Equal("b", reader.Read<string>("b"));
		}
	}

	[Fact]
	public void RefusesURLs()
	{
		// URLs are refused with a pointer to ES2Web, and Create returns null.
		Assert.Contains("ES2Web class to download", Logged(() => Assert.Null(ES2Reader.Create("http://example.com/save.txt"))));
		Assert.Contains("ES2Web class to upload", Logged(() => Assert.Null(ES2Writer.Create("https://example.com/save.txt"))));
	}
}
