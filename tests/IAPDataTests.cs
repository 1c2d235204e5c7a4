/*
 * Checks IAPData's stored purchases and issued receipts, read back through Load and dropped by
 * Clear; an empty receipt records nothing, and a repeated one is kept once.
 */
using Xunit;

public class IAPDataTests
{
	[Fact]
	public void PurchasesPersistUntilCleared()
	{
		World.Fresh();
		IAPData.Add("gold_1", "receipt-1");
		Assert.True(IAPData.Status("gold_1"));
		Assert.False(IAPData.Load().IssuePurchase("receipt-1"));
		IAPData.IssueSet("receipt-1", true);
		Assert.True(IAPData.Load().IssuePurchase("receipt-1"));
		IAPData.Clear();
		Assert.False(IAPData.Status("gold_1"));
	}

	[Fact]
	public void EmptyReceiptOrRepeatRecordsNothingNew()
	{
		World.Fresh();
		IAPData.Add("gold_1", "");
		Assert.False(IAPData.Status("gold_1"));
		IAPData.Add("gold_1", "receipt-1");
		IAPData.Add("gold_1", "receipt-1");
		Assert.Single(IAPData.Load().buyList);
	}
}
