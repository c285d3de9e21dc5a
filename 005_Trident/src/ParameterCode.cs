/// <summary>
/// Photonオペレーションのパラメータキー
/// </summary>
public enum ParameterCode : byte
{
	// シリアライズ済みデータ
	Data,
}
