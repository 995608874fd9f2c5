// The rest of SimpleJSON beside Json.cs: the node types and the parser, written from their callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public enum JSONBinaryTag
	{
		Value,
		IntValue,
		DoubleValue,
		BoolValue,
		FloatValue
	}

	/// <summary>
	/// Base of every node. Reading a key or index that is not there gives a JSONLazyCreator, which
	/// compares equal to null, converts to a null string and reads as 0 / false.
	/// </summary>
	public class JSONNode
	{
		/// <summary>
		/// Only JSONArray replaces the int indexer and only JSONClass the string one, so an array
		/// read by key or an object read by number also gives a fresh JSONLazyCreator.
		/// </summary>
		public virtual JSONNode this [int aIndex] {
			get {
				return new JSONLazyCreator ();
			}
		}

		public virtual JSONNode this [string aKey] {
			get {
				return new JSONLazyCreator ();
			}
		}

		/// <summary>
		/// The base setter drops the value, so a lazy node keeps the empty text, and each As*
		/// reader below starts from it.
		/// </summary>
		public virtual string Value {
			get {
				return "";
			}
			set {
			}
		}

		public virtual int Count {
			get {
				return 0;
			}
		}

		public virtual void Add (string aKey, JSONNode aItem)
		{
		}

		public virtual string ToString (string aPrefix)
		{
			return ToString ();
		}

		public virtual void Serialize (System.IO.BinaryWriter aWriter)
		{
		}

		public int AsInt {
			get {
				int v;
				// A failed TryParse leaves v at 0: the empty text gives 0, and "12.5" also gives 0
				// because NumberStyles.Integer takes no decimal point.
				int.TryParse (Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
				return v;
			}
			set {
				Value = value.ToString (CultureInfo.InvariantCulture);
			}
		}

		public float AsFloat {
			get {
				float v;
				// NumberStyles.Float takes "1e3" as 1000 but no thousands separator, so "1,5"
				// reads 0 under the invariant culture.
				float.TryParse (Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
				return v;
			}
			set {
				Value = value.ToString (CultureInfo.InvariantCulture);
			}
		}

		public double AsDouble {
			get {
				double v;
				double.TryParse (Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
				return v;
			}
			set {
				Value = value.ToString (CultureInfo.InvariantCulture);
			}
		}

		public bool AsBool {
			get {
				bool v;
				// bool.TryParse ignores case, so "TRUE" reads true, while "1" or "" reads false.
				bool.TryParse (Value, out v);
				return v;
			}
			set {
				Value = value ? "true" : "false";
			}
		}

		public static implicit operator string (JSONNode d)
		{
			// The d == null test goes through the overloaded operator below, so a lazy node
			// converts to null and not to its empty Value.
			return (d == null) ? null : d.Value;
		}

		public static bool operator == (JSONNode a, object b)
		{
			// Other than that case, nodes are equal only when they are the same reference, so two
			// nodes holding the same text are not equal.
			if (b == null && a is JSONLazyCreator)
				return true;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (JSONNode a, object b)
		{
			return !(a == b);
		}

		internal static string Escape (string aText)
		{
			var sb = new StringBuilder ();
			// Only the backslash, the quote and five control characters are escaped; every other
			// character is copied as it is.
			foreach (char c in aText) {
				switch (c) {
				case '\\': sb.Append ("\\\\"); break;
				case '"': sb.Append ("\\\""); break;
				case '\n': sb.Append ("\\n"); break;
				case '\r': sb.Append ("\\r"); break;
				case '\t': sb.Append ("\\t"); break;
				case '\b': sb.Append ("\\b"); break;
				case '\f': sb.Append ("\\f"); break;
				default: sb.Append (c); break;
				}
			}
			return sb.ToString ();
		}

		/// <summary>
		/// Text whose first value is not an object or array gives null. Numbers, true, false and
		/// null are kept as JSONData holding their text.
		/// </summary>
		public static JSONNode Parse (string aJSON)
		{
			int i = 0;
			SkipSpace (aJSON, ref i);
			// Leading whitespace is skipped first, so an empty or blank string gives null instead
			// of an exception.
			if (i >= aJSON.Length || (aJSON [i] != '{' && aJSON [i] != '['))
				return null;
			return ParseValue (aJSON, ref i);
		}

		static JSONNode ParseValue (string s, ref int i)
		{
			SkipSpace (s, ref i);
			if (s [i] == '"')
				return new JSONData (ParseString (s, ref i));
			// A bare token runs to the next comma, closer or whitespace: in "true}" it is "true",
			// and i stops on the '}'.
			if (s [i] != '{' && s [i] != '[') {
				int start = i;
				while (i < s.Length && ",]} \t\r\n".IndexOf (s [i]) < 0)
					i++;
				return new JSONData (s.Substring (start, i - start));
			}
			// The opener is read and passed in one step, and it decides both the closing character
			// and the node type.
			bool isClass = s [i++] == '{';
			char close = isClass ? '}' : ']';
			JSONNode node = isClass ? (JSONNode)new JSONClass () : new JSONArray ();
			SkipSpace (s, ref i);
			// An empty container such as "[ ]" returns at once, before the member loop.
			if (s [i] == close) {
				i++;
				return node;
			}
			while (true) {
				string key = null;
				if (isClass) {
					SkipSpace (s, ref i);
					key = ParseString (s, ref i);
					SkipSpace (s, ref i);
					if (s [i++] != ':')
						throw new Exception ("JSON Parse: ':' expected at " + (i - 1));
				}
				// For arrays the key stays null, and JSONArray.Add ignores it.
				node.Add (key, ParseValue (s, ref i));
				SkipSpace (s, ref i);
				// After each member only ',' continues and the closer returns; any other character
				// throws with its position.
				char c = s [i++];
				if (c == close)
					return node;
				if (c != ',')
					throw new Exception ("JSON Parse: ',' or '" + close + "' expected at " + (i - 1));
			}
		}

		static string ParseString (string s, ref int i)
		{
			if (s [i] != '"')
				throw new Exception ("JSON Parse: '\"' expected at " + i);
			var sb = new StringBuilder ();
			// This is entered with i on the opening quote and leaves with i just past the closing
			// one.
			for (i++; s [i] != '"'; i++) {
				if (s [i] != '\\') {
					sb.Append (s [i]);
					continue;
				}
				char c = s [++i];
				switch (c) {
				case 'b': sb.Append ('\b'); break;
				case 'f': sb.Append ('\f'); break;
				case 'n': sb.Append ('\n'); break;
				case 'r': sb.Append ('\r'); break;
				case 't': sb.Append ('\t'); break;
				case 'u':
					sb.Append ((char)int.Parse (s.Substring (i + 1, 4), NumberStyles.HexNumber));
					i += 4;
					break;
				// Other escapes such as \" , \\ and \/ add the escaped character itself.
				default: sb.Append (c); break;
				}
			}
			i++;
			return sb.ToString ();
		}

		static void SkipSpace (string s, ref int i)
		{
			// char.IsWhiteSpace accepts more characters than JSON's four kinds of whitespace.
			while (i < s.Length && char.IsWhiteSpace (s [i]))
				i++;
		}
	}

	public class JSONArray : JSONNode
	{
		private List<JSONNode> m_List = new List<JSONNode> ();

		public override JSONNode this [int aIndex] {
			get {
				// List indexing throws on an index out of range; it does not give a lazy node.
				return m_List [aIndex];
			}
		}

		public override int Count {
			get {
				return m_List.Count;
			}
		}

		public override void Add (string aKey, JSONNode aItem)
		{
			m_List.Add (aItem);
		}

		public override string ToString ()
		{
			return "[" + string.Join (",", m_List) + "]";
		}
	}

	public class JSONClass : JSONNode
	{
		/// <summary>
		/// Written output follows the dictionary's enumeration order, which is not guaranteed to
		/// match the input order.
		/// </summary>
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode> ();

		public override JSONNode this [string aKey] {
			get {
				JSONNode node;
				return m_Dict.TryGetValue (aKey, out node) ? node : new JSONLazyCreator ();
			}
		}

		public override int Count {
			get {
				return m_Dict.Count;
			}
		}

		public override void Add (string aKey, JSONNode aItem)
		{
			// Assigning by key means a repeated key replaces the earlier one: {"a":1,"a":2} keeps
			// 2.
			m_Dict [aKey] = aItem;
		}

		public override string ToString ()
		{
			var items = new List<string> ();
			foreach (var pair in m_Dict)
				items.Add ("\"" + Escape (pair.Key) + "\":" + pair.Value.ToString ());
			return "{" + string.Join (",", items) + "}";
		}
	}

	/// <summary>
	/// Stands for a key that is not there: equal to null, no value, no children.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
	}
}
