using Talvovik.EntitySystem;

/// <summary>
/// An item sold for real money: its store product id.
/// </summary>
public interface IPurchaseable : IEntityComponent
{
    string ProductID { get; set; }
}
