/*
 * Component that keeps one plain text under the "Text" key of its entity component storage; the
 * parameterless constructor starts it as an empty string.
 */
using Talvovik;
using Talvovik.EntitySystem;

/// <summary>
/// Componet to describe a simple plain text
/// </summary>
public class Description : EntityComponent, IDescription
{
	public static readonly string TEXT = "Text";

	#region IDescription members
	
	public string Text
	{
		get{ return Get<string>(TEXT);}
		set{ Set<string>(TEXT, value);}
	}
	
	#endregion // IDescription members
	
	public Description () : this(string.Empty)
	{

	}
	
	public Description(string text)
	{
		this.Text = text;
	}
}
