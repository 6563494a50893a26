using System;
using TemplatePlugin.BLL;
using TemplatePlugin.Model;
using Xunit;

namespace Tests.Template012
{
    // The purchase, trial and expiry decision of CommodityBLL, taken against the server's time.
    [Collection("Linker")]
    public class CommodityRuleTests : IDisposable
    {
        private static readonly DateTime Server = new DateTime(2030, 6, 1, 12, 0, 0);
        private readonly CommodityBLL bll = new CommodityBLL();

        public CommodityRuleTests()
        {
            Linker.Linker.Instance.SetServerTime(Server);
        }

        public void Dispose()
        {
            Linker.Linker.Instance.SetServerTime(DateTime.Now);
        }

        private static Commodity Row(int isBuy, int isSupportTrial, double startDays, double endDays)
        {
            return new Commodity { isBuy = isBuy, isSupportTrial = isSupportTrial, useOutStartDate = Server.AddDays(startDays), useOutEndDate = Server.AddDays(endDays) };
        }

        [Fact]
        public void UnpaidAppIsNotUsable()
        {
            // A trial offer does not open the app even when the row carries dates around today.
            Assert.False(bll.CommodityCanUse(Row(0, 1, -1, 30)));
        }

        [Fact]
        public void BoughtAppIsUsableOnlyWithinItsPeriod()
        {
            Assert.True(bll.CommodityCanUse(Row(1, 0, -30, 30)));
            Assert.False(bll.CommodityCanUse(Row(1, 0, 1, 30)));
            Assert.False(bll.CommodityCanUse(Row(1, 0, -30, -0.01)));
        }
    }
}
