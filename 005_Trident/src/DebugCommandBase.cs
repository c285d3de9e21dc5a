/// <summary>
/// デバッグコマンドの基底. DebugManagerに登録すると, 登録名で呼ばれたコマンドをOnMessageで受ける
/// </summary>
public abstract class DebugCommandBase
{
    /// <summary>コマンドの登録名を取得</summary>
    public abstract string GetName();

    /// <summary>更新処理(※システムが走っている間は常時実行されます)</summary>
    public abstract void UpDate(float fDeltaTime);

    /// <summary>ImGUI設置関数</summary>
    public abstract void OnGui();

    /// <summary>呼ばれた際の処理. 処理したらtrue</summary>
    public abstract bool OnMessage(string[] args);
}
