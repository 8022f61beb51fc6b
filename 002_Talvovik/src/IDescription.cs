using Talvovik.EntitySystem;

/// <summary>
/// A plain text component.
/// </summary>
public interface IDescription : IEntityComponent
{
	string Text { get; set; }
}
