/// <summary>
/// ユニットのレンタル状態(rentalFlag). 0はレンタルしていない
/// </summary>
public enum eRentalFlag
{
	IDLE = 0,
}
