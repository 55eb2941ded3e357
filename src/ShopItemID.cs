/// <summary>
/// The values are explicit: ExtraLife is 1, the upgrades run from 11 to 14, and Outfit is 100.
/// </summary>
public enum ShopItemID
{
	ExtraLife = 1,
	LevelUp,
	MegaStart,
	DoublePoints,
	UltraMagnet,
	LevelBoost,
	MorePowerups,
	UpgradeMagnet = 11,
	UpgradeTurbo,
	UpgradeExtraTime,
	UpgradeDoubleCoins,
	Outfit = 100
}
