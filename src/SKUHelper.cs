/// <summary>
/// Describes this build: a final release for a desktop player (not iOS, not Fire TV, not the
/// Amazon Underground store). In-app purchases and ads are offered.
/// </summary>
public static class SKUHelper
{
	public static bool IsFinal()
	{
		return true;
	}

	public static bool IsIOS()
	{
		return false;
	}

	public static bool IsFireTV()
	{
		return false;
	}

	public static bool isAmazonUnderground()
	{
		return false;
	}

	public static bool CanUseIAP()
	{
		return !isAmazonUnderground();
	}

	public static bool CanShowAds()
	{
		return !isAmazonUnderground();
	}
}
