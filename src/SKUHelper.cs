using System;

/// <summary>
/// Describes this build: a release for a desktop player (not iOS, not Fire TV, not the Amazon
/// Underground store), final unless the setting BINGO_NON_FINAL is 1. In-app purchases and ads are
/// offered.
/// </summary>
public static class SKUHelper
{
	/// <summary>
	/// True unless env var BINGO_NON_FINAL is 1: only a non-final build has the debug keys and test extras.
	/// </summary>
	public static bool IsFinal()
	{
		return Environment.GetEnvironmentVariable("BINGO_NON_FINAL") != "1";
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
