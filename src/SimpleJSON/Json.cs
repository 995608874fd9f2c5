/*
 * JSONData holds one scalar JSON value as its text form, and JSON.Parse passes parsing on to
 * JSONNode. Typed constructors go through the base class's As* setters, and both ToString
 * overloads quote and escape the stored text.
 */
using System.IO;

namespace SimpleJSON
{
	public class JSONData : JSONNode
	{
		private string m_Data;

		public JSONData (string aData)
		{
			m_Data = aData;
		}

		public JSONData (float aData)
		{
			AsFloat = aData;
		}

		public JSONData (double aData)
		{
			AsDouble = aData;
		}

		public JSONData (bool aData)
		{
			AsBool = aData;
		}

		public JSONData (int aData)
		{
			AsInt = aData;
		}

		public override string Value {
			get {
				return m_Data;
			}
			set {
				m_Data = value;
			}
		}

		public override string ToString ()
		{
			return "\"" + Escape (m_Data) + "\"";
		}

		public override string ToString (string aPrefix)
		{
			// The prefix is not used, so nested and top-level output are the same.
			return "\"" + Escape (m_Data) + "\"";
		}

		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			// Each step writes the value back through a typed setter on a scratch node. The first
			// type whose text matches exactly (int, then float, double, bool) picks the binary
			// tag. Otherwise the value falls back to a plain string.
			var tmp = new JSONData (string.Empty);

			tmp.AsInt = AsInt;
			if (tmp.m_Data == this.m_Data) {
				aWriter.Write ((byte)JSONBinaryTag.IntValue);
				aWriter.Write (AsInt);
				return;
			}
			tmp.AsFloat = AsFloat;
			if (tmp.m_Data == this.m_Data) {
				aWriter.Write ((byte)JSONBinaryTag.FloatValue);
				aWriter.Write (AsFloat);
				return;
			}
			tmp.AsDouble = AsDouble;
			if (tmp.m_Data == this.m_Data) {
				aWriter.Write ((byte)JSONBinaryTag.DoubleValue);
				aWriter.Write (AsDouble);
				return;
			}

			tmp.AsBool = AsBool;
			if (tmp.m_Data == this.m_Data) {
				aWriter.Write ((byte)JSONBinaryTag.BoolValue);
				aWriter.Write (AsBool);
				return;
			}
			aWriter.Write ((byte)JSONBinaryTag.Value);
			aWriter.Write (m_Data);
		}
	}

	public static class JSON
	{
		public static JSONNode Parse (string aJSON)
		{
			return JSONNode.Parse (aJSON);
		}
	}
}
