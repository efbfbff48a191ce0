// Stand-in part of the game server: reads the AMF3 bodies the client sends into plain Amf3Arrays (objects, externalized ones too, become arrays of their members), with no game type made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Amf;

internal sealed class AmfRequestReader
{
	private Stream _stream;
	private List<string> _strings = new List<string>();
	private List<object> _objects = new List<object>();
	private List<object[]> _traits = new List<object[]>();

	public AmfRequestReader(Stream stream)
	{
		_stream = stream;
	}

	public object Read()
	{
		byte marker = ReadByte();
		switch (marker)
		{
			case 0x00:
			case 0x01:
				return null;
			case 0x02:
				return false;
			case 0x03:
				return true;
			case 0x04:
				{
					int v = ReadU29();
					return (v & 0x10000000) != 0 ? v - 0x20000000 : v;
				}
			case 0x05:
				return ReadDouble();
			case 0x06:
				return ReadString();
			case 0x07:
			case 0x0B:
				{
					int h = ReadU29();
					if ((h & 1) == 0)
						return _objects[h >> 1];
					string xml = Encoding.UTF8.GetString(ReadBytes(h >> 1));
					_objects.Add(xml);
					return xml;
				}
			case 0x08:
				{
					int h = ReadU29();
					if ((h & 1) == 0)
						return _objects[h >> 1];
					double d = ReadDouble();
					_objects.Add(d);
					return d;
				}
			case 0x09:
				return ReadArray();
			case 0x0A:
				return ReadObject();
			case 0x0C:
				{
					int h = ReadU29();
					if ((h & 1) == 0)
						return _objects[h >> 1];
					byte[] bytes = ReadBytes(h >> 1);
					_objects.Add(bytes);
					return bytes;
				}
		}
		throw new FormatException("Unsupported AMF3 marker " + marker);
	}

	private Amf3Array ReadArray()
	{
		int h = ReadU29();
		if ((h & 1) == 0)
			return (Amf3Array)_objects[h >> 1];
		Amf3Array array = new Amf3Array();
		_objects.Add(array);
		for (string key = ReadString(); key.Length != 0; key = ReadString())
			array.AssociativeArray[key] = Read();
		int count = h >> 1;
		for (int i = 0; i < count; i++)
			array.DenseArray.Add(Read());
		return array;
	}

	private object ReadObject()
	{
		int h = ReadU29();
		if ((h & 1) == 0)
			return _objects[h >> 1];
		object[] traits;
		if ((h & 2) == 0)
		{
			traits = _traits[h >> 2];
		}
		else
		{
			bool externalizable = (h & 4) != 0;
			bool dynamic = (h & 8) != 0;
			int sealedCount = h >> 4;
			string className = ReadString();
			List<string> members = new List<string>();
			for (int i = 0; i < sealedCount; i++)
				members.Add(ReadString());
			traits = new object[] { externalizable, dynamic, members };
			_traits.Add(traits);
		}
		int index = _objects.Count;
		Amf3Array result = new Amf3Array();
		_objects.Add(result);
		if ((bool)traits[0])
		{
			object body = Read();
			Amf3Array inner = body as Amf3Array;
			if (inner == null)
			{
				_objects[index] = body;
				return body;
			}
			foreach (KeyValuePair<string, object> pair in inner.AssociativeArray)
				result.AssociativeArray[pair.Key] = pair.Value;
			result.DenseArray.AddRange(inner.DenseArray);
			return result;
		}
		foreach (string name in (List<string>)traits[2])
			result.AssociativeArray[name] = Read();
		if ((bool)traits[1])
		{
			for (string key = ReadString(); key.Length != 0; key = ReadString())
				result.AssociativeArray[key] = Read();
		}
		return result;
	}

	private string ReadString()
	{
		int h = ReadU29();
		if ((h & 1) == 0)
			return _strings[h >> 1];
		int length = h >> 1;
		if (length == 0)
			return string.Empty;
		string s = Encoding.UTF8.GetString(ReadBytes(length));
		_strings.Add(s);
		return s;
	}

	private double ReadDouble()
	{
		byte[] bytes = ReadBytes(8);
		if (BitConverter.IsLittleEndian)
			Array.Reverse(bytes);
		return BitConverter.ToDouble(bytes, 0);
	}

	private int ReadU29()
	{
		int result = 0;
		for (int i = 0; i < 3; i++)
		{
			byte b = ReadByte();
			if ((b & 0x80) == 0)
				return (result << 7) | b;
			result = (result << 7) | (b & 0x7F);
		}
		return (result << 8) | ReadByte();
	}

	private byte ReadByte()
	{
		int b = _stream.ReadByte();
		if (b < 0)
			throw new EndOfStreamException("AMF3 data ends too early");
		return (byte)b;
	}

	private byte[] ReadBytes(int count)
	{
		byte[] bytes = new byte[count];
		int done = 0;
		while (done < count)
		{
			int n = _stream.Read(bytes, done, count - done);
			if (n <= 0)
				throw new EndOfStreamException("AMF3 data ends too early");
			done += n;
		}
		return bytes;
	}
}
