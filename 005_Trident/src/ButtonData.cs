/*
 * Describes one button: its label, image name, click action, enabled flag and size. The properties
 * have private setters, but size is a public field.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// ボタンの表示データ
/// </summary>
public struct ButtonData
{
	public string text { get; private set; }

	public string imageName { get; private set; }

	public UnityAction action { get; private set; }

	public bool enable { get; private set; }

	public Vector2 size;

	/// <summary>
	/// The shorter constructors chain to the full one, leaving the image name null and the size at
	/// (-1, -1).
	/// </summary>
	public ButtonData(string text, UnityAction action, bool enable = true)
		: this(text, null, action, enable)
	{
	}

	public ButtonData(string text, string name, UnityAction action, bool enable = true)
		: this(text, name, action, new Vector2(-1f, -1f), enable)
	{
	}

	public ButtonData(string text, string name, UnityAction action, Vector2 size, bool enable)
		: this()
	{
		this.text = text;
		this.imageName = name;
		this.action = action;
		this.enable = enable;
		this.size = size;
	}
}
