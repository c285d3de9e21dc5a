/// <summary>
/// 関係・フレンド追加リスト項目のタイトル.
/// </summary>
public abstract class HeaderAddListTitleData
{
	/// <summary>
	/// SpriteName may be empty, and the row then keeps its existing title icon.
	/// </summary>
	public string SpriteName { get; private set; }
	public string Text { get; private set; }

	public HeaderAddListTitleData(string spriteName, string text)
	{
		SpriteName = spriteName;
		Text = text;
	}
}
