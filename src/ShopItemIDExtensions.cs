public static class ShopItemIDExtensions
{
	// The id's number as text, e.g. "11" for UpgradeMagnet, as the server keys items
	public static string ToIntString(this ShopItemID id) {
		return ((int)id).ToString();
	}
}
