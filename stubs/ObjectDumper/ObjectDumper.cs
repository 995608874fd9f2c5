// Stand-in for the ObjectDumper helper: a readable, indented listing of an object's public fields and properties.
using System.Collections;
using System.Reflection;
using System.Text;

public static class ObjectDumper {
	public static string Dump(object obj) {
		StringBuilder sb = new StringBuilder();
		Write(sb, obj, 0);
		return sb.ToString();
	}

	static bool IsPlain(object obj, int depth) {
		return obj == null || obj is string || obj.GetType().IsValueType || depth > 4;
	}

	static void Write(StringBuilder sb, object obj, int depth) {
		if (IsPlain(obj, depth)) { sb.Append(new string(' ', depth * 2)).Append(obj ?? "null").AppendLine(); return; }
		if (obj is IDictionary) {
			foreach (DictionaryEntry entry in (IDictionary)obj) Member(sb, entry.Key.ToString(), entry.Value, depth);
			return;
		}
		if (obj is IEnumerable) {
			int i = 0;
			foreach (object item in (IEnumerable)obj) Member(sb, "[" + i++ + "]", item, depth);
			return;
		}
		foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) Member(sb, field.Name, field.GetValue(obj), depth);
		foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			if (property.CanRead && property.GetIndexParameters().Length == 0) Member(sb, property.Name, property.GetValue(obj, null), depth);
	}

	static void Member(StringBuilder sb, string name, object value, int depth) {
		sb.Append(new string(' ', depth * 2)).Append(name).Append(':');
		if (IsPlain(value, depth + 1)) { sb.Append(' ').Append(value ?? "null").AppendLine(); return; }
		sb.AppendLine();
		Write(sb, value, depth + 1);
	}
}
