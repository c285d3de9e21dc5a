/// <summary>
/// Concrete battle data that adds nothing to the base.
/// </summary>
public class BattleData : BaseBattleData
{
    public BattleData()
    {

    }
}
