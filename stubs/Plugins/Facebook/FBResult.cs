// Facebook SDK stand-in: FBResult, the reply of a Facebook call (Text, or Error when it failed).
public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	internal FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}
}
