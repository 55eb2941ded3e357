/*
 * PowerupItem shows a count and a price and refreshes on enable and on each shop purchase. A click
 * tries to pay and then calls AwardItemAndRefresh, which subclasses override to grant the item.
 * UpgradablePowerupItem takes its price from priceTiers by level, lights one indicator per level
 * and stops sales at level 6. The double-coins and extra-time items read and raise their levels in
 * PowerupManager. LevelPowerupItem sells player levels up to 100, and flipping any item swaps its
 * purchase button for the info pane.
 */
using UnityEngine;

public class PowerupItem : MonoBehaviour
{
	public TextMesh numberDisplay;
	public int number;
	public string numberSuffix;
	public ShadowedTextMesh priceDisplay;
	public int price;
   public int diamondPrice;

	public GameObject purchaseButton;

	protected bool isFlipped;
	public GameObject infoPane;
	
	void Awake()
	{
		Refresh();

		ShopManager.ItemPurchasedEvent += Refresh;
	}
	void OnEnable()
	{
		Refresh();
	}
	void OnDestroy()
	{
		ShopManager.ItemPurchasedEvent -= Refresh;
	}
	
	void Refresh()
	{
		RefreshNumber();
		RefreshPrice();
	}
	protected virtual void RefreshPrice()
	{
		priceDisplay.Text = price.ToString();
	}
	protected virtual void RefreshNumber()
	{
		numberDisplay.text = number + numberSuffix;
	}

	void ClickedAction()
	{
		if(TryToBuy()){
			AwardItemAndRefresh();
		}
	}

	protected virtual bool TryToBuy()
	{
		return PlayerInfo.TryToSpend(price);
	}
	protected virtual void AwardItemAndRefresh()
	{}
	
	void FlipAction()
	{
		isFlipped = !isFlipped;
		infoPane.SetActive(isFlipped);
		TogglePurchaseButton(!isFlipped);
		RefreshNumber();
	}
	protected virtual void TogglePurchaseButton(bool enable)
	{
		purchaseButton.SetActive(enable);
	}
}

public class UpgradablePowerupItem : PowerupItem
{
	public GameObject[] levelIndicators;
	public int[] priceTiers;
	
	protected override void RefreshPrice()
	{
		// Past the last tier, price keeps its previous value. With six tiers, level 6 keeps the
		// current price.
		if(number < priceTiers.Length){
			price = priceTiers[number];
		}
		
		base.RefreshPrice();
	}
	protected override void RefreshNumber()
	{
		SetLevel(number);
		
		base.RefreshNumber();
	}
	void SetLevel(int level)
	{
		// Needs at least as many indicators as the level being shown.
		for(int i = 0; i < level; ++i){
			levelIndicators[i].SetActive(true);
		}
		for(int i = level; i < levelIndicators.Length; ++i){
			levelIndicators[i].SetActive(false);
		}
		
		number = level;
		
		// Level 6 is the cap, the same limit that TryToBuy and TogglePurchaseButton check.
		if(level == 6){
			purchaseButton.SetActive(false);
		}
	}
	
	protected override bool TryToBuy()
	{
		return (number < 6) &&
			PlayerInfo.TryToSpend(price);
	}
	
	protected override void TogglePurchaseButton (bool enable)
	{
		base.TogglePurchaseButton(enable &&	number < 6);
	}
}

public class DoubleCoinsPowerupItem : UpgradablePowerupItem
{
	protected override void RefreshNumber ()
	{
		// The stored level is read before the base call, so the indicators and the price follow
		// it.
		number = PowerupManager.DoubleCoinsLevel;
		base.RefreshNumber();
	}
	
	protected override void AwardItemAndRefresh ()
	{
		// The level is raised before recording, so the history gets the new level.
		PowerupManager.DoubleCoinsLevel++;
		ShopHistory.ItemPurchased(
			ShopItemID.UpgradeDoubleCoins,
			PowerupManager.DoubleCoinsLevel);
		
		RefreshNumber();
		RefreshPrice();
	}
}

public class ExtraTimePowerupItem : UpgradablePowerupItem
{
	protected override void RefreshNumber ()
	{
		number = PowerupManager.ExtraTimeLevel;
		base.RefreshNumber();
	}
	
	protected override void AwardItemAndRefresh ()
	{
		PowerupManager.ExtraTimeLevel++;
		ShopHistory.ItemPurchased(
			ShopItemID.UpgradeExtraTime,
			PowerupManager.ExtraTimeLevel);
		
		RefreshNumber();
		RefreshPrice();
	}
}

public class LevelPowerupItem : PowerupItem
{
	protected override void RefreshNumber()
	{
		number = PlayerInfo.Level;
		base.RefreshNumber();
		
		// The buy button hides at level 100 and under the info pane; TryToBuy here does not check
		// that cap itself.
		TogglePurchaseButton(number != 100 && !isFlipped);
	}
	protected override void AwardItemAndRefresh()
	{
		PlayerInfo.LevelUp();
		ShopHistory.ItemPurchased(ShopItemID.LevelUp, PlayerInfo.Level);
		
		RefreshNumber();
	}
}
