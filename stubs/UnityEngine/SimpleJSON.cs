// Stand-in for the SimpleJSON library: parsing, key lookup and the value reads the game's scripts use.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		// The wrapped value, or none for a key that is missing (or text that did not parse).
		private readonly JsonElement? element;

		private JSONNode(JsonElement? element) { this.element = element; }

		private bool IsMissing { get { return element == null; } }

		// Empty or invalid text gives a missing node, so every key read from it is missing too.
		public static JSONNode Parse(string text)
		{
			try
			{
				using (JsonDocument document = JsonDocument.Parse(text ?? ""))
				{
					return new JSONNode(document.RootElement.Clone());
				}
			}
			catch (JsonException)
			{
				return new JSONNode(null);
			}
		}

		public JSONNode this[string key]
		{
			get
			{
				JsonElement value;
				if (!IsMissing && element.Value.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(key, out value))
				{
					return new JSONNode(value);
				}
				return new JSONNode(null);
			}
		}

		// Elements of an array or members of an object; 0 for anything else.
		public int Count
		{
			get
			{
				if (IsMissing)
				{
					return 0;
				}
				if (element.Value.ValueKind == JsonValueKind.Array)
				{
					return element.Value.GetArrayLength();
				}
				int count = 0;
				if (element.Value.ValueKind == JsonValueKind.Object)
				{
					foreach (JsonProperty member in element.Value.EnumerateObject())
					{
						count++;
					}
				}
				return count;
			}
		}

		// Strings and numbers are given as their text, true and false as "true" and "false", a JSON
		// null as "null"; missing nodes, objects and arrays as "".
		public string Value
		{
			get
			{
				if (IsMissing)
				{
					return "";
				}
				switch (element.Value.ValueKind)
				{
					case JsonValueKind.String:
						return element.Value.GetString();
					case JsonValueKind.Number:
					case JsonValueKind.True:
					case JsonValueKind.False:
					case JsonValueKind.Null:
						return element.Value.GetRawText();
					default:
						return "";
				}
			}
		}

		public bool AsBool
		{
			get
			{
				bool result;
				return bool.TryParse(Value, out result) ? result : AsInt != 0;
			}
		}

		// Numbers with a fraction are cut toward zero; text that is no number gives 0.
		public int AsInt
		{
			get
			{
				double result;
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) && result > int.MinValue - 1.0 && result < int.MaxValue + 1.0)
				{
					return (int)result;
				}
				return 0;
			}
		}

		// Only a missing node equals null; with a string the Value is compared.
		public static bool operator ==(JSONNode node, object other)
		{
			bool missing = ReferenceEquals(node, null) || node.IsMissing;
			if (ReferenceEquals(other, null))
			{
				return missing;
			}
			if (other is string)
			{
				return !ReferenceEquals(node, null) && node.Value == (string)other;
			}
			JSONNode otherNode = other as JSONNode;
			return ReferenceEquals(node, other) || (missing && !ReferenceEquals(otherNode, null) && otherNode.IsMissing);
		}

		public static bool operator !=(JSONNode node, object other) { return !(node == other); }

		public override bool Equals(object other) { return this == other; }
		public override int GetHashCode() { return IsMissing ? 0 : element.Value.GetRawText().GetHashCode(); }
	}
}
