/// <summary>
/// ADV(会話演出)の設定データ
/// </summary>
public class ADVSettingData
{
	public enum eType
	{
		SE_UIPOP2,
	}
}
