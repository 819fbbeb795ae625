using UnityEngine;
using Xunit;

// The engine stand-in is one world of static state, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TableTests
{
    [Fact]
    public void AllTwelveTablesLoadAndTextComesInTheChosenLanguage()
    {
        // The game's start loads every table, with nothing logged.
        Assert.Empty(HelperTests.Logs(() => Scene.Build()));
        TableDataManager table = Singleton<TableDataManager>.Instance;
        Assert.Equal(new[] { 7, 1, 3, 2, 3, 3, 2, 2, 2, 2, 2, 2 }, new[] {
            table.m_LocalizingData.Count, table.m_GateWay.Count, table.m_GoldBoxStage.Count, table.m_ShopList.Count,
            table.m_DailyReward.Count, table.m_Foodtruck.Count, table.m_missiongold.Count, table.m_buyprice.Count,
            table.m_achivement.Count, table.m_cp.Count, table.m_FreeRewardlist.Count, table.m_packageitem.Count });
        Assert.Equal("$2.99", table.m_packageitem[0].price);

        table.LocalTextSetting("de");
        Assert.Equal("Dieser Gutschein ist abgelaufen.", table.GetLocalizeText(182));
        table.LocalTextSetting("ko");
        Assert.Equal("이미 사용한 쿠폰입니다.", table.GetLocalizeText(189));
    }
}
