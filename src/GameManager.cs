using UnityEngine;

public enum GAMESTATE
{
    ThreeMatch,
}

/// <summary>
/// Holds the game's flags and data, and starts the game: loads every table and sets the stage map up.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public bool m_isTouch = true;
    public bool newstageclear;
    public bool m_specialmissionchk;
    public bool m_specialmissionstart;
    public bool dailyrewardchk;
    public bool m_adsRewardchk;
    public int m_coupongold;
    public bool m_coupongoldechk;
    public GameData m_GameData = new GameData();

    public GAMESTATE m_GameState;
    // The stage that the three-match board is to play.
    public int m_PlayStage;

    void Start()
    {
        TableDataManager table = Singleton<TableDataManager>.Instance;
        table.Load_LocalizingTable();
        table.Load_GateWay();
        table.Load_GoldBox();
        table.Load_Shop();
        table.Load_DailyReward();
        table.Load_FoodTruck();
        table.Load_MissionGold();
        table.Load_BuyGold();
        table.Load_Achivement();
        table.Load_Cp();
        table.Load_FreeCoinReward();
        table.Load_PackageItem();

        StageItemManager.Instance.Init();
    }

    public void SetGameState(GAMESTATE state)
    {
        m_GameState = state;
    }

    public void GameStart(int stage)
    {
        m_PlayStage = stage;
    }
}
