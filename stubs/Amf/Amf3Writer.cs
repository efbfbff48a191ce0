// Stand-in for the AMF library's Amf3Writer: writes .NET values to a stream as AMF3 (AMF3 specification).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Amf
{
	// int, short, byte, uint, long ... within 29 bits: integer, else double; float, double, decimal: double;
	// bool; string and char: string; DateTime: date; byte[]: bytearray; XmlDocument: xml; null: null;
	// Amf3Array: array (a subclass: an externalizable object of its class name around its array);
	// Amf3AssociativeArray: dynamic anonymous object; other IDictionary: array with only an associative part
	// (read back as Amf3Array); other IEnumerable: array with only a dense part.
	public class Amf3Writer
	{
		private const int MinInteger = -0x10000000;
		private const int MaxInteger = 0x0FFFFFFF;

		private Stream _stream;
		private Dictionary<string, int> _strings = new Dictionary<string, int>();
		private Dictionary<object, int> _objects = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
		private Dictionary<string, int> _traits = new Dictionary<string, int>();
		private int _objectCount;

		public Amf3Writer(Stream stream)
		{
			_stream = stream;
		}

		// Writes one value; each top-level value has its own reference tables.
		public void Write(object value)
		{
			_strings.Clear();
			_objects.Clear();
			_traits.Clear();
			_objectCount = 0;
			WriteValue(value);
			_stream.Flush();
		}

		private void WriteValue(object value)
		{
			if (value == null)
			{
				// Every null is written with the null marker. This stub never writes the undefined
				// marker that AMF3 also defines.
				WriteByte(Amf3Marker.Null);
				return;
			}
			if (value is bool)
			{
				WriteByte((bool)value ? Amf3Marker.True : Amf3Marker.False);
				return;
			}
			if (value is Enum)
			{
				WriteNumber(Convert.ToDouble(value));
				return;
			}
			if (value is int || value is short || value is sbyte || value is byte || value is ushort || value is uint || value is long || value is ulong)
			{
				WriteNumber(Convert.ToDouble(value));
				return;
			}
			if (value is double || value is float || value is decimal)
			{
				WriteByte(Amf3Marker.Double);
				WriteDouble(Convert.ToDouble(value));
				return;
			}
			if (value is string)
			{
				WriteByte(Amf3Marker.String);
				WriteString((string)value);
				return;
			}
			if (value is char)
			{
				WriteByte(Amf3Marker.String);
				WriteString(value.ToString());
				return;
			}
			if (value is DateTime)
			{
				WriteByte(Amf3Marker.Date);
				WriteDate((DateTime)value);
				return;
			}

			byte marker = Amf3Marker.Object;
			if (value is byte[])
				marker = Amf3Marker.ByteArray;
			else if (value is XmlDocument)
				marker = Amf3Marker.Xml;
			else if (value is Amf3Array && value.GetType() == typeof(Amf3Array))
				marker = Amf3Marker.Array;
			else if (!(value is Amf3Array) && !(value is Amf3AssociativeArray))
			{
				if (!(value is IEnumerable))
					throw new ArgumentException("AMF3 writer can't write a value of type " + value.GetType().FullName);
				marker = Amf3Marker.Array;
			}
			WriteByte(marker);

			int index;
			if (_objects.TryGetValue(value, out index))
			{
				WriteU29(index << 1);
				return;
			}
			_objects[value] = _objectCount++;

			if (value is byte[])
			{
				byte[] bytes = (byte[])value;
				WriteU29((bytes.Length << 1) | 1);
				_stream.Write(bytes, 0, bytes.Length);
			}
			else if (value is XmlDocument)
			{
				byte[] bytes = Encoding.UTF8.GetBytes(((XmlDocument)value).OuterXml);
				WriteU29((bytes.Length << 1) | 1);
				_stream.Write(bytes, 0, bytes.Length);
			}
			else if (value is Amf3Array)
			{
				Amf3Array array = (Amf3Array)value;
				if (marker == Amf3Marker.Object)
				{
					WriteTraits(value.GetType().FullName, true, false);
					// The wrapped array takes the next reference index, as a reader counts it.
					WriteByte(Amf3Marker.Array);
					_objectCount++;
				}
				WriteArrayBody(array.AssociativeArray, array.DenseArray);
			}
			else if (value is Amf3AssociativeArray)
			{
				WriteTraits(string.Empty, false, true);
				foreach (KeyValuePair<string, object> pair in (Amf3AssociativeArray)value)
					WriteMember(pair.Key, pair.Value);
				WriteString(string.Empty);
			}
			else if (value is IDictionary<string, object>)
			{
				WriteArrayBody((IDictionary<string, object>)value, new List<object>());
			}
			else if (value is IDictionary)
			{
				Dictionary<string, object> associative = new Dictionary<string, object>();
				foreach (DictionaryEntry entry in (IDictionary)value)
					associative[Convert.ToString(entry.Key)] = entry.Value;
				WriteArrayBody(associative, new List<object>());
			}
			else
			{
				List<object> items = new List<object>();
				foreach (object item in (IEnumerable)value)
					items.Add(item);
				WriteArrayBody(null, items);
			}
		}

		private void WriteArrayBody(IDictionary<string, object> associative, IList<object> dense)
		{
			WriteU29((dense.Count << 1) | 1);
			if (associative != null)
			{
				foreach (KeyValuePair<string, object> pair in associative)
					WriteMember(pair.Key, pair.Value);
			}
			WriteString(string.Empty);
			for (int i = 0; i < dense.Count; ++i)
				WriteValue(dense[i]);
		}

		private void WriteMember(string name, object value)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("AMF3 member names can't be empty");
			WriteString(name);
			WriteValue(value);
		}

		private void WriteTraits(string className, bool externalizable, bool dynamic)
		{
			string key = className + (externalizable ? "|e" : "|") + (dynamic ? "d" : "");
			int index;
			if (_traits.TryGetValue(key, out index))
			{
				WriteU29((index << 2) | 1);
				return;
			}
			_traits[key] = _traits.Count;
			// Traits are always written with zero sealed members. Members therefore go either in
			// the dynamic part or, for an externalizable class, in its body. AMF3 itself also
			// allows sealed members.
			WriteU29(3 | (externalizable ? 4 : 0) | (dynamic ? 8 : 0));
			WriteString(className);
		}

		private void WriteNumber(double number)
		{
			if (number >= MinInteger && number <= MaxInteger)
			{
				WriteByte(Amf3Marker.Integer);
				WriteU29((int)number & 0x1FFFFFFF);
			}
			else
			{
				WriteByte(Amf3Marker.Double);
				WriteDouble(number);
			}
		}

		private void WriteDate(DateTime date)
		{
			_objectCount++;
			// AMF3 allows a date to be sent as a reference to an earlier one, but this stub always
			// writes dates inline. The date still takes a reference index, so later indexes line
			// up with how a reader counts them.
			WriteU29(1);
			DateTime utc = date.Kind == DateTimeKind.Utc ? date : date.ToUniversalTime();
			WriteDouble((utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
		}

		private void WriteString(string value)
		{
			if (value.Length == 0)
			{
				WriteU29(1);
				return;
			}
			int index;
			if (_strings.TryGetValue(value, out index))
			{
				WriteU29(index << 1);
				return;
			}
			_strings[value] = _strings.Count;
			byte[] bytes = Encoding.UTF8.GetBytes(value);
			WriteU29((bytes.Length << 1) | 1);
			_stream.Write(bytes, 0, bytes.Length);
		}

		private void WriteU29(int value)
		{
			value &= 0x1FFFFFFF;
			if (value < 0x80)
			{
				WriteByte((byte)value);
			}
			else if (value < 0x4000)
			{
				WriteByte((byte)((value >> 7) | 0x80));
				WriteByte((byte)(value & 0x7F));
			}
			else if (value < 0x200000)
			{
				WriteByte((byte)((value >> 14) | 0x80));
				WriteByte((byte)(((value >> 7) & 0x7F) | 0x80));
				WriteByte((byte)(value & 0x7F));
			}
			else
			{
				WriteByte((byte)((value >> 22) | 0x80));
				WriteByte((byte)(((value >> 15) & 0x7F) | 0x80));
				WriteByte((byte)(((value >> 8) & 0x7F) | 0x80));
				WriteByte((byte)(value & 0xFF));
			}
		}

		private void WriteDouble(double value)
		{
			byte[] bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(bytes);
			_stream.Write(bytes, 0, 8);
		}

		private void WriteByte(byte value)
		{
			_stream.WriteByte(value);
		}
	}
}
