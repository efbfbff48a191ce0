// Stand-in for the AMF library's Amf3Parser: reads AMF3 values from a stream (AMF3 specification).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Amf
{
	public class Amf3Parser
	{
		private class Traits
		{
			public string className;
			public bool externalizable;
			public bool dynamic;
			public List<string> members = new List<string>();
		}

		private static Dictionary<string, Type> _typedArrays = new Dictionary<string, Type>();

		private Stream _stream;
		private List<string> _strings = new List<string>();
		private List<object> _objects = new List<object>();
		private List<Traits> _traits = new List<Traits>();
		private bool _plainObjects;

		// plainObjects: every object, typed or not, is read as a plain Amf3Array of its members; no class of a loaded assembly is made.
		public Amf3Parser(Stream stream, bool plainObjects = false)
		{
			_stream = stream;
			_plainObjects = plainObjects;
		}

		// Reads one value; each top-level value has its own reference tables.
		public object ReadNextObject()
		{
			_strings.Clear();
			_objects.Clear();
			_traits.Clear();
			return ReadValue();
		}

		private object ReadValue()
		{
			byte marker = ReadByte();
			switch (marker)
			{
				// AMF3 has separate undefined and null markers, but this stub reads both as null.
				case Amf3Marker.Undefined:
				case Amf3Marker.Null:
					return null;
				case Amf3Marker.False:
					return false;
				case Amf3Marker.True:
					return true;
				case Amf3Marker.Integer:
					return ReadInteger();
				case Amf3Marker.Double:
					return ReadDouble();
				case Amf3Marker.String:
					return ReadString();
				// AMF3 has separate XMLDocument and XML markers, but this stub reads both as an
				// XmlDocument.
				case Amf3Marker.XmlDoc:
				case Amf3Marker.Xml:
					return ReadXml();
				case Amf3Marker.Date:
					return ReadDate();
				case Amf3Marker.Array:
					return ReadArray();
				case Amf3Marker.Object:
					return ReadObject();
				case Amf3Marker.ByteArray:
					return ReadByteArray();
				case Amf3Marker.VectorInt:
				case Amf3Marker.VectorUInt:
				case Amf3Marker.VectorDouble:
				case Amf3Marker.VectorObject:
					return ReadVector(marker);
				case Amf3Marker.Dictionary:
					return ReadDictionary();
			}
			throw new FormatException(string.Format("Unknown AMF3 marker 0x{0:X2} at {1}", marker, _stream.Position - 1));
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

		private int ReadU29()
		{
			int result = 0;
			for (int i = 0; i < 3; ++i)
			{
				byte b = ReadByte();
				if ((b & 0x80) == 0)
					return (result << 7) | b;
				result = (result << 7) | (b & 0x7F);
			}
			return (result << 8) | ReadByte();
		}

		private int ReadInteger()
		{
			int value = ReadU29();
			if ((value & 0x10000000) != 0)
				value -= 0x20000000;
			return value;
		}

		private double ReadDouble()
		{
			byte[] bytes = ReadBytes(8);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(bytes);
			return BitConverter.ToDouble(bytes, 0);
		}

		private string ReadString()
		{
			int header = ReadU29();
			if ((header & 1) == 0)
				return _strings[header >> 1];
			int length = header >> 1;
			if (length == 0)
				return string.Empty;
			string value = Encoding.UTF8.GetString(ReadBytes(length));
			_strings.Add(value);
			return value;
		}

		private object ReadXml()
		{
			int header = ReadU29();
			if ((header & 1) == 0)
				return _objects[header >> 1];
			XmlDocument doc = new XmlDocument();
			string text = Encoding.UTF8.GetString(ReadBytes(header >> 1));
			if (text.Length > 0)
				doc.LoadXml(text);
			_objects.Add(doc);
			return doc;
		}

		private object ReadDate()
		{
			int header = ReadU29();
			if ((header & 1) == 0)
				return _objects[header >> 1];
			DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(ReadDouble());
			_objects.Add(date);
			return date;
		}

		private object ReadArray()
		{
			int header = ReadU29();
			if ((header & 1) == 0)
				return _objects[header >> 1];
			Amf3Array array = new Amf3Array();
			_objects.Add(array);
			ReadArrayBody(array, header >> 1);
			return array;
		}

		private void ReadArrayBody(Amf3Array array, int denseCount)
		{
			for (string key = ReadString(); key.Length != 0; key = ReadString())
				array.AssociativeArray[key] = ReadValue();
			for (int i = 0; i < denseCount; ++i)
				array.DenseArray.Add(ReadValue());
		}

		private object ReadObject()
		{
			int header = ReadU29();
			if ((header & 1) == 0)
				return _objects[header >> 1];
			Traits traits;
			if ((header & 2) == 0)
			{
				traits = _traits[header >> 2];
			}
			else
			{
				traits = new Traits();
				traits.externalizable = (header & 4) != 0;
				traits.dynamic = (header & 8) != 0;
				int sealedCount = header >> 4;
				traits.className = ReadString();
				for (int i = 0; i < sealedCount; ++i)
					traits.members.Add(ReadString());
				_traits.Add(traits);
			}

			Amf3Array typed = _plainObjects ? new Amf3Array() : CreateTypedArray(traits.className);
			if (traits.externalizable)
			{
				// Externalized body: one value (an Amf3Array subclass is written as its array).
				int index = _objects.Count;
				_objects.Add(typed);
				object body = ReadValue();
				if (typed == null)
				{
					_objects[index] = body;
					return body;
				}
				Amf3Array inner = body as Amf3Array;
				if (inner != null)
				{
					foreach (KeyValuePair<string, object> pair in inner.AssociativeArray)
						typed.AssociativeArray[pair.Key] = pair.Value;
					typed.DenseArray.AddRange(inner.DenseArray);
				}
				return typed;
			}

			IDictionary<string, object> members;
			object result;
			if (typed != null)
			{
				members = typed.AssociativeArray;
				result = typed;
			}
			else
			{
				Amf3AssociativeArray anonymous = new Amf3AssociativeArray();
				members = anonymous;
				result = anonymous;
			}
			_objects.Add(result);
			foreach (string name in traits.members)
				members[name] = ReadValue();
			if (traits.dynamic)
			{
				for (string key = ReadString(); key.Length != 0; key = ReadString())
					members[key] = ReadValue();
			}
			return result;
		}

		// A class name naming an Amf3Array subclass of a loaded assembly gives an instance of it.
		private static Amf3Array CreateTypedArray(string className)
		{
			if (string.IsNullOrEmpty(className))
				return null;
			Type found;
			lock (_typedArrays)
				_typedArrays.TryGetValue(className, out found);
			if (found == null)
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type type = assembly.GetType(className, false);
					if (type != null && typeof(Amf3Array).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
					{
						found = type;
						lock (_typedArrays)
							_typedArrays[className] = type;
						break;
					}
				}
			}
			return found != null ? (Amf3Array)Activator.CreateInstance(found) : null;
		}

		private object ReadByteArray()
		{
			int header = ReadU29();
			if ((header & 1) == 0)
				return _objects[header >> 1];
			byte[] bytes = ReadBytes(header >> 1);
			_objects.Add(bytes);
			return bytes;
		}

		private object ReadVector(byte marker)
		{
			int header = ReadU29();
			if ((header & 1) == 0)
				return _objects[header >> 1];
			int count = header >> 1;
			// AMF3 vectors carry a fixed-length flag byte after the count. This stub reads that
			// byte and drops it, so the returned list gives no sign of it.
			ReadByte();
			switch (marker)
			{
				case Amf3Marker.VectorInt:
				{
					List<int> ints = new List<int>(count);
					_objects.Add(ints);
					for (int i = 0; i < count; ++i)
						ints.Add((int)ReadUInt32());
					return ints;
				}
				case Amf3Marker.VectorUInt:
				{
					List<uint> uints = new List<uint>(count);
					_objects.Add(uints);
					for (int i = 0; i < count; ++i)
						uints.Add(ReadUInt32());
					return uints;
				}
				case Amf3Marker.VectorDouble:
				{
					List<double> doubles = new List<double>(count);
					_objects.Add(doubles);
					for (int i = 0; i < count; ++i)
						doubles.Add(ReadDouble());
					return doubles;
				}
			}
			// The element type name that an AMF3 object vector carries is read and dropped here,
			// so the returned list of objects keeps no type.
			ReadString();
			List<object> objects = new List<object>(count);
			_objects.Add(objects);
			for (int i = 0; i < count; ++i)
				objects.Add(ReadValue());
			return objects;
		}

		private uint ReadUInt32()
		{
			byte[] bytes = ReadBytes(4);
			return (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]);
		}

		private object ReadDictionary()
		{
			int header = ReadU29();
			if ((header & 1) == 0)
				return _objects[header >> 1];
			int count = header >> 1;
			// An AMF3 dictionary carries a weak-keys flag byte at this point. This stub reads it
			// and drops it, so the returned Dictionary shows nothing of it.
			ReadByte();
			Dictionary<object, object> dictionary = new Dictionary<object, object>(count);
			_objects.Add(dictionary);
			for (int i = 0; i < count; ++i)
			{
				object key = ReadValue();
				dictionary[key ?? string.Empty] = ReadValue();
			}
			return dictionary;
		}
	}
}
