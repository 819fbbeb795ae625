using UnityEngine;

/// <summary>
/// The stage map: its stage items in order, the parts that hold them, and the player's progress on it.
/// </summary>
public class StageItemManager : Singleton<StageItemManager>
{
    public StageItem[] stageItems;
    public GameObject[] part;

    public int TotalnowStage;
    public int nowplaystage;
    public int nowPart;
    public bool laststagechk;
    public bool stageclickchk;
    public bool nextplaychk;

    int StageStar(int stage)
    {
        var stars = GameManager.Instance.m_GameData.StageStar;
        return stage < stars.Count ? stars[stage] : 0;
    }

    // Sets every stage item from GameData and the tables; it runs again after a restore.
    public void Init()
    {
        TableDataManager table = Singleton<TableDataManager>.Instance;

        TotalnowStage = 0;
        while (TotalnowStage < stageItems.Length && StageStar(TotalnowStage) > 0)
        {
            TotalnowStage++;
        }

        for (int i = 0; i < stageItems.Length; i++)
        {
            StageItem item = stageItems[i];
            item.StageNumber = i;
            item.StageNumberSetting();
            item.stagestarsetting(StageStar(i));
            item.BGSetting(item.BG.spriteName, i > TotalnowStage);

            // The tables count stages from 1, as the stage labels do.
            GateWay gate = table.m_GateWay.Find(r => r.stage == i + 1);
            if (gate != null && item.GetComponentInChildren<gateway>() == null)
            {
                item.NeedStar = gate.needstar;
                item.GateWaySetting(gate.theme);
            }

            if (StageStar(i) == 0 && item.ogoldbox == null && table.m_GoldBoxStage.Exists(r => r.stage == i + 1))
            {
                item.GoldBoxSetting();
            }
        }
    }

    public void laststageitemchk()
    {
        laststagechk = TotalnowStage >= stageItems.Length - 1;
    }

    public void GoldBoxAchive()
    {
        nextplaychk = false;

        StageItem item = stageItems[nowplaystage];
        if (item.cgoldbox != null && item.cgoldbox.gameObject.activeSelf)
        {
            item.cgoldbox.openAniSetting();

            GameData data = GameManager.Instance.m_GameData;
            data.MyGold += Singleton<TableDataManager>.Instance.m_GoldBoxStage.Find(r => r.stage == nowplaystage + 1).gold;
            SecurityPlayerPrefs.SetInt("MyGold", data.MyGold);
        }
    }
}
