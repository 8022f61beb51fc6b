using Talvovik.EntitySystem;

/// <summary>
/// An item sold for real money: the store's product id and the price shown.
/// </summary>
public interface IPurchaseable : IEntityComponent
{
    string ProductID { get; set; }
    string Price { get; set; }
}
