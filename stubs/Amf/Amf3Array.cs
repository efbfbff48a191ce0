// Stand-in for the AMF library's Amf3Array: an AMF3 array, an ordered associative part and a dense part.
using System.Collections.Generic;

namespace Amf
{
	public class Amf3Array
	{
		private Amf3AssociativeArray _associativeArray = new Amf3AssociativeArray();
		private List<object> _denseArray = new List<object>();

		public Amf3Array()
		{
		}

		public Amf3AssociativeArray AssociativeArray
		{
			get { return _associativeArray; }
		}

		public List<object> DenseArray
		{
			get { return _denseArray; }
		}
	}
}
