/*
 * Serializable pair of coin and diamond amounts with plain get and set access; the private fields
 * are serialized by Unity.
 */
using UnityEngine;

[System.Serializable]
public class Price
{
	[SerializeField] private int coins;
	[SerializeField] private int diamonds;

	public Price(int coin, int diamonds)
	{
		this.coins = coin;
		this.diamonds = diamonds;
	}
	
	public int Coins
	{
		get { return coins; }
		set { coins = value; }
	}
	
	public int Diamonds
	{
		get { return diamonds; }
		set { diamonds = value; }
	}
}
