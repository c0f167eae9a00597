/// <summary>
/// Market entry kinds, as PlayerPartsController.SetPlayerPartSprite takes them.
/// </summary>
public class MarketItem
{
	public enum MarketItemType
	{
		Default,
		Purchased
	}
}
