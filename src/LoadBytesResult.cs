/// <summary>
/// Carries the outcome of loading bytes: a success flag, error text, and the bytes, which only this
/// assembly can read or set.
/// </summary>
public struct LoadBytesResult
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
	
	private byte[] _bytes;
	internal byte[] Bytes {
		get {
			return _bytes;
		}
		set {
			_bytes = value;
		}
	}
}
