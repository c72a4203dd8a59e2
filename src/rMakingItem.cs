/// <summary>
/// Pairs a UISprite for the item picture with a UILabel for its quantity.
/// </summary>
public struct rMakingItem
{
	public UISprite mItemPic;

	public UILabel mQuant;
}
