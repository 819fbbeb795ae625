/*
 * Represents one stage button on the stage map, holding its stage number, needed stars and best
 * star count, and showing stars, a gateway and a gold box as callers set them up. StageSelect
 * checks StageItemManager and GameManager flags before starting the three-match game for this
 * stage. After a game, aquiredStarSetting runs StarDisplay, which reveals newly earned stars one
 * by one with touch blocked. It then asks StageItemManager to award the gold box if the frontier
 * stage was played.
 */
using UnityEngine;
using System.Collections;

public class StageItem : MonoBehaviour {

    public UISprite BG;
    public UILabel stageNumberLabel;

    int m_stageNumber = 0;
    public int StageNumber
    {
        get
        {
            return m_stageNumber;
        }
        set
        {
            m_stageNumber = value;
        }
    }

    int m_NeedStar = 0;
    public int NeedStar
    {
        get
        {
            return m_NeedStar;
        }
        set
        {
            m_NeedStar = value;
        }
    }

    int m_MaxStar = 0;
    /// <summary>
    /// Reads and writes m_MaxStar, the best star count kept for this stage, which StarDisplay
    /// compares new results against.
    /// </summary>
    public int acquiredStar
    {
        get
        {
            return m_MaxStar;
        }
        set
        {
            m_MaxStar = value;
        }
    }

    int m_nowStar = 0;
    float chapter;
    public int gold;
    public int missiontype;
    public UISprite[] star;
    public UISprite[] starbg;

    public GameObject GateWay;

    public GoldBox closeGoldBox;
    public UISprite openGoldBox;
    public GoldBox cgoldbox;
    public UISprite ogoldbox;

    public int theme;

    
    public bool openchk;
    public int stagePart;

    public void StageSelect()
    {
        StageItemManager.Instance.laststageitemchk();

        if (StageItemManager.Instance.laststagechk)
        {
            GameManager.Instance.newstageclear = false;
        }

        // A pending newstageclear blocks selection unless laststageitemchk set laststagechk, which
        // clears the flag first.
        if (GameManager.Instance.newstageclear)
            return;

        // Stages beyond TotalnowStage are locked: with TotalnowStage 4, stage numbers 0 to 4 can
        // be chosen.
        if (StageNumber > StageItemManager.Instance.TotalnowStage)
        {
            return;
        }
        Singleton<SoundManager>.Instance.PlayEffect("play_click", false, 1f);
        GameManager.Instance.newstageclear = false;
        StageItemManager.Instance.nowplaystage = m_stageNumber;

        

        StageItemManager.Instance.stageclickchk = true;
        StageItemManager.Instance.nowPart = stagePart;
        // Picking the frontier stage sets nextplaychk so StarDisplay later calls GoldBoxAchive,
        // and hides every active part object.
        if (m_stageNumber == StageItemManager.Instance.TotalnowStage)
        {
            StageItemManager.Instance.stageclickchk = false;
            StageItemManager.Instance.nextplaychk = true;

            for (int i = 0; i < StageItemManager.Instance.part.Length; i++)
            {
                if (StageItemManager.Instance.part[i].activeSelf)
                {
                    StageItemManager.Instance.part[i].SetActive(false);
                }

            }
        }
        GameManager.Instance.m_specialmissionchk = false;
        GameManager.Instance.m_specialmissionstart = false;

        GameManager.Instance.SetGameState(GAMESTATE.ThreeMatch);
        // StageNumber is zero-based, so GameStart gets one more, matching the label from
        // StageNumberSetting.
        GameManager.Instance.GameStart(StageNumber + 1);
    }
    
    //RPC는 디스플레이에 스타를 표시//
    public void stagestarsetting(int cnt)
    {
        acquiredStar = cnt;

        
        for (int i = 0; i < 3;i++)
        {
            starbg[i].gameObject.SetActive(true);
        }

        // cnt indexes star directly, so it must not exceed that array's length.
        for (int i = 0; i < cnt; i++)
        {
            star[i].gameObject.SetActive(true);
        }
    }

    //게임종료후 별보여줌 -> RPC로 상황을 보여줌.//
    public void aquiredStarSetting(int cnt)
    {
        m_nowStar = cnt;

        StartCoroutine(StarDisplay());
    }

    IEnumerator StarDisplay()
    {
        GameManager.Instance.m_isTouch = false;

        int beforestar = m_MaxStar;
        // Only stars above the previous best are animated: with best 1 and new result 3, star[1]
        // and star[2] light up 0.3 seconds apart; a lower result reveals nothing.
        if (m_MaxStar < m_nowStar)
        {
            m_MaxStar = m_nowStar;
        }
        while (beforestar < m_MaxStar)
        {
            star[beforestar].gameObject.SetActive(true);
            beforestar++;
            Singleton<SoundManager>.Instance.PlayEffect("star_c", false, 1f);

            yield return new WaitForSeconds(0.3f);
        }

        yield return null;
        // Touch returns one frame after the last star, before the gold box check.
        GameManager.Instance.m_isTouch = true;
        if (StageItemManager.Instance.nextplaychk)
        {
            StageItemManager.Instance.GoldBoxAchive();
        }

    }

    public void GateWaySetting(int index)
    {
        GameObject Gate= Instantiate(GateWay);

        Gate.transform.parent = transform;
        Gate.transform.localPosition = Vector3.zero;
        // The label shows m_NeedStar, so NeedStar must be set before this call.
        Gate.GetComponentInChildren<UILabel>().text = m_NeedStar.ToString();

        Gate.GetComponent<gateway>().gatewaybgsetting(index);

        Gate.SetActive(true);
       
    }
   

    public void GoldBoxSetting()
    {
        cgoldbox = Instantiate(closeGoldBox);
        ogoldbox=Instantiate(openGoldBox);

        // The closed box keeps a reference to its open twin so GoldBox.ChangeGoldBox can show it;
        // only the closed one starts active.
        cgoldbox.OpenGoldBox = ogoldbox;

        cgoldbox.transform.parent = transform;
        ogoldbox.transform.parent = transform;

        cgoldbox.transform.localPosition = new Vector3(0, -12.5f, 0);
        ogoldbox.transform.localPosition = new Vector3(0, -12.5f, 0);




        cgoldbox.gameObject.SetActive(true);

        ogoldbox.gameObject.SetActive(false);
    }

    public void BGSetting(string iconName,bool graychk)
    {
        BG.spriteName = iconName;
        
        if(graychk)
        {
            BG.GrayScale(true);
        }
        else
        {
            BG.GrayScale(false);
        }

    }

    public void StageNumberSetting()
    {
        stageNumberLabel.text = (m_stageNumber + 1).ToString();
		
    }

    /// <summary>
    /// Swaps the boxes without touching the animator or the touch flag, unlike
    /// GoldBox.ChangeGoldBox.
    /// </summary>
    public void ChangeGoldBox()
    {
        cgoldbox.gameObject.SetActive(false);       
        ogoldbox.gameObject.SetActive(true);
    }
}
