// Stand-in for Unity IAP and the app store (no store can be reached here). The store answers every
// purchase unpaid; only a test's own call to AnswerPaidForTests makes it answer paid.
namespace UnityEngine.Purchasing
{
	/// <summary>The app store as the game's IAP class sees it.</summary>
	public static class StoreStandIn
	{
		static bool answerPaid;

		/// <summary>For tests only: make purchases answer paid (true) or unpaid (false, the default).</summary>
		public static void AnswerPaidForTests(bool paid)
		{
			answerPaid = paid;
		}

		/// <summary>Asks the store to buy a product; true only if it was paid.</summary>
		public static bool Purchase(string productId)
		{
			return answerPaid;
		}

		/// <summary>The products the store says this player owns: none were paid for.</summary>
		public static string[] RestorePurchases()
		{
			return new string[0];
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	/// <summary>Unity IAP's receipt checks: the game imports the namespace but calls nothing in it.</summary>
	internal static class ReceiptChecks
	{
	}
}
