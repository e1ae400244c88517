/*
 * Each test gets a fresh temporary folder, which the constructor installs as the engine's data
 * path before resetting the engine; Dispose resets the engine again and deletes the folder. The
 * tests write with FileIO's save methods and read back with the matching loaders, and they check
 * that missing files give null instead of throwing. Saved text is then passed through JsonIO's
 * parser and getters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// FileIO's binary (BinaryFormatter) and text round trips under persistentDataPath, and JsonIO's
// file helpers over it.
[Collection("Engine")]
public class FileIOTests : IDisposable
{
	/// <summary>
	/// A new GUID for each test instance keeps one test from reading files that another left
	/// behind. The "N" format gives the hex digits without dashes.
	/// </summary>
	readonly string _dataPath = Path.Combine(Path.GetTempPath(), "g1fileio_" + Guid.NewGuid().ToString("N"));

	public FileIOTests()
	{
		Directory.CreateDirectory(_dataPath);
		// The data path is assigned before Reset, so the reset is done with this folder as the
		// data path.
		EngineHost.DataPath = _dataPath;
		EngineHost.Reset();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		// Only IOException is swallowed, so a folder that cannot be deleted does not fail the
		// test. Any other exception still surfaces.
		try { Directory.Delete(_dataPath, true); } catch (IOException) { }
	}

	[Fact]
	public void BinaryRoundTripsCreateFoldersAndMissingFilesGiveDefault()
	{
		byte[] png = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
		// The EN subfolder does not exist yet, so this save has to create the folders on the way.
		string path = Application.persistentDataPath + "/" + Define.server_prefix + "EN/notice_1.png";
		FileIO.SaveBinary(png, path);
		Assert.Equal(png, FileIO.LoadBinary<byte[]>(path));

		List<int> list = new List<int> { 3, 1, 4 };
		FileIO.SaveBinary(list, Application.persistentDataPath + "/bin", "list.dat");
		Assert.Equal(list, FileIO.LoadBinary<List<int>>(Application.persistentDataPath + "/bin", "list.dat"));

		// The lower-case pair takes only a file name, with no folder argument.
		FileIO.saveBinary("hello", "greeting.dat");
		Assert.Equal("hello", FileIO.loadBinary<string>("greeting.dat"));

		// A missing file gives null for both reference types, for either naming style.
		Assert.Null(FileIO.LoadBinary<byte[]>(Application.persistentDataPath + "/missing.png"));
		Assert.Null(FileIO.loadBinary<string>("missing.dat"));
	}

	[Fact]
	public void TextRoundTrips()
	{
		Assert.True(FileIO.SaveTextFile(null, "note", "first line", ".txt"));
		// Trailing line endings are trimmed because the text may be read back with a newline after
		// it.
		Assert.Equal("first line", FileIO.LoadTextFile(null, "note", ".txt").TrimEnd('\r', '\n'));

		// The second part starts with a slash, and the expected result has a single separator
		// between the two parts.
		string full = FileIO.PathCombine(Application.persistentDataPath, "/stream.txt");
		Assert.Equal(Application.persistentDataPath + "/stream.txt", full);
		// Non-ASCII text is used so the round trip also checks the encoding.
		Assert.True(FileIO.SaveFileStream("한글 text", full));
		Assert.Equal("한글 text", FileIO.loadFileStream(full).TrimEnd('\r', '\n'));
		Assert.Null(FileIO.loadFileStream(Application.persistentDataPath + "/none.txt"));

		// A text saved in a subfolder is read back from that subfolder.
		Assert.True(FileIO.SaveTextFile("maps", "note", "in maps", ".txt"));
		Assert.Equal("in maps", FileIO.LoadTextFile("maps", "note", ".txt").TrimEnd('\r', '\n'));
		// The root note is read again after the subfolder save, which shows that the two files
		// with the same name are kept apart.
		Assert.Equal("first line", FileIO.LoadTextFile(null, "note", ".txt").TrimEnd('\r', '\n'));

		// A map saved as JSON text reads back through JsonIO.
		Assert.True(JsonIO.SaveJsonString(null, "my_stage", "{\"header\": {\"version\": 2, \"length\": 40}}"));
		// Called without an extension, LoadTextFile finds what SaveJsonString wrote under the same
		// name.
		LitJson.JsonData data = JsonIO.getTextToJsonData(FileIO.LoadTextFile(null, "my_stage"));
		Assert.Equal(40, JsonIO.getIntValue(JsonIO.getJsonData(data, "header"), "length"));

		// Keys and values are paired by index into an object under "counts", so "b" maps to 2.
		string keyed = JsonIO.MakeIntArrayToJson(new object[] { "a", "b" }, new object[] { 1, 2 }, "counts");
		Assert.Equal(2, JsonIO.getIntValue(JsonIO.getJsonData(JsonIO.getTextToJsonData(keyed), "counts"), "b"));
	}
}
