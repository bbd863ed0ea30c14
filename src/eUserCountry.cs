/// <summary>
/// Values of PlayerInfo.SelectCountry. An int constant, not an enum, because it is compared with an
/// ObscuredInt; None (0) is the default until the player picks a country.
/// </summary>
public static class eUserCountry
{
	public const int None = 0;		// 국가 미선택
}
