/// <summary>
/// ルームサーバーから届くイベント(20)の各エントリ先頭: [short イベントコード][uint 更新回数]
/// </summary>
public static class Header
{
	public enum ReadType
	{
		// short(2) + uint(4): ペイロードの読み込み開始位置
		CodeAndTotalCount = 6,
	}
}
