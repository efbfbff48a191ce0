/*
 * AMF array builder with chaining. field sets named values, push appends to the dense part, and
 * the diff methods record per-field operations under a nested "_diff" array. There each name maps
 * to an array holding "0" as the operator and "1" as the value.
 */
using System;
using Amf;

namespace evbenia.network
{
	public class ObjectWriter : Amf3Array
	{

		public ObjectWriter()
		{

		}

		public ObjectWriter field(string name, object value)
		{
			// Assigning through the indexer replaces any earlier value under the same name.
			AssociativeArray[name] = value;
			return this;
		}

		public ObjectWriter diff_eq(string name, object value)
		{
			return diff(name, '=', value);
		}

		public ObjectWriter diff_plus(string name, object value)
		{
			return diff(name, '+', value);
		}

		public ObjectWriter diff_minus(string name, object value)
		{
			return diff(name, '-', value);
		}

		public ObjectWriter diff_int(string name, int value)
		{
			// Zero and positive values use '+', and negative values use '-'.
			return (value >= 0) ? diff_plus(name, value) : diff_minus(name, value);
		}

		public ObjectWriter diff(string name, char op, object value)
		{
			// The "_diff" container is created on first use, before the operator is checked.
			if(!AssociativeArray.ContainsKey("_diff"))
			{
				AssociativeArray.Add("_diff", new Amf3Array());
			}
			if(op != '+' && op != '-' && op != '=')
				throw new System.ArgumentException("Argument 'op' in 'diff(string name, char op, object value)' must be '+', '-' or '='!");

			Amf3Array diffOp = new Amf3Array();
			diffOp.AssociativeArray.Add("0", op);
			diffOp.AssociativeArray.Add("1", value);
			((Amf3Array)AssociativeArray["_diff"]).AssociativeArray.Add(name, diffOp);
			return this;
		}

		public ObjectWriter push(object item)	{ DenseArray.Add(item); return this; }
	}
}
