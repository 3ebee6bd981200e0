// Facebook SDK stand-in: Facebook.HttpMethod, the method of a Graph API call.
namespace Facebook
{
	public enum HttpMethod { GET }
}
