#:package MessagePack@2.5.307
// Makes the master-data files the game loads from their JSON sources.
//
//   dotnet run build/make-data.cs [RESOURCES_FOLDER]      (default: Resources next to build/)
//
// For every Def/<TypeName>.json.txt (a JSON list of rows, the form DefManager's JSON path reads)
// it writes Def/<TypeName>.def.bytes: the same rows as msgpack, the form
// DefManager.LoadFromExternalResources and the Def bundles hold. Objects become maps with string
// keys, arrays arrays, whole numbers integers, other numbers doubles; strings, booleans and null
// stay as they are. It also writes Def/index.bytes, the msgpack asset index of the "Def" folder
// (President.Assets.AssetIndex: one entry per table, version 1 and the MD5 of its .def.bytes).
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using MessagePack;

var resources = args.Length > 0 ? args[0] : Path.Combine(AppContext.GetData("EntryPointFileDirectoryPath") as string ?? "build", "..", "Resources");
var defFolder = Path.Combine(resources, "Def");
var sources = Directory.GetFiles(defFolder, "*.json.txt").OrderBy(x => x, StringComparer.Ordinal).ToList();
if (sources.Count == 0)
{
	Console.Error.WriteLine("no Def/*.json.txt under " + Path.GetFullPath(resources));
	return 1;
}

var index = new List<(string id, string hash)>();
foreach (var source in sources)
{
	var name = Path.GetFileName(source);
	name = name.Substring(0, name.Length - ".json.txt".Length);
	using var document = JsonDocument.Parse(File.ReadAllText(source), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
	if (document.RootElement.ValueKind != JsonValueKind.Array)
	{
		Console.Error.WriteLine(source + ": the rows must be a JSON list");
		return 1;
	}
	var bytes = Pack((ref MessagePackWriter w) => Write(ref w, document.RootElement));
	File.WriteAllBytes(Path.Combine(defFolder, name + ".def.bytes"), bytes);
	index.Add((name, Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant()));
	Console.WriteLine(name + ": " + document.RootElement.GetArrayLength() + " rows");
}

File.WriteAllBytes(Path.Combine(defFolder, "index.bytes"), Pack((ref MessagePackWriter w) =>
{
	w.WriteMapHeader(1);
	w.Write("entries");
	w.WriteArrayHeader(index.Count);
	foreach (var (id, hash) in index)
	{
		w.WriteMapHeader(5);
		w.Write("id"); w.Write(id);
		w.Write("androidVersion"); w.Write(1);
		w.Write("androidHash"); w.Write(hash);
		w.Write("iosVersion"); w.Write(1);
		w.Write("iosHash"); w.Write(hash);
	}
}));
Console.WriteLine("index: " + index.Count + " entries");
return 0;

static byte[] Pack(WriteAction write)
{
	var buffer = new ArrayBufferWriter<byte>();
	var writer = new MessagePackWriter(buffer);
	write(ref writer);
	writer.Flush();
	return buffer.WrittenSpan.ToArray();
}

static void Write(ref MessagePackWriter writer, JsonElement e)
{
	switch (e.ValueKind)
	{
		case JsonValueKind.Object:
			writer.WriteMapHeader(e.EnumerateObject().Count());
			foreach (var p in e.EnumerateObject())
			{
				writer.Write(p.Name);
				Write(ref writer, p.Value);
			}
			break;
		case JsonValueKind.Array:
			writer.WriteArrayHeader(e.GetArrayLength());
			foreach (var x in e.EnumerateArray())
			{
				Write(ref writer, x);
			}
			break;
		case JsonValueKind.String:
			writer.Write(e.GetString());
			break;
		case JsonValueKind.Number:
			if (e.TryGetInt64(out var l))
			{
				writer.Write(l);
			}
			else
			{
				writer.Write(e.GetDouble());
			}
			break;
		case JsonValueKind.True:
			writer.Write(true);
			break;
		case JsonValueKind.False:
			writer.Write(false);
			break;
		default:
			writer.WriteNil();
			break;
	}
}

delegate void WriteAction(ref MessagePackWriter writer);
