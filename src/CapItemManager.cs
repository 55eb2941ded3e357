/*
 * Dresses the cap with the item set at PlayerInfo.UsedItemSet or a given index. Old items are
 * cleared, and the set's head and board prefabs are instantiated and handed to the cap. Boots and
 * cap textures fall back to the defaults when the set leaves them empty. Entering the shop
 * switches the cap to shop mode before rebuilding.
 */
using UnityEngine;

public class CapItemManager : MonoBehaviour
{
	public static CapItemManager instance;
	public Cap cap;
	public CapItemSet[] itemSets;
	private CapItemSet currentSet;

	public Material capMaterial;
	public Texture2D defaultShoesTexture;
	public Texture2D defaultCapTexture;

	private void Awake()
	{
		// The last instance to run Awake is the one reached through instance.
		instance = this;
	}

	public void SetupCapOnShopEnter()
	{
		cap.ToggleShopMode(true);
		CreateItems();
	}

	public void ResetCapOnShopExit()
	{
		cap.ToggleShopMode(false);
	}

	public void CreateItems()
	{
		CreateItems(PlayerInfo.UsedItemSet);
	}

	public void CreateItems(int setID)
	{
		ClearItems();

		// setID indexes itemSets directly, so it must lie between 0 and Count() - 1.
		currentSet = itemSets[setID];
		if (currentSet != null)
		{
			if (currentSet.headItem != null)
			{
				GameObject go = Instantiate(currentSet.headItem);
				cap.SetHeadItem(go);
			}
			
			if (currentSet.bootsTexture != null)
			{
				capMaterial.mainTexture = currentSet.bootsTexture;
			}
			else
			{
				capMaterial.mainTexture = defaultShoesTexture;
			}

			if (currentSet.capTexture != null)
			{
				CapTextBaker.SwitchTexture(currentSet.capTexture);
			}
			else
			{
				CapTextBaker.SwitchTexture(defaultCapTexture);
			}

			if (currentSet.boardItem != null)
			{
				GameObject go = Instantiate(currentSet.boardItem);
				cap.SetBoardItem(go);
			}
		}
	}

	public int Count()
	{
		return itemSets.Length;
	}

	private void ClearItems()
	{
		cap.ClearItems();
	}
}
