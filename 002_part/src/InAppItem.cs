/// <summary>
/// The store product that an item of the older Store is sold as; Parent is the item it grants.
/// </summary>
public class InAppItem
{
    public Item Parent;
    public string productName;

    public InAppItem(Item parent, string productName)
    {
        Parent = parent;
        this.productName = productName;
    }
}
