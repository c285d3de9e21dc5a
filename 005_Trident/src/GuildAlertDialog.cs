using UnityEngine;

/// <summary>
/// AlertDialog を表示する複数のコードを1か所でまとめて管理するためのクラス
/// メソッドを作る時は必ず static で作る
/// ギルドまわりのポップアップをまとめて管理するのが目的、ギルドまわりのポップアップ表示を作る時に仕様書通りに作ることができる
/// AlertDialogのままだと拡張性に欠けるので GuildAlertDialog 内で管理している
/// </summary>
public class GuildAlertDialog : AlertDialog
{
}
