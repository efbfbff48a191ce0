// Stand-in part of the game server: the data deploy (meta.amf3, the data file and the language file), written as AMF3 at run time from the catalogue JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Amf;

internal sealed class GameServerDeploy
{
	public const string DATA_FILE = "data.amf3";
	public const string LANG = "en";
	public const string LANG_FILE = "lang_en.amf3";

	public string version = "1.0.0";
	public Amf3Array catalogue = new Amf3Array();
	public Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	public DateTime sourceTime = DateTime.MinValue;

	// Builds the deploy from the catalogue {"table": [ {"column": value, ...}, ... ], ...}; a missing file gives an empty catalogue.
	public static GameServerDeploy Build(string cataloguePath, string initSalt)
	{
		GameServerDeploy deploy = new GameServerDeploy();
		Amf3Array data = new Amf3Array();
		Amf3Array lang = new Amf3Array();
		if (!string.IsNullOrEmpty(cataloguePath) && File.Exists(cataloguePath))
		{
			deploy.sourceTime = File.GetLastWriteTimeUtc(cataloguePath);
			deploy.version = "1." + deploy.sourceTime.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "." + int.Parse(deploy.sourceTime.ToString("HHmmss", CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(cataloguePath)))
			{
				foreach (JsonProperty table in doc.RootElement.EnumerateObject())
				{
					Amf3Array rows = new Amf3Array();
					if (table.Value.ValueKind == JsonValueKind.Array)
					{
						int index = 0;
						foreach (JsonElement row in table.Value.EnumerateArray())
						{
							Amf3Array amfRow = ToAmf(row) as Amf3Array;
							if (amfRow == null)
								continue;
							object id;
							string key = amfRow.AssociativeArray.TryGetValue("id", out id) && id != null ? Convert.ToString(id, CultureInfo.InvariantCulture) : index.ToString(CultureInfo.InvariantCulture);
							if (rows.AssociativeArray.ContainsKey(key))
								key = key + "_" + index.ToString(CultureInfo.InvariantCulture);
							rows.AssociativeArray[key] = amfRow;
							index++;
						}
					}
					data.AssociativeArray[table.Name] = rows;
					deploy.catalogue.AssociativeArray[table.Name] = rows;
					// The texts go to the language file, where the client reads them.
					if (table.Name == "localization")
						lang.AssociativeArray[table.Name] = rows;
				}
			}
		}
		lang.AssociativeArray["lang"] = LANG;
		byte[] dataBytes = Write(data);
		deploy.files[DATA_FILE] = dataBytes;
		deploy.files[LANG_FILE] = Write(lang);

		Amf3Array meta = new Amf3Array();
		meta.AssociativeArray["deploy_version"] = deploy.version;
		meta.AssociativeArray["deploy_file"] = DATA_FILE;
		Amf3Array fileList = new Amf3Array();
		fileList.DenseArray.Add(DATA_FILE);
		fileList.DenseArray.Add(LANG_FILE);
		meta.AssociativeArray["files"] = fileList;
		meta.AssociativeArray["lang_default"] = LANG;
		Amf3Array langs = new Amf3Array();
		langs.DenseArray.Add(LANG);
		meta.AssociativeArray["langs"] = langs;
		// The integrity value the client checks its data file against: md5(md5(data) + salt), hex, then base64.
		string init = Convert.ToBase64String(Encoding.UTF8.GetBytes(Md5Hex(Encoding.UTF8.GetBytes(Md5Hex(dataBytes) + (initSalt ?? string.Empty)))));
		meta.AssociativeArray["init"] = init;
		deploy.files["meta.amf3"] = Write(meta);
		return deploy;
	}

	// The rows of one catalogue table, or none.
	public List<Amf3Array> Rows(string table)
	{
		List<Amf3Array> rows = new List<Amf3Array>();
		object value;
		if (catalogue.AssociativeArray.TryGetValue(table, out value) && value is Amf3Array)
		{
			foreach (KeyValuePair<string, object> pair in ((Amf3Array)value).AssociativeArray)
			{
				if (pair.Value is Amf3Array)
					rows.Add((Amf3Array)pair.Value);
			}
		}
		return rows;
	}

	public static string Md5Hex(byte[] bytes)
	{
		byte[] hash = MD5.HashData(bytes);
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
			sb.Append(b.ToString("x2", CultureInfo.InvariantCulture));
		return sb.ToString();
	}

	public static byte[] Write(object value)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			new Amf3Writer(ms).Write(value);
			return ms.ToArray();
		}
	}

	internal static object ToAmf(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				{
					Amf3Array a = new Amf3Array();
					foreach (JsonProperty p in e.EnumerateObject())
						a.AssociativeArray[p.Name] = ToAmf(p.Value);
					return a;
				}
			case JsonValueKind.Array:
				{
					Amf3Array a = new Amf3Array();
					foreach (JsonElement item in e.EnumerateArray())
						a.DenseArray.Add(ToAmf(item));
					return a;
				}
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				{
					int i;
					if (e.TryGetInt32(out i))
						return i;
					return e.GetDouble();
				}
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
		}
		return null;
	}
}
