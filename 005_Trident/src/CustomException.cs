using System;

/// <summary>
/// ゲーム内で投げる例外
/// </summary>
public class CustomException : Exception
{
	public CustomException(string message) : base(message)
	{
	}
}
