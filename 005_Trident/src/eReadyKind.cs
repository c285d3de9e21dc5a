/// <summary>
/// チームメンバーの準備状態. 並びは準備の進み順(大小比較に使う)
/// </summary>
public enum eReadyKind
{
	Loading = 0,
	ReadySelect,
	Ready,
	OK,
}
