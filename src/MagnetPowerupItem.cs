/*
 * Shop row for the magnet upgrade: the number shown is the magnet level, and a purchase raises it
 * by one, logs the new level and then redraws number and price.
 */
using UnityEngine;

public class MagnetPowerupItem : UpgradablePowerupItem
{
    protected override void RefreshNumber()
    {
        number = PowerupManager.MagnetLevel;
        base.RefreshNumber();
    }

    protected override void AwardItemAndRefresh()
    {
        PowerupManager.MagnetLevel++;
        ShopHistory.ItemPurchased(ShopItemID.UpgradeMagnet, PowerupManager.MagnetLevel);

        RefreshNumber();
        RefreshPrice();
    }
}
