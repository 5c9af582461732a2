// Stands in for the Facebook plug-in's JSON helper: decoding is handed on to MiniJSON.
namespace Prime31
{
	public static class Json
	{
		public static object jsonDecode(string json)
		{
			return MiniJSON.jsonDecode(json);
		}
	}
}
