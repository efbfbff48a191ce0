// Stand-in for the Facebook SDK's FBResult: the text and error of one answer.
public class FBResult
{
	private string _text;
	private string _error;

	internal FBResult(string text, string error)
	{
		_text = text;
		_error = error;
	}

	public string Text
	{
		get { return _text; }
	}

	public string Error
	{
		get { return _error; }
	}
}
