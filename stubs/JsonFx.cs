// Stand-in for JsonFx.Json: JsonReader hands on to Newtonsoft.Json, and its errors come back as
// JsonDeserializationException with the line and column of the fault.
using System;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrEmpty(value))
				return default(T);
			try
			{
				return JsonConvert.DeserializeObject<T>(value);
			}
			catch (JsonReaderException e)
			{
				throw new JsonDeserializationException(e.Message, e, e.LineNumber, e.LinePosition);
			}
			catch (JsonSerializationException e)
			{
				throw new JsonDeserializationException(e.Message, e, e.LineNumber, e.LinePosition);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class JsonIgnoreAttribute : Attribute
	{
	}

	public class JsonDeserializationException : Exception
	{
		readonly int line;
		readonly int column;

		public JsonDeserializationException(string message, Exception inner, int line, int column) : base(message, inner)
		{
			this.line = line;
			this.column = column;
		}

		public void GetLineAndColumn(string source, out int line, out int col)
		{
			line = this.line;
			col = column;
		}
	}
}
