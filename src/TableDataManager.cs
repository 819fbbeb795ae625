/*
 * Loads the game's data tables from pipe-separated text assets under Resources/Table into public
 * lists, and looks up localized strings by index. Each Load_ method reads its asset, splits it on
 * '\n' and stops at the first empty line. It parses the columns of each line by position and
 * appends one row object to its list. Any exception is caught and logged, and rows added before
 * the failure stay in the list. Loads never clear their list, so calling one twice duplicates its
 * rows. LocalTextSetting sets currentLanguage, which GetLocalizeText reads.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TableDataManager : Singleton<TableDataManager>
{   
    /// <summary>
    /// Member order matters: LocalTextSetting casts a position in its code array to this enum, and
    /// the persisted value is that int, so KO is 0 and FR is 10.
    /// </summary>
    public enum Language
    {
        KO, //한글
        EN, //영어
        JA, //일본어
        ZH_TW, //중국어 번체
        ZH_CN, //중국어 간체
        HI, //힌디어
        AR, //아랍어
        RU, //러시아어
        DE, //독일어
        PL, //폴란드어
        FR, //프랑스어
    }
    /// <summary>
    /// The language GetLocalizeText answers in; LocalTextSetting changes it.
    /// </summary>
    public Language currentLanguage = Language.EN;
    public Language changeLanguage = Language.EN;

    //==============================================
    //☆테이블 리스트
    //==============================================

    //단어 리스트
    public List<LocalizingT> m_LocalizingData = new List<LocalizingT>();
    //게이트 웨이
    public List<GateWay> m_GateWay = new List<GateWay>();
    //골드박스 지급
    public List<GoldBoxStage> m_GoldBoxStage = new List<GoldBoxStage>();

    //상점리스트
    public List<ShopList> m_ShopList = new List<ShopList>();

    //출석체크보상
    public List<DailyReward> m_DailyReward = new List<DailyReward>();

    //푸드트럭정보
    public List<FoodTruckinfo> m_Foodtruck = new List<FoodTruckinfo>();

    //미션이펙트
    public List<MissionGold> m_missiongold = new List<MissionGold>();

    //구입가격정보
    public List<BuyPrice> m_buyprice = new List<BuyPrice>();

    //구글업적
    public List<GPGSAchivement> m_achivement = new List<GPGSAchivement>();

    //cp정보
    public List<CpInfo> m_cp = new List<CpInfo>();

    //자유지급보상
    public List<FreeReward> m_FreeRewardlist = new List<FreeReward>();

    //패키지 아이템
    public List<Packageitem> m_packageitem = new List<Packageitem>();

    //======================================================
    //☆ 테이블 로드
    //======================================================
    //☆ 로컬 라이잉 테이블
    public void Load_LocalizingTable()
    {
        // Declared outside the try so the catch can log the zero-based line that failed; a bad
        // first line logs 0.
        int rowIndex = 0;
        try
        {
            // A missing asset leaves texttable null, and the next line throws into the catch with
            // no rows added.
            TextAsset texttable = Resources.Load("Table/Text", typeof(TextAsset)) as TextAsset;
            string[] lines = texttable.text.Split(new char[] { '\n' });

            for (int ii = 0; ii < lines.Length;  ii++)
            {
                rowIndex = ii;
                // The empty string Split yields after a trailing newline also ends the loop, and
                // so does any blank line in the middle, so rows after it are never read.
                if (lines[ii] == string.Empty)
                {
                    break;
                }
              
                // Reads twelve columns by position: the index, then one string per language in
                // enum order. A row with fewer columns throws IndexOutOfRangeException and ends
                // the whole load, while extra columns are ignored.
                string[] column = lines[ii].Split(new char[] { '|' });
                LocalizingT ldata = new LocalizingT();
                int i = 0;
                // A non-numeric first cell, such as a header row, makes int.Parse throw and aborts
                // the load at that row.
                ldata.index = int.Parse(column[i]); i++;
                ldata.kor = column[i]; i++;
                ldata.eng = column[i]; i++;
                ldata.ja = column[i]; i++;
                ldata.zh_TW = column[i]; i++;
                ldata.zh_CN = column[i]; i++;
                ldata.hi = column[i]; i++;
                ldata.ar = column[i]; i++;
                ldata.ru = column[i]; i++;
                ldata.de = column[i]; i++;
                ldata.pl = column[i]; i++;
                ldata.fr = column[i]; i++;

                // Indexes are not checked for duplicates; GetLocalizeText uses List.Find, so the
                // first row loaded with an index wins.
                m_LocalizingData.Add(ldata);
            }
        }
        catch
        {
            Debug.LogError("Error :" + rowIndex + "  Load_LocalizingTable");
        }
    }

    //언어 선택
    public void LocalTextSetting(string getlanguagetype)
    {
        // Codes are matched by exact, case-sensitive comparison at the same position as the enum:
        // "en" gives EN (1) and "zh_TW" gives ZH_TW (3). An unknown code or "EN" leaves
        // currentLanguage unchanged.
        string[] languagetype = { "ko", "en", "ja", "zh_TW", "zh_CN", "hi", "ar", "ru", "de", "pl", "fr" };
        for (int i = 0; i < languagetype.Length; i++)
        {
            if (languagetype[i].Equals(getlanguagetype))
            {
                currentLanguage = (Language)i;
                break;
            }
        }

        // The value is saved even when no code matched. It is read through the singleton Instance
        // rather than this, and stored as the enum position, for example 1 for EN.
        SecurityPlayerPrefs.SetInt("CurrenLanguage", (int)TableDataManager.Instance.currentLanguage);
    }

    public string GetLocalizeText(int nIndex)
    {
        // Checks for the index first so that a missing one logs and returns the placeholder text
        // instead of reading a field of the null that Find would return.
        if (!m_LocalizingData.Exists(r => r.index == nIndex))
        {
            Debug.LogError(nIndex + " : Localizing Data NULL");
            return "NULL Data";
        }       

        // Every case runs its own linear Find over the list, so each lookup costs time in
        // proportion to the number of rows.
        switch (currentLanguage)
        {
            case Language.KO:
                return m_LocalizingData.Find(r => r.index == nIndex).kor;
            case Language.EN:
                return m_LocalizingData.Find(r => r.index == nIndex).eng;

            case Language.JA:
                return m_LocalizingData.Find(r => r.index == nIndex).ja;

            case Language.ZH_TW:
                return m_LocalizingData.Find(r => r.index == nIndex).zh_TW;

            case Language.ZH_CN:
                return m_LocalizingData.Find(r => r.index == nIndex).zh_CN;

            // HI, AR, RU and PL all return the eng column, even though their own columns are
            // loaded into each row.
            case Language.HI:
                return m_LocalizingData.Find(r => r.index == nIndex).eng;

            case Language.AR:
                return m_LocalizingData.Find(r => r.index == nIndex).eng;

            case Language.RU:
                return m_LocalizingData.Find(r => r.index == nIndex).eng;

            case Language.DE:
                return m_LocalizingData.Find(r => r.index == nIndex).de;

            case Language.PL:
                return m_LocalizingData.Find(r => r.index == nIndex).eng;

            case Language.FR:
                return m_LocalizingData.Find(r => r.index == nIndex).fr;

            // Reached only for an int cast to Language outside the eleven named members, which
            // gets English.
            default:
                return m_LocalizingData.Find(r => r.index == nIndex).eng;
        }
    }

    //☆ 게이트 웨이
    public void Load_GateWay()
    {
        try
        {
            // Gateway rows take four integer columns: index, stage, needstar, theme. A non-integer
            // cell or a short row throws, and the catch logs only the method name with no row
            // number.
            TextAsset texttable = Resources.Load("Table/1_gateway", typeof(TextAsset)) as TextAsset;
            string[] lines = texttable.text.Split(new char[] { '\n' });

            for (int ii = 0; ii < lines.Length; ii++)
            {
                if (lines[ii] == string.Empty)
                {
                    break;
                }

                string[] column = lines[ii].Split(new char[] { '|' });
                GateWay row = new GateWay();
                int i = 0;
                row.index = int.Parse(column[i]); i++;
                row.stage = int.Parse(column[i]); i++;
                row.needstar = int.Parse(column[i]); i++;
                row.theme = int.Parse(column[i]); i++;

                m_GateWay.Add(row);
            }
        }
        catch
        {
            Debug.LogError("Load_GateWay");
        }
    }
    //☆ 골드박스 테이블
    public void Load_GoldBox()
    {
        try
        {
            // Gold box rows take three integer columns: index, stage, gold.
            TextAsset texttable = Resources.Load("Table/2_goldbox", typeof(TextAsset)) as TextAsset;
            string[] lines = texttable.text.Split(new char[] { '\n' });

            for (int ii = 0; ii < lines.Length; ii++)
            {
                if (lines[ii] == string.Empty)
                {
                    break;
                }

                string[] column = lines[ii].Split(new char[] { '|' });
                GoldBoxStage row = new GoldBoxStage();
                int i = 0;
                row.index = int.Parse(column[i]); i++;
                row.stage = int.Parse(column[i]); i++;
                row.gold = int.Parse(column[i]); i++;
          
                m_GoldBoxStage.Add(row);
            }
        }
        catch
        {
            Debug.LogError("Load_GoldBox");
        }
    }
    //☆ 상점 테이블
    public void Load_Shop()
    {
        try
        {
            // Shop rows take five columns. All are parsed as integers except price, the third,
            // which is kept as raw text.
            TextAsset texttable = Resources.Load("Table/5_store", typeof(TextAsset)) as TextAsset;
            string[] lines = texttable.text.Split(new char[] { '\n' });

            for (int ii = 0; ii < lines.Length; ii++)
            {
                if (lines[ii] == string.Empty)
                {
                    break;
                }

                string[] column = lines[ii].Split(new char[] { '|' });
                ShopList row = new ShopList();
                int i = 0;
                row.index = int.Parse(column[i]); i++;
                row.saletype = int.Parse(column[i]); i++;
                // Kept as a string, so any text, including an empty cell, loads without error
                // here.
                row.price = column[i]; i++;
                row.gold = int.Parse(column[i]); i++;
                row.salegold = int.Parse(column[i]); i++;

                m_ShopList.Add(row);
            }
        }
        catch
        {
            Debug.LogError("Load_Shop");
        }
    }
    //☆ 출석체크 보상
    public void Load_DailyReward()
    {
        try
        {
            // Daily reward rows take four integer columns: index, type, reward1, reward2.
            TextAsset texttable = Resources.Load("Table/4_daily_reward", typeof(TextAsset)) as TextAsset;
            string[] lines = texttable.text.Split(new char[] { '\n' });

            for (int ii = 0; ii < lines.Length; ii++)
            {
                if (lines[ii] == string.Empty)
                {
                    break;
                }

                string[] column = lines[ii].Split(new char[] { '|' });
                DailyReward row = new DailyReward();
                int i = 0;
                row.index = int.Parse(column[i]); i++;
                row.type = int.Parse(column[i]); i++;
                row.reward1 = int.Parse(column[i]); i++;
                row.reward2 = int.Parse(column[i]); i++;

                m_DailyReward.Add(row);
            }
        }
        catch
        {
            Debug.LogError("Load_DailyReward");
        }
    }
    //☆ 푸드트럭 테이블
    public void Load_FoodTruck()
    {
        try
        {
            // Food truck rows take seven integer columns, in this order: index, grade, openlevel,
            // moveplus, scoreplus, goldplus, bonusplus.
            TextAsset texttable = Resources.Load("Table/6_foodcar", typeof(TextAsset)) as TextAsset;
            string[] lines = texttable.text.Split(new char[] { '\n' });

            for (int ii = 0; ii < lines.Length; ii++)
            {
                if (lines[ii] == string.Empty)
                {
                    break;
                }

                string[] column = lines[ii].Split(new char[] { '|' });
                FoodTruckinfo row = new FoodTruckinfo();
                int i = 0;
                row.index = int.Parse(column[i]); i++;
                row.grade = int.Parse(column[i]); i++;
                row.openlevel = int.Parse(column[i]); i++;
                row.moveplus = int.Parse(column[i]); i++;
                row.scoreplus = int.Parse(column[i]); i++;
                row.goldplus = int.Parse(column[i]); i++;
                row.bonusplus = int.Parse(column[i]); i++;                

                m_Foodtruck.Add(row);
            }
        }
        catch
        {
            Debug.LogError("Load_FoodTruck");
        }
    }
    //☆ 미션 테이블
    public void Load_MissionGold()
    {
        try
        {
            // Mission rows take four integer columns: index, theme, rewardgold, rewardtruck.
            TextAsset texttable = Resources.Load("Table/7_mission", typeof(TextAsset)) as TextAsset;
            string[] lines = texttable.text.Split(new char[] { '\n' });

            for (int ii = 0; ii < lines.Length; ii++)
            {
                if (lines[ii] == string.Empty)
                {
                    break;
                }

                string[] column = lines[ii].Split(new char[] { '|' });
                MissionGold row = new MissionGold();
                int i = 0;
                row.index = int.Parse(column[i]); i++;
                row.theme = int.Parse(column[i]); i++;
                row.rewardgold = int.Parse(column[i]); i++;
                row.rewardtruck = int.Parse(column[i]); i++;           

                m_missiongold.Add(row);
            }
        }
        catch
        {
            Debug.LogError("Load_MissionGold");
        }
    }

    //구입가격정보
    public void Load_BuyGold()
    {
        try
        {
            // Buy price rows take four columns: index, then type as text, then typeindex and
            // buyprice as integers.
            TextAsset texttable = Resources.Load("Table/8_buyprice", typeof(TextAsset)) as TextAsset;
            string[] lines = texttable.text.Split(new char[] { '\n' });

            for (int ii = 0; ii < lines.Length; ii++)
            {
                if (lines[ii] == string.Empty)
                {
                    break;
                }

                string[] column = lines[ii].Split(new char[] { '|' });
                BuyPrice row = new BuyPrice();
                int i = 0;
                row.index = int.Parse(column[i]); i++;
                row.type = column[i]; i++;
                row.typeindex = int.Parse(column[i]); i++;
                row.buyprice = int.Parse(column[i]); i++;           

                m_buyprice.Add(row);
            }
        }
        catch
        {
            Debug.LogError("Load_BuyGold error");
        }
    }

    //☆ gpgs 테이블
    public void Load_Achivement()
    {
        try
        {
            // Achievement rows take four integer columns: index, point, type, value.
            TextAsset texttable = Resources.Load("Table/9_gpgs", typeof(TextAsset)) as TextAsset;
            string[] lines = texttable.text.Split(new char[] { '\n' });

            for (int ii = 0; ii < lines.Length; ii++)
            {
                if (lines[ii] == string.Empty)
                {
                    break;
                }

                string[] column = lines[ii].Split(new char[] { '|' });
                GPGSAchivement row = new GPGSAchivement();
                int i = 0;
                row.index = int.Parse(column[i]); i++;
                row.point = int.Parse(column[i]); i++;
                row.type = int.Parse(column[i]); i++;
                row.value = int.Parse(column[i]); i++;            

                m_achivement.Add(row);
            }
        }
        catch
        {
            Debug.LogError("Load_Achivement error");
        }
    }

    //☆ cp 테이블
    public void Load_Cp()
    {
        try
        {
            // This table has no index column: the first cell is stored as text in num and the
            // second is parsed as value.
            TextAsset texttable = Resources.Load("Table/10_cp", typeof(TextAsset)) as TextAsset;
            string[] lines = texttable.text.Split(new char[] { '\n' });

            for (int ii = 0; ii < lines.Length; ii++)
            {
                if (lines[ii] == string.Empty)
                {
                    break;
                }

                string[] column = lines[ii].Split(new char[] { '|' });
                CpInfo row = new CpInfo();
                int i = 0;
                row.num = column[i]; i++;
                row.value = int.Parse(column[i]); i++;           

                m_cp.Add(row);
            }
        }
        catch
        {
            Debug.LogError("Load_cp error");
        }
    }

    //☆ 자유지급보상 테이블
    public void Load_FreeCoinReward()
    {
        try
        {
            // Free reward rows take five integer columns: index, cooltime, type, kind, reward.
            TextAsset texttable = Resources.Load("Table/11_freecoin", typeof(TextAsset)) as TextAsset;
            string[] lines = texttable.text.Split(new char[] { '\n' });

            for (int ii = 0; ii < lines.Length; ii++)
            {
                if (lines[ii] == string.Empty)
                {
                    break;
                }

                string[] column = lines[ii].Split(new char[] { '|' });
                FreeReward row = new FreeReward();
                int i = 0;
                row.index = int.Parse(column[i]); i++;
                row.cooltime = int.Parse(column[i]); i++;
                row.type = int.Parse(column[i]); i++;
                row.kind = int.Parse(column[i]); i++;
                row.reward = int.Parse(column[i]); i++;

                m_FreeRewardlist.Add(row);
            }
        }
        catch
        {
            Debug.LogError("Load_FreeCoinReward error");
        }
    }

    //☆ 패키지  테이블
    public void Load_PackageItem()
    {
        try
        {
            // Package rows take index, itemcnt and goldcnt as integers; price, the fourth column,
            // stays text.
            TextAsset texttable = Resources.Load("Table/12_specialitem", typeof(TextAsset)) as TextAsset;
            string[] lines = texttable.text.Split(new char[] { '\n' });

            for (int ii = 0; ii < lines.Length; ii++)
            {
                if (lines[ii] == string.Empty)
                {
                    break;
                }

                string[] column = lines[ii].Split(new char[] { '|' });
                Packageitem row = new Packageitem();
                int i = 0;
                row.index = int.Parse(column[i]); i++;
                row.itemcnt = int.Parse(column[i]); i++;
                row.goldcnt = int.Parse(column[i]); i++;
                row.price = column[i]; i++;
               
                m_packageitem.Add(row);
            }
        }
        catch
        {
            Debug.LogError("Load_PackageItem error");
        }
    }
}
