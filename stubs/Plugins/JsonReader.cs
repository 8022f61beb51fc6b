// Stand-in for JsonFx's JsonReader: parses with Newtonsoft.Json and returns plain .NET values
// (Int32/Int64, Double, string, bool, null, IDictionary<string,object>, typed or object[] arrays).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	public class JsonReader
	{
		public static object Deserialize(string text)
		{
			return Convert(JToken.Parse(text));
		}

		private static object Convert(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties())
						dict[p.Name] = Convert(p.Value);
					return dict;
				case JTokenType.Array:
					List<object> items = new List<object>();
					foreach (JToken t in (JArray)token)
						items.Add(Convert(t));
					return ToArray(items);
				case JTokenType.Integer:
					long l = token.Value<long>();
					if (l >= int.MinValue && l <= int.MaxValue)
						return (int)l;
					return l;
				case JTokenType.Float:
					return token.Value<double>();
				case JTokenType.Boolean:
					return token.Value<bool>();
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return token.Value<string>();
			}
		}

		/// <summary>An array whose elements all share one type becomes an array of that type.</summary>
		private static Array ToArray(List<object> items)
		{
			Type common = null;
			foreach (object item in items)
			{
				Type t = item is IDictionary<string, object> ? typeof(IDictionary<string, object>) : (item == null ? null : item.GetType());
				if (t == null || (common != null && common != t))
				{
					common = typeof(object);
					break;
				}
				common = t;
			}
			if (common == null)
				common = typeof(object);
			Array array = Array.CreateInstance(common, items.Count);
			for (int i = 0; i < items.Count; i++)
				array.SetValue(items[i], i);
			return array;
		}
	}
}
