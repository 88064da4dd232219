// Stand-in for SimpleJSON, a Unity asset that no registry here serves: JSON.Parse and the JSONNode
// members that the game reads. The parsing is System.Text.Json's.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse( string json )
		{
			return new JSONNode( JsonDocument.Parse( json ).RootElement );
		}
	}

	public class JSONNode
	{
		private JsonElement element;

		public JSONNode( JsonElement element )
		{
			this.element = element;
		}

		public JSONNode this[string key] { get { return new JSONNode( element.GetProperty( key ) ); } }

		public JSONNode this[int index] { get { return new JSONNode( element[index] ); } }

		public int Count { get { return element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0; } }

		public static implicit operator string( JSONNode node )
		{
			return node.element.ValueKind == JsonValueKind.String ? node.element.GetString() : node.element.GetRawText();
		}
	}
}
