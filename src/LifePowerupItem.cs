/*
 * Shop row for extra lives. A diamond-priced row hands the purchase to ShopManager, and any other
 * row goes through the base purchase check and then adds one life itself.
 */
using UnityEngine;

public class LifePowerupItem : PowerupItem
{
    public ShopItemID shopItemID;
    void OnEnable()
    {
        RefreshNumber();
    }

    protected override void RefreshPrice()
    {
        if (diamondPrice > 0)
            priceDisplay.Text = diamondPrice.ToString();
        else
            base.RefreshPrice();
    }

    protected override void AwardItemAndRefresh()
    {
        // With a diamond price the life count is not touched here; ShopManager.Buy gets
        // shopItemID.
        if (diamondPrice > 0)
            ShopManager.Buy(shopItemID);
        else
        {
            PowerupManager.ExtraLives++;
            // History records the new total, e.g. 3 after buying while holding 2.
            ShopHistory.ItemPurchased(ShopItemID.ExtraLife, PowerupManager.ExtraLives);

            RefreshNumber();
        }
    }

    protected override bool TryToBuy()
    {
        // Diamond rows skip the base check and always go on to the award step.
        if (diamondPrice > 0)
            return true;
        else
            return base.TryToBuy();
    }

    protected override void RefreshNumber()
    {
        number = PowerupManager.ExtraLives;
        base.RefreshNumber();
    }
}
