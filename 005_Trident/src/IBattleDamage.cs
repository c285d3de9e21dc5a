/// <summary>
/// バトル中に表示するダメージ/回復数値の演出
/// </summary>
public interface IBattleDamage
{
}
