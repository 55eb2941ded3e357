/*
 * Shows one outfit set at a time and lets the player cycle through the sets, wrapping at both
 * ends. The buttons change to equip, buy with coins or buy with diamonds, depending on whether the
 * set is in use, owned or locked. Init must run before the pane is enabled, because OnEnable and
 * the switch methods read the manager and the set count that Init stores. ShowCurrentItem
 * refreshes everything on enable, on each switch and on each shop purchase, and it rebuilds the
 * displayed items through the manager. ClickedAction acts on the state the buttons show.
 */
using UnityEngine;

public class ItemSetPane : MonoBehaviour
{
	public TextMesh[] nameDisplay;
	public TextMesh coinPriceDisplay;
	public TextMesh diamondPriceDisplay;

	public GameObject button;
	public GameObject useButton;

	public GameObject capDisplayComps;
   public CapShadow capShadow;
	public Material nameUnderlayMat;

	CapItemManager manager;
	/// <summary>
	/// Index into the manager's itemSets, which the switch methods keep between 0 and itemCount-1.
	/// </summary>
	int currentItem;
	int itemCount;
	CapItemSet currentSet;
	/// <summary>
	/// Tracks which of the two name TextMeshes is visible. Each refresh writes the name into the
	/// other one and flips this value between 0 and 1.
	/// </summary>
	int currentNameDisplayNum;
	int currentPriceDisplayNum;
   public GameObject diamondPriceButton;
   public GameObject coinPriceButton;
	
	void Start()
	{
		ShopManager.ItemPurchasedEvent += ShowCurrentItem;
	}

	public void Init()
	{
		manager = CapItemManager.instance;
		itemCount = manager.Count();
		currentItem = PlayerInfo.UsedItemSet;
	}

	void OnDestroy()
	{
		ShopManager.ItemPurchasedEvent -= ShowCurrentItem;
	}
	void OnEnable()
	{
		currentItem = PlayerInfo.UsedItemSet;
		ShowCurrentItem();
	}

	void SwitchLeft()
	{
		currentItem--;
		// Wraps to the last set, so with 5 sets, moving left from 0 gives 4.
		if(currentItem < 0)
			currentItem = itemCount - 1;

		ShowCurrentItem();
	}
	void SwitchRight()
	{
		currentItem++;
		if(currentItem >= itemCount)
			currentItem = 0;
	
		ShowCurrentItem();
	}

	void ShowCurrentItem()
	{
		currentSet = manager.itemSets[currentItem];

		if(currentNameDisplayNum == 0){
			nameDisplay[0].gameObject.SetActive(false);

			nameDisplay[1].text = currentSet.setName;
			nameDisplay[1].gameObject.SetActive(true);
			currentNameDisplayNum = 1;
		}
		else{
			nameDisplay[1].gameObject.SetActive(false);
			
			nameDisplay[0].text = currentSet.setName;
			nameDisplay[0].gameObject.SetActive(true);
			currentNameDisplayNum = 0;
		}

		manager.CreateItems(currentSet.id);

		if(currentItem == PlayerInfo.UsedItemSet){
			SetForUsed();
		}
		else if(currentItem == 0 || PlayerInfo.unlockedOutfits[currentItem-1]){
			SetButtonForUse();
		}
		else if(currentSet.price.Diamonds > 0){
			SetButtonForBuy(true);
			diamondPriceDisplay.gameObject.SetActive(false);

			diamondPriceDisplay.text = currentSet.price.Diamonds.ToString();
			diamondPriceDisplay.gameObject.SetActive(true);
		}
		else{
			SetButtonForBuy(false);
			coinPriceDisplay.gameObject.SetActive(false);

			coinPriceDisplay.text = currentSet.price.Coins.ToString();
			coinPriceDisplay.gameObject.SetActive(true);
		}
	}

	public void ClickedAction()
	{
		// Clicking the set already in use does nothing.
		if(currentItem != PlayerInfo.UsedItemSet){
			if(currentItem == 0 || PlayerInfo.unlockedOutfits[currentItem-1]){
				PlayerInfo.UsedItemSet = currentSet.id;
				SetForUsed();
			}
			else if(currentSet.price.Diamonds > 0){
				// Diamond purchases go through the shop manager, and the pane refreshes when
				// ItemPurchasedEvent fires.
				ShopManager.BuyOutfit(currentSet.id);
			}
			else if(PlayerInfo.TryToSpend(currentSet.price.Coins)){
				PlayerInfo.UnlockOutfit(currentItem - 1);
				ShopHistory.ItemPurchased(ShopItemID.Outfit, currentItem);
				SetButtonForUse();
			}
		}
	}
	void SetButtonForUse()
	{
		button.SetActive(true);
		useButton.SetActive(true);
		coinPriceButton.SetActive(false);
		diamondPriceButton.SetActive(false);
	}
	void SetButtonForBuy(bool diamonds)
	{
		button.SetActive(false);
		useButton.SetActive(false);
		coinPriceButton.SetActive(!diamonds);
		diamondPriceButton.SetActive(diamonds);
	}
	void SetForUsed()
	{
		button.SetActive(false);
		useButton.SetActive(false);
		coinPriceButton.SetActive(false);
		diamondPriceButton.SetActive(false);
	}

	/// <summary>
	/// Shows or hides the pane and its cap display together. In both directions the items are
	/// rebuilt with the parameterless CreateItems, and then the manager restores the cap or
	/// prepares it for the shop.
	/// </summary>
	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
		capDisplayComps.SetActive(enable);

		if(!enable){
         capShadow.Reset();
			manager.CreateItems();
			manager.ResetCapOnShopExit();
		}
		else{
         capShadow.Toggle(true);
			manager.CreateItems();
			manager.SetupCapOnShopEnter();
		}
	}
}
