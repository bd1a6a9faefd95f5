/// <summary>
/// Carries the outcome of loading text: a success flag, error text and the loaded string, all
/// publicly readable and writable.
/// </summary>
public struct LoadStringResult
{
	private bool _isSuccess;
	public bool IsSuccess {
		get {
			return _isSuccess;
		}
		set {
			_isSuccess = value;
		}
	}
	
	private string _errorText;
	public string ErrorText {
		get {
			return _errorText;
		}
		set {
			_errorText = value;
		}
	}
	
	private string _text;
	public string Text {
		get {
			return _text;
		}
		set {
			_text = value;
		}
	}
}
