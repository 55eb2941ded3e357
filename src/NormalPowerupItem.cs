/*
 * Shop row for single-use boosts selected by shopItemID. It shows how many of that boost the
 * player holds and sends diamond-priced purchases to ShopManager.Buy.
 */
using UnityEngine;

public class NormalPowerupItem : PowerupItem
{
    public ShopItemID shopItemID;
    protected override void RefreshPrice()
    {
        // A positive diamond price replaces the base price text with the bare diamond amount.
        if (diamondPrice > 0)
            priceDisplay.Text = diamondPrice.ToString();
        else
            base.RefreshPrice();
    }

    protected override void RefreshNumber()
    {
        // Each boost ID maps to its own PowerupManager counter; any other ID shows 0.
        switch (shopItemID)
        {
            case ShopItemID.MegaStart:
                number = PowerupManager.MegaHeadStartBoosts;
                break;
            case ShopItemID.DoublePoints:
                number = PowerupManager.DoublePointBoosts;
                break;
            case ShopItemID.UltraMagnet:
                number = PowerupManager.UltraMagnetBoosts;
                break;
            case ShopItemID.LevelBoost:
                number = PowerupManager.LevelBoosts;
                break;
            case ShopItemID.MorePowerups:
                number = PowerupManager.MorePowerupsBoosts;
                break;
            default:
                number = 0;
                break;
        }
        base.RefreshNumber();
    }

    protected override void AwardItemAndRefresh()
    {
        // Only diamond-priced rows are bought here, and the shown count is not refreshed by this
        // method.
        if (diamondPrice > 0)
            ShopManager.Buy(shopItemID);
    }

    protected override bool TryToBuy()
    {
        // Diamond rows bypass the base check by returning true, so the award step runs.
        if (diamondPrice > 0)
            return true;
        else
            return base.TryToBuy();
    }
}
