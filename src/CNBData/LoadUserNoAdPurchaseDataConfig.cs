/*
 * Data holder with a single flag for a no-ads purchase, false until set.
 */
namespace CNBData
{
	public class LoadUserNoAdPurchaseDataConfig
	{
		public bool is_Purchase_NoAds = false;
	}
}
