/*
 * Client side of a set of server calls: mail, coupons, purchase verification, save backup and
 * restore, and server time. All of them go through MadRalvarenRest and are answered through its
 * single OnRalvarenResponse event. Each request method removes and then re-adds Ack_Result so it
 * is subscribed once. It then serializes one of the small request classes with JsonWriter and
 * posts it with a Req_Type value as the id. Ack_Result unsubscribes on every reply and ignores
 * error strings. For the rest it switches on the id, deserializes the matching reply class and
 * updates GameManager, SecurityPlayerPrefs and popups. The server-time call uses its own handler,
 * onResult, and a fixed request id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using UnityEngine.Networking;
using System.Text; 

internal class CurrenTime
{
    /// <summary>
    /// Milliseconds that onResult turns into a DateTime counted from DateTime's zero tick.
    /// </summary>
    public long currentTime;
}

internal class Req_DevPayLoad
{
    public string userId;
    public int itemId;
    public int price;
}
internal class Ack_DevPayLoad
{
    public string developerPayLoad;
    public long create_time;
}

//google PayLoad 구조체 
internal class Req_Receipte
{
    /// <summary>
    /// Outer receipt JSON. Payload holds a second JSON string: Req_verifyGooglePayLoad parses it as
    /// Req_Payload, while Req_verifyiOSPurchase forwards it unparsed.
    /// </summary>
    public string Store;
    public string TransctionID;
    public string Payload;
}

internal class Req_Payload
{
    /// <summary>
    /// json is spliced verbatim into the verifyGooglePayLoad body as purchaseData.
    /// </summary>
    public string json;
    public string signature;
}

//iOS 구정체 
internal class Req_verifyiOSData
{
    public string userId;
    public int price;
    /// <summary>
    /// Holds the outer receipt's Payload string exactly as received.
    /// </summary>
    public string receipt;
}

//Payload 구조체 
internal class Ack_Payload
{
    public bool success;
    public int detail;
    public string Message;

    public Result result = new Result();
    public class Result
    {
        public string developerPayLoad;
        public string user_id;
        public string item_id;
        public string create_time;
        public string verify_time;
        public string order_id;
        public string product_id;
        public string completed;
    }
}

//coupon 구조체
internal class Req_Coupon
{
    public string coupon;
    public string userId;
}
internal class Ack_Coupon
{
    /// <summary>
    /// Ack_Result acts on detail: 0 grants the coupon gold, 1 to 3 show a localized failure text.
    /// item must parse as an int.
    /// </summary>
    public bool success;
    public int detail;
    public string item;
}

//userData Backup
internal class Req_DataBackup
{
    public string uid;
    /// <summary>
    /// Base64 text of the AES-encrypted save string, built in Req_userDataBackup.
    /// </summary>
    public object data;
}
internal class Ack_DataBackup
{
    public bool success;
    public int info;
    public string detail;
}

//userData Restore
internal class Req_DataRestore
{
    public string uid;
}
internal class Ack_DataRestore
{
    public bool success;
    public int info;
    /// <summary>
    /// On success this holds the Base64 ciphertext that Ack_Result decrypts back into GameData.
    /// </summary>
    public string detail;
}

internal class MailList
{
    public string userId;
    /// <summary>
    /// Req_getMailList always asks for the first page of 10.
    /// </summary>
    public int listCount;
    public int page;
}

internal class Rev_Mail
{
    public string mailId;
    public string message;
    public string sender;
    public string confirmation;
    /// <summary>
    /// Ack_Result parses this as an integer amount of gold.
    /// </summary>
    public string item;
}
internal class Del_Mail
{
    public string mailId;
}

internal class Rev_delMail
{
    public bool success;
}
internal class Rev_mailList
{
    public List<Rev_Mail> result = new List<Rev_Mail>();
}


internal class Item_info
{
    /// <summary>
    /// The whole object is serialized to a JSON string and stored in Send_MailList.item, so the
    /// mail body nests JSON text as a string.
    /// </summary>
    public int type;
    public int grade;
    public int value;
}
internal class Send_MailList
{
    public string senderName;
    public string reciverId;
    public string message;
    public string confirmation;
    public string item;
}
internal class Rev_sendMail
{
    public bool success;
}

public class NetWorkManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last NetWorkManager to wake is the one reached through it.
    /// </summary>
    public static NetWorkManager instance;

    /// <summary>
    /// Values double as the ids passed to post and handed back to Ack_Result, so their order fixes
    /// the ids 0 to 8. The time request's id 1234 lies outside this range.
    /// </summary>
    public enum Req_Type
    {
        getGooglePlayLoad = 0,
        verifyGooglePayLoad,
        getMailList,
        sendMailList,
        delMail,
        confirmCoupon,
        userDataBackup,
        userDataRestore,
        verifyiOSPurchase,
    }

    /// <summary>
    /// uuid of the last restore request, applied with Native_Brige.SetUUID only after a successful
    /// restore reply.
    /// </summary>
    private string _uuid;
    public string developer_PayLoad;
    /// <summary>
    /// -1 means no time request is pending; onResult matches replies against it.
    /// </summary>
    private int _requestId = -1;

    private void Awake()
    {
        instance = this;
    }

    public void requestGetMailList()
    {
        MadRalvarenRest http = MadRalvarenRest.Instance;
        // Removing before adding keeps one subscription even after repeated calls; a second copy
        // would handle every reply twice.
        http.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);
        http.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);

        MailList req = new MailList();
        req.userId = Native_Brige.GetUUID();
        req.listCount = 10;
        req.page = 1;

        string jsonReq = JsonWriter.Serialize(req);
        http.post((int)Req_Type.getMailList, "getMailList", jsonReq);
    }

    public void requestDeleteMail(string delmailid)
    {
        MadRalvarenRest http = MadRalvarenRest.Instance;
        http.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);
        http.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);

        Del_Mail req = new Del_Mail();
        req.mailId = delmailid;

        string jsonReq = JsonWriter.Serialize(req);
        http.post((int)Req_Type.delMail, "deleteMail", jsonReq);
    }

    public void requestSendMail()
    {
        MadRalvarenRest http = MadRalvarenRest.Instance;
        http.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);
        http.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);

        Send_MailList req = new Send_MailList();
        // Sender, receiver, message and item are fixed values, not parameters.
        req.senderName = "user2";
        req.reciverId = "user1";
        req.message = "send mail test!!!!";

        Item_info item = new Item_info();
        item.type = 3; // type = 1보석, 2: los, 3: 금화 
        item.grade = 0;
        item.value = 100000;

        // The item goes in as its own JSON string, so the server receives JSON text nested inside
        // a string field.
        string strItem = JsonWriter.Serialize(item);
        req.item = strItem;

        string jsonReq = JsonWriter.Serialize(req);
        http.post((int)Req_Type.sendMailList, "sendMail", jsonReq);
    }

	public void requestGetCurrentTime()
	{
		MadRalvarenRest.Instance.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(onResult);
		MadRalvarenRest.Instance.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(onResult);

		// Ack_Result, if still subscribed, would cast this id to an undefined Req_Type and match
		// no case.
		_requestId = 1234;
		MadRalvarenRest.Instance.post(_requestId, "getCurrentTime", "{}");

	}

	public void onResult(int id, string resJson)
	{
		// Other ids and error replies are skipped without unsubscribing, so onResult stays
		// attached until a matching success arrives.
		if (id != _requestId || resJson.StartsWith("request error"))
		{
			return;
		}

		// Cleared so that a repeated reply with the same id is ignored.
		_requestId = -1;

		CurrenTime ct = JsonReader.Deserialize<CurrenTime>(resJson);

		//서버에서 현재시각(millSecond) 가져옴
		TimeSpan span = TimeSpan.FromMilliseconds(ct.currentTime);
		// The milliseconds are counted from DateTime's zero tick; for example, 3,600,000 gives Day
		// 1, Hour 1.
		DateTime currentDateTime = new DateTime(span.Ticks);

		int nMonth = currentDateTime.Month;
        int nDay = currentDateTime.Day;
        int nHour = currentDateTime.Hour;
        int nMinute = currentDateTime.Minute;
        // Both flags are cleared on each successful time reply, before the windows below may set
        // dailyrewardchk again.
        GameManager.Instance.dailyrewardchk = false;
        GameManager.Instance.m_adsRewardchk = false;
        // On the stored day, each window grants dailyrewardchk at most once, and its flag is kept
        // in memory and in SecurityPlayerPrefs. For example, hour 11 with HotTimeHour2 false
        // grants and sets the flag; a later reply at hour 12 then grants nothing.
        if (GameManager.Instance.m_GameData.HotTimeDay == nDay)
        {
            if ( 2 <= nHour && nHour < 5 )
            {
                if (!GameManager.Instance.m_GameData.HotTimeHour1)
                {
                    GameManager.Instance.dailyrewardchk = true;
                    GameManager.Instance.m_GameData.HotTimeHour1 = true;
                    SecurityPlayerPrefs.SetInt("HotTimeHour1", 1);
                }

            }
            else if ( 10 <= nHour && nHour < 13 )
            {
                if (!GameManager.Instance.m_GameData.HotTimeHour2)
                {
                    GameManager.Instance.dailyrewardchk = true;
                    GameManager.Instance.m_GameData.HotTimeHour2 = true;
                    SecurityPlayerPrefs.SetInt("HotTimeHour2", 1);
                }

            }
            else if ( 19 <= nHour && nHour < 22 )
            {
                if (!GameManager.Instance.m_GameData.HotTimeHour3)
                {
                    GameManager.Instance.dailyrewardchk = true;
                    GameManager.Instance.m_GameData.HotTimeHour3 = true;
                    SecurityPlayerPrefs.SetInt("HotTimeHour3", 1);
                }

            }
        }
        // This block excludes the one above, because that one never changes HotTimeDay. A new day
        // clears all three flags before the checks below, so their inner flag tests always pass,
        // and the windows here are narrower. A first reply of the day at hour 2 grants nothing,
        // while hour 2 on the same stored day would.
        if ( GameManager.Instance.m_GameData.HotTimeDay != nDay )
        {
            SecurityPlayerPrefs.SetInt("HotTimeDay", nDay);
            SecurityPlayerPrefs.SetInt("HotTimeHour1", 0);
            SecurityPlayerPrefs.SetInt("HotTimeHour2", 0);
            SecurityPlayerPrefs.SetInt("HotTimeHour3", 0);
            GameManager.Instance.m_GameData.HotTimeDay = nDay;
            GameManager.Instance.m_GameData.HotTimeHour1 = false;
            GameManager.Instance.m_GameData.HotTimeHour2 = false;
            GameManager.Instance.m_GameData.HotTimeHour3 = false;
            if ( 3 <= nHour && nHour < 5 )
            {
                if ( !GameManager.Instance.m_GameData.HotTimeHour1 )
                {
                    GameManager.Instance.dailyrewardchk = true;
                    GameManager.Instance.m_GameData.HotTimeHour1 = true;
                    SecurityPlayerPrefs.SetInt ( "HotTimeHour1", 1);
                }

            }
            else if( 12 <= nHour && nHour < 14 )
            {
                if (!GameManager.Instance.m_GameData.HotTimeHour2)
                {
                    GameManager.Instance.dailyrewardchk = true;
                    GameManager.Instance.m_GameData.HotTimeHour2 = true;
                    SecurityPlayerPrefs.SetInt("HotTimeHour2", 1);
                }

            }
            else if( 20 <= nHour && nHour < 22 )
            {
                if (!GameManager.Instance.m_GameData.HotTimeHour3)
                {
                    GameManager.Instance.dailyrewardchk = true;
                    GameManager.Instance.m_GameData.HotTimeHour3 = true;
                    SecurityPlayerPrefs.SetInt("HotTimeHour3", 1);
                }

            }
        }

        Debug.Log("hour::::::::::::::::" + nHour);

        // Reached only after a matching success.
        MadRalvarenRest.Instance.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(onResult);

	}

	public void Req_getGooglePayLoad(int itemId, int price)
    {
        MadRalvarenRest http = MadRalvarenRest.Instance;
        http.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);
        http.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);

        Req_DevPayLoad req = new Req_DevPayLoad();

        req.userId = Native_Brige.GetUUID();
        req.itemId = itemId;
        req.price = price;
        
        string jsonReq = JsonWriter.Serialize(req);
        // Ack_Result has no case for this id, so the reply only unsubscribes it.
        http.post((int)Req_Type.getGooglePlayLoad, "getGooglePayLoad", jsonReq);
    }

    public void Req_verifyGooglePayLoad(string receipt )
    {
        MadRalvarenRest http = MadRalvarenRest.Instance;
        http.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);
        http.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);

        //Req_Receipte 구조체가 이중으로 encode 되어있으므로 첫번째 decode
        Req_Receipte rptFinished = JsonReader.Deserialize<Req_Receipte>(receipt);

        //두번째 decode 진행
        Req_Payload rptn2 = JsonReader.Deserialize<Req_Payload>(rptFinished.Payload);

        Debug.Log("파싱 데이타 Payload:" + rptn2.json);

        // rptn2.json is inserted as raw JSON, not quoted, so it must itself be a valid JSON value.
        http.post((int)Req_Type.verifyGooglePayLoad, "verifyGooglePayLoad", "{\"purchaseData\": "+ rptn2.json + "}");
    }

    public void Req_verifyiOSPurchase(string receipt , int price)
    {
        MadRalvarenRest http = MadRalvarenRest.Instance;
        http.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);
        http.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);

        //Req_Receipte 구조체가 이중으로 encode 되어있으므로 decode
        Req_Receipte rptFinished = JsonReader.Deserialize<Req_Receipte>(receipt);

        Req_verifyiOSData req = new Req_verifyiOSData();
        req.userId = Native_Brige.GetUUID();
        req.price = price;
        // Unlike Req_verifyGooglePayLoad, the Payload is sent as-is without a second parse.
        req.receipt = rptFinished.Payload;

        string jsonReq = JsonWriter.Serialize(req);
        http.post((int)Req_Type.verifyiOSPurchase, "verifyiOSPurchase", jsonReq);
    }

    public void Req_confirmCoupon( string coupon )
    {
        MadRalvarenRest http = MadRalvarenRest.Instance;
        http.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);
        http.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);

        Req_Coupon req = new Req_Coupon();

        req.coupon = coupon;
        req.userId = Native_Brige.GetUUID();


        string jsonReq = JsonWriter.Serialize(req);
        http.post((int)Req_Type.confirmCoupon, "confirmCoupon", jsonReq);
    }

    public void Req_userDataBackup( string data )
    {
        MadRalvarenRest http = MadRalvarenRest.Instance;
        http.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);
        http.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);

        Req_DataBackup req = new Req_DataBackup();

        req.uid = Native_Brige.GetUUID();
        // Empty data encrypts to null, which makes Convert.ToBase64String throw before anything is
        // posted.
        req.data = Convert.ToBase64String( Encrypt.EncryptByteArray( Encoding.UTF8.GetBytes(data) ) );

        string jsonReq = JsonWriter.Serialize(req);
        http.post((int)Req_Type.userDataBackup, "userDataBackup", jsonReq);
    }

    public void Req_userDataRestore( string uuid )
    {
        MadRalvarenRest http = MadRalvarenRest.Instance;
        http.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);
        http.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);

        Req_DataRestore req = new Req_DataRestore();

        req.uid = uuid;

        string jsonReq = JsonWriter.Serialize(req);

        //복원할 유저아이템데이타를 트랜스 UUID에 담기 위해
        _uuid = uuid;

        // _uuid is already set because post delivers the reply to Ack_Result, which reads it,
        // before returning.
        http.post((int)Req_Type.userDataRestore, "userDataRestore", jsonReq);
    }

    public void Ack_Result(int id, string resJson)
    {
        MadRalvarenRest http = MadRalvarenRest.Instance;
        // Unsubscribing comes first, so even an error reply detaches the handler; every request
        // method resubscribes before posting.
        http.OnRalvarenResponse -= new MadRalvarenRest.MadRalvarenRestDelegate(Ack_Result);

        if (resJson.StartsWith("request error"))
            return;

        // Ids with no case here, such as getGooglePlayLoad, verifyGooglePayLoad, verifyiOSPurchase
        // or 1234, change nothing.
        switch ((Req_Type)id)
        {
            case Req_Type.getMailList:
                {
                    Rev_mailList resgetMailList = JsonReader.Deserialize<Rev_mailList>(resJson);

                    for (int i = 0; i < resgetMailList.result.Count; i++)
                    {
                        // For example, an item of "500" adds 500 to MyGold, and the total is saved
                        // after each mail. Each delete posts and is handled by Ack_Result before
                        // the loop moves on.
                        int getGold = int.Parse(resgetMailList.result[i].item);
                        requestDeleteMail(resgetMailList.result[i].mailId);
                        GameManager.Instance.m_GameData.MyGold += getGold;
                        SecurityPlayerPrefs.SetInt("MyGold", GameManager.Instance.m_GameData.MyGold);
                    }
                }
                break;
            case Req_Type.sendMailList:
                {
                    Rev_sendMail resSendMail = JsonReader.Deserialize<Rev_sendMail>(resJson);
                }
                break;

            case Req_Type.delMail:
                {
                    Rev_delMail resDeleteMail = JsonReader.Deserialize<Rev_delMail>(resJson);
                }
                break;

            case Req_Type.confirmCoupon:
                {
                    Ack_Coupon rev_coupon = JsonReader.Deserialize<Ack_Coupon>(resJson);

                    // Other detail values change nothing.
                    switch(rev_coupon.detail)
                    {
                        case 0: //지급성공
                            GameManager.Instance.m_coupongold = int.Parse(rev_coupon.item);
                            GameManager.Instance.m_coupongoldechk = true;
                            Popup_Manager.INSTANCE.popup_list[1].GetComponent<Parent_Pop>().MoveToBottom();
                            break;
                        case 1: //미존재
                            // popup_list[1] must carry an OptionPop, whose input field shows the
                            // failure text; on success the same entry's Parent_Pop is moved to the
                            // bottom.
                            Popup_Manager.INSTANCE.popup_list[1].GetComponent<OptionPop>().lb_InputField.text = Singleton<TableDataManager>.Instance.GetLocalizeText(183);
                            break;
                        case 2: //중복사용
                            Popup_Manager.INSTANCE.popup_list[1].GetComponent<OptionPop>().lb_InputField.text = Singleton<TableDataManager>.Instance.GetLocalizeText(189);
                            break;
                        case 3://기간만료
                            Popup_Manager.INSTANCE.popup_list[1].GetComponent<OptionPop>().lb_InputField.text = Singleton<TableDataManager>.Instance.GetLocalizeText(182);
                            break;
                    }
                }
                break;
            case Req_Type.userDataBackup:
                {
                    // The overlay is hidden before the result is read, whether it succeeded or
                    // not.
                    Loading.Instance.SetShow(false, LoadingType.Circle);

                    Ack_DataBackup rev_dataBackup = JsonReader.Deserialize<Ack_DataBackup>(resJson);

                    if ( rev_dataBackup.success )
                    {
                        // The notice in popup_list[33] appears only when popup_index is not 2, 35
                        // or 7; otherwise the result passes silently.
                        if (Popup_Manager.INSTANCE.popup_index != 2 && Popup_Manager.INSTANCE.popup_index != 35 && Popup_Manager.INSTANCE.popup_index != 7)
                        {
                            Popup_Manager.INSTANCE.popup_index = 33;
                            Popup_Manager.INSTANCE.popup_list[33].GetComponent<NoticePop>().notice_setting(Singleton<TableDataManager>.Instance.GetLocalizeText(192), null);
                            Popup_Manager.INSTANCE.Popup_Push();
                        }
                    }
                    else
                    {
                        if (Popup_Manager.INSTANCE.popup_index != 2 && Popup_Manager.INSTANCE.popup_index != 35 && Popup_Manager.INSTANCE.popup_index != 7)
                        {
                            Popup_Manager.INSTANCE.popup_index = 33;
                            Popup_Manager.INSTANCE.popup_list[33].GetComponent<NoticePop>().notice_setting(Singleton<TableDataManager>.Instance.GetLocalizeText(193) + "1013", null);
                            Popup_Manager.INSTANCE.Popup_Push();
                        }
                    }
                }
                break;

            case Req_Type.userDataRestore:
                {
                    Loading.Instance.SetShow(false, LoadingType.Circle);

                    Ack_DataRestore rev_dataRestore = JsonReader.Deserialize<Ack_DataRestore>(resJson);
                    

                    // Needs both success and a non-null detail; the device uuid is replaced only
                    // on this path.
                    if (rev_dataRestore.success == true && rev_dataRestore.detail != null )
                    {
                        Native_Brige.SetUUID(this._uuid);

                        // Reverses Req_userDataBackup: Base64 decode, AES decrypt with Encrypt's
                        // fixed key, UTF-8 decode, then JSON into a new GameData that replaces the
                        // whole object.
                        string jsonForGameData = Encoding.UTF8.GetString(Encrypt.DecryptByteArray(Convert.FromBase64String(rev_dataRestore.detail)));
                        GameManager.Instance.m_GameData = JsonReader.Deserialize<GameData>( jsonForGameData );

                        // The restored data is saved, then the ad banner, stages, world map and
                        // car port are refreshed from the new GameData.
                        GameManager.Instance.m_GameData.SaveData_PlayerPrefs();

                        //광고제거 구매여부 체크해서 광고배너 제거
                        if ( GameManager.Instance.m_GameData.AdsFreeChk )
                        {
                            AdMob_Manager.Instance.AdMob_Banner_Destory();
                        }

                        //복원된 스테이지 데이터를 각 스테이지별로 재설정
                        StageItemManager.Instance.Init();

                        UI_WorldMap.Instance.MyDataSetting();
                        CarPortManager.Instance.MyFoodTruckSetting();

                        Popup_Manager.INSTANCE.popup_index = 33;
                        Popup_Manager.INSTANCE.popup_list[33].GetComponent<NoticePop>().notice_setting(Singleton<TableDataManager>.Instance.GetLocalizeText(195), null);
                        Popup_Manager.INSTANCE.Popup_Push();
                    }
                    else
                    {
                        Popup_Manager.INSTANCE.popup_index = 33;
                        // The failure notice carries the code 1023, as the backup failure carries
                        // 1013.
                        Popup_Manager.INSTANCE.popup_list[33].GetComponent<NoticePop>().notice_setting(Singleton<TableDataManager>.Instance.GetLocalizeText(196) + "1023", null);
                        Popup_Manager.INSTANCE.Popup_Push();
                    }
                }
                break;
        }
    }

    public void GameQuit()
    {
        Native_Brige.Application_Quit();
    }
}
