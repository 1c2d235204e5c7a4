/*
 * Tests IAPHelper's requests to an IAPServer double: the allow flag, a purchase commit, the
 * offline short cut and an error answer. The tests drive frames until no request is current or
 * queued.
 */
using StandIns;
using UnityEngine.UI;
using Xunit;

public class IAPHelperTests
{
	static IAPHelper CreateAgainst(IAPServer server)
	{
		BuildSettings.IAPHost = server.Host;
		// The instance is nulled so that Create builds a new helper against this server's host.
		IAPHelper.inst = null;
		IAPHelper.Create();
		return IAPHelper.inst;
	}

	static bool Idle(IAPHelper helper) { return helper.currentRequest == null && helper.requestQueue.Count == 0; }

	[Fact]
	public void FlagAndCommitFollowTheServer()
	{
		using (IAPServer server = new IAPServer { AllowIAP = 0 })
		{
			IAPHelper helper = CreateAgainst(server);
			helper.Request_IAPFlag();
			helper.Request_CommitIAP("gold_1");
			World.RunFramesUntil(() => Idle(helper));
			Assert.False(helper.AllowIAP);
			Assert.Equal(new[] { "gold_1" }, server.Purchases);
		}
	}

	[Fact]
	public void OfflineAllowsWithoutARequest()
	{
		using (IAPServer server = new IAPServer { AllowIAP = 0 })
		{
			IAPHelper helper = CreateAgainst(server);
			helper.online = false;
			helper.AllowIAP = false;
			helper.Request_IAPFlag();
			Assert.True(helper.AllowIAP);
			Assert.True(Idle(helper));
		}
	}

	[Fact]
	public void ErrorAnswerCallsNothingAndFreesTheQueue()
	{
		using (IAPServer server = new IAPServer { AllowIAP = 0 })
		{
			IAPHelper helper = CreateAgainst(server);
			bool called = false;
			// An error answer must not reach the callback and must leave AllowIAP as it was. The
			// next request is still sent.
			helper.DoRequest("9", "{}", answer => called = true);
			World.RunFramesUntil(() => Idle(helper));
			Assert.False(called);
			Assert.True(helper.AllowIAP);
			helper.Request_IAPFlag();
			World.RunFramesUntil(() => Idle(helper));
			Assert.False(helper.AllowIAP);
		}
	}
}
