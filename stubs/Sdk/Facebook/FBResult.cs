// Stand-in for the Facebook SDK's FBResult: the text of one answer.
public class FBResult
{
	private string _text;

	internal FBResult(string text)
	{
		_text = text;
	}

	public string Text
	{
		get { return _text; }
	}
}
