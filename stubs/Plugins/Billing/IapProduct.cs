// In-app billing stand-in: IapProduct, a product the store knows.
public class IapProduct
{
	public string id;
}
