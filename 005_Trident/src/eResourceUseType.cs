/// <summary>
/// リソースの読み込み元
/// </summary>
public enum eResourceUseType : byte
{
	RESOURCES = 0,
	ASSET_BUNDLE = 1,
}
