/*
 * Row classes that TableDataManager's loaders fill, with one public field per column of a
 * pipe-separated table. Each class declares its fields in the order its loader reads the columns.
 */
using UnityEngine;

/// <summary>
/// One localized entry, with one string per Language member. GetLocalizeText finds it by index and
/// picks the string for the current language.
/// </summary>
public class LocalizingT
{
    public int index;
    public string kor;
    public string eng;
    public string ja;
    public string zh_TW;
    public string zh_CN;
    public string hi;
    public string ar;
    public string ru;
    public string de;
    public string pl;
    public string fr;
}

public class GateWay
{
    public int index;
    public int stage;
    public int needstar;
    public int theme;
}

public class GoldBoxStage
{
    public int index;
    public int stage;
    public int gold;
}

public class ShopList
{
    public int index;
    public int saletype;
    /// <summary>
    /// Stored as text, unlike the other columns of this row.
    /// </summary>
    public string price;
    public int gold;
    public int salegold;
}

public class DailyReward
{
    public int index;
    public int type;
    public int reward1;
    public int reward2;
}

public class FoodTruckinfo
{
    public int index;
    public int grade;
    public int openlevel;
    public int moveplus;
    public int scoreplus;
    public int goldplus;
    public int bonusplus;
}

public class MissionGold
{
    public int index;
    public int theme;
    public int rewardgold;
    public int rewardtruck;
}

public class BuyPrice
{
    public int index;
    /// <summary>
    /// Stored as text, while the columns around it are integers.
    /// </summary>
    public string type;
    public int typeindex;
    public int buyprice;
}

public class GPGSAchivement
{
    public int index;
    public int point;
    public int type;
    public int value;
}

/// <summary>
/// This is the only row class with no index field; its first column is num, stored as text.
/// </summary>
public class CpInfo
{
    public string num;
    public int value;
}

public class FreeReward
{
    public int index;
    public int cooltime;
    public int type;
    public int kind;
    public int reward;
}

public class Packageitem
{
    public int index;
    public int itemcnt;
    public int goldcnt;
    /// <summary>
    /// Stored as text, as in ShopList.
    /// </summary>
    public string price;
}
