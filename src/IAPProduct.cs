/// <summary>
/// Holds a store product's name, description and display price; currency and raw price are assigned
/// after construction.
/// </summary>
public class IAPProduct
{
    public IAPProduct(string n, string d, string fp)
    {
        this.name = n;
        this.desc = d;
        this.formattedPrice = fp;
    }

    public string name { get; set; }
    public string desc { get; set; }
    public string formattedPrice { get;set;}

    public string currency {get;set;}

    public string price {get;set;}
}
