// Stand-in for UnityEngine.TextAsset: a named text.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		private string content;

		public TextAsset(string name, string text)
		{
			this.name = name;
			this.content = text;
		}

		public string text { get { return content; } }
	}
}
