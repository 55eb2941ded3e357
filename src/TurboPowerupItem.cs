/*
 * Shop row for the turbo upgrade: the number shown is the turbo level, and a purchase raises it by
 * one, records the new level in shop history and redraws number and price.
 */
using UnityEngine;

public class TurboPowerupItem : UpgradablePowerupItem
{
    protected override void RefreshNumber()
    {
        number = PowerupManager.TurboLevel;
        base.RefreshNumber();
    }

    protected override void AwardItemAndRefresh()
    {
        PowerupManager.TurboLevel++;
        ShopHistory.ItemPurchased(ShopItemID.UpgradeTurbo, PowerupManager.TurboLevel);

        RefreshNumber();
        RefreshPrice();
    }
}
