/*
 * Holds a product ID and a price as strings in the EntityComponent store under the PRODUCTID and
 * PRICE keys; the parameterless constructor sets both to empty strings.
 */
using Talvovik.EntitySystem;

public class Purchaseable : EntityComponent, IEntityComponent, IPurchaseable
{
    public static readonly string PRODUCTID = "ProductID";

    public static readonly string PRICE = "Price";

    public string ProductID
    {
        get
        {
            return base.Get<string>(Purchaseable.PRODUCTID);
        }
        set
        {
            base.Set<string>(Purchaseable.PRODUCTID, value);
        }
    }

    /// <summary>
    /// The price is kept as text, not as a number, so callers must parse it themselves.
    /// </summary>
    public string Price
    {
        get
        {
            return base.Get<string>(Purchaseable.PRICE);
        }
        set
        {
            base.Set<string>(Purchaseable.PRICE, value);
        }
    }

    public Purchaseable() : this(string.Empty, string.Empty)
    {
    }

    public Purchaseable(string productid, string price)
    {
        this.ProductID = productid;
        this.Price = price;
    }
}
