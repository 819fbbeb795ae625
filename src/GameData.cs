using System.Collections.Generic;

/// <summary>
/// The player's saved data; its public fields are what JsonWriter and JsonReader round-trip.
/// </summary>
public class GameData
{
    public int HotTimeDay;
    public bool HotTimeHour1;
    public bool HotTimeHour2;
    public bool HotTimeHour3;
    public int MyGold;
    public bool AdsFreeChk;
    // The best stars of each stage, by stage index.
    public List<int> StageStar = new List<int>();
    public int MyFoodTruck;

    public void SaveData_PlayerPrefs()
    {
        SecurityPlayerPrefs.SetInt("HotTimeDay", HotTimeDay);
        SecurityPlayerPrefs.SetInt("HotTimeHour1", HotTimeHour1 ? 1 : 0);
        SecurityPlayerPrefs.SetInt("HotTimeHour2", HotTimeHour2 ? 1 : 0);
        SecurityPlayerPrefs.SetInt("HotTimeHour3", HotTimeHour3 ? 1 : 0);
        SecurityPlayerPrefs.SetInt("MyGold", MyGold);
        SecurityPlayerPrefs.SetInt("AdsFreeChk", AdsFreeChk ? 1 : 0);
        SecurityPlayerPrefs.SetInt("MyFoodTruck", MyFoodTruck);
        for (int i = 0; i < StageStar.Count; i++)
        {
            SecurityPlayerPrefs.SetInt("StageStar" + i, StageStar[i]);
        }
    }
}
