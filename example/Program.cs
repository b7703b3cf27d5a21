using System;
using System.IO;

// The host's part: a game script that saves four values under tags to a file and loads them back.
public static class Program
{
	/// <summary>
	/// Each tagged read searches from the start of the save, so the tags can be read back in
	/// another order than they were written.
	/// </summary>
	public static void Main()
	{
		string file = Path.Combine(Path.GetTempPath(), "example.txt");

		// The tag in the identifier names the entry that Save replaces; the other three tags are
		// written here as well.
		ES2Writer writer = ES2Writer.Create(file + "?tag=score");
		writer.Write(1200, "score");
		writer.Write(0.75f, "volume");
		writer.Write(true, "musicOn");
		writer.Write("Ada", "name");
		writer.Save();

		ES2Reader reader = ES2Reader.Create(file);
		Console.WriteLine("name: " + reader.Read<string>("name"));
		Console.WriteLine("musicOn: " + reader.Read<bool>("musicOn"));
		Console.WriteLine("volume: " + reader.Read<float>("volume"));
		Console.WriteLine("score: " + reader.Read<int>("score"));
		reader.Dispose();
	}
}
