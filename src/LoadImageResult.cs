/*
 * Carries the outcome of loading an image: a success flag, error text and a Unity texture that
 * only this assembly can reach.
 */
using UnityEngine;

public struct LoadImageResult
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

	private Texture2D _texture2D;
	internal Texture2D Texture2D {
		get {
			return _texture2D;
		}
		set {
			_texture2D = value;
		}
	}
}
