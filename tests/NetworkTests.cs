/*
 * Runs the game's network flows end to end against a PlatformServer that listens on a loopback
 * port and is reached through the RALVAREN_URL environment variable. The static constructor starts
 * one server for the whole class, so whatever it stores persists across tests, and several tests
 * use a fresh Guid as the device id. Each test's constructor points the URL back at that server,
 * resets its clock to real time, wipes PlayerPrefs and rebuilds the scene. Commands go through
 * Scene.Do, whose returned text carries the replies the tests match; Saved rebuilds the encoded
 * form of values in PlayerPrefs, and Popup reads a shown popup's label.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using JsonFx.Json;
using UnityEngine;
using Xunit;

/// <summary>Each test goes through NetWorkManager and MadRalvarenRest to the server stand-in, started
/// once on a free loopback port inside the test run.</summary>
public class NetworkTests
{
    static readonly PlatformServer server;
    static readonly string url;

    static NetworkTests()
    {
        // Binding to port 0 lets the OS pick a free port, and the probe is stopped so the server
        // can bind it.
        int port = FreePort();
        server = new PlatformServer(port);
        url = "http://127.0.0.1:" + port + "/";
    }

    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    readonly Scene scene;
    readonly GameManager game;

    public NetworkTests()
    {
        // Set again for every test because one test points it at a port with no listener.
        Environment.SetEnvironmentVariable("RALVAREN_URL", url);
        // Drops any fixed clock that an earlier test installed.
        server.Clock = () => DateTime.Now;
        PlayerPrefs.DeleteAll();
        scene = Scene.Build();
        game = GameManager.Instance;
    }

    /// <summary>
    /// A saved value is the UTF-8 text of the number, encrypted with Encrypt.EncryptByteArray and
    /// then Base64-encoded; Saved(200) encodes the bytes of "200".
    /// </summary>
    internal static string Saved(int value) => Convert.ToBase64String(Encrypt.EncryptByteArray(Encoding.UTF8.GetBytes(value.ToString())));

    /// <summary>
    /// Gives null when the popup at that index is hidden, so Assert.Null means no popup was shown.
    /// </summary>
    static string Popup(int index) => Popup_Manager.INSTANCE.popup_list[index].activeSelf
        ? Popup_Manager.INSTANCE.popup_list[index].GetComponentInChildren<UILabel>().text : null;

    [Fact]
    public void MailsGoldIsTakenAndTheMailsDeleted()
    {
        Native_Brige.SetUUID("user2");
        scene.Do("sendmail");
        scene.Do("sendmail");
        Native_Brige.SetUUID("user1");
        // Two mails are sent as user2, then user1 fetches its mail; the test expects 100000 gold
        // per mail and one successful delMail reply for each.
        string taken = scene.Do("mail");

        Assert.Equal(200000, game.m_GameData.MyGold);
        Assert.Equal(Saved(200000), PlayerPrefs.GetString("MyGold"));
        Assert.Equal(2, Regex.Matches(taken, "reply delMail: {\"success\":true}").Count);
        string id = Regex.Match(taken, "\"mailId\":\"(\\d+)\"").Groups[1].Value;
        // Deleting a mail id that is already deleted answers success false, and fetching again
        // adds no gold.
        Assert.Contains("{\"success\":false}", scene.Do("delmail " + id));
        scene.Do("mail");
        Assert.Equal(200000, game.m_GameData.MyGold);
    }

    [Fact]
    public void TimeGivesTheDailyRewardOnceInAHotTimeWindow()
    {
        // The server clock is fixed at hour 11 on the same day of the month as HotTimeDay; the
        // first time call grants the reward and saves HotTimeHour2 as 1, and a second call in the
        // same window grants nothing.
        server.Clock = () => new DateTime(2026, 5, 7, 11, 0, 0);
        game.m_GameData.HotTimeDay = 7;
        scene.Do("time");
        Assert.True(game.dailyrewardchk);
        Assert.True(game.m_GameData.HotTimeHour2);
        Assert.Equal(Saved(1), PlayerPrefs.GetString("HotTimeHour2"));
        scene.Do("time");
        Assert.False(game.dailyrewardchk);

        // A new day saves the day and starts its windows again.
        server.Clock = () => new DateTime(2026, 5, 8, 3, 30, 0);
        scene.Do("time");
        Assert.True(game.dailyrewardchk);
        Assert.True(game.m_GameData.HotTimeHour1);
        // An early hour on the next day hits the first window, saves the day as 8 and resets
        // HotTimeHour2 to 0; a later hour that day grants the reward again.
        Assert.Equal((Saved(8), Saved(0)), (PlayerPrefs.GetString("HotTimeDay"), PlayerPrefs.GetString("HotTimeHour2")));
        server.Clock = () => new DateTime(2026, 5, 8, 12, 30, 0);
        scene.Do("time");
        Assert.True(game.dailyrewardchk);
        Assert.Equal(8, game.m_GameData.HotTimeDay);
    }

    [Fact]
    public void CouponGivesGoldOnceAndExplainsEveryRefusal()
    {
        // A new device id per run keeps the coupon unused on the long-lived server.
        Native_Brige.SetUUID("coupon-" + Guid.NewGuid());
        scene.Do("coupon GOLD1000");
        Assert.Equal((1000, true), (game.m_coupongold, game.m_coupongoldechk));
        Assert.Null(Popup(1));

        // Refusal texts follow the current language: the repeated use is checked in German, and
        // the unknown and expired codes in English.
        scene.Do("lang de");
        scene.Do("coupon GOLD1000");
        Assert.Equal("Dieser Gutschein wurde bereits eingelöst.", Popup(1));
        scene.Do("lang en");
        scene.Do("coupon NOPE");
        Assert.Equal("This coupon does not exist.", Popup(1));
        scene.Do("coupon SPRING500");
        Assert.Equal("This coupon has expired.", Popup(1));
    }

    [Fact]
    public void BackupHidesTheLoadingAndTellsHowItWent()
    {
        scene.Do("backup");
        Assert.False(Loading.Instance.root.activeSelf);
        Assert.Equal("Your data has been backed up.", Popup(33));

        // Feeds a failed backup reply straight into Ack_Result, without the server, to check the
        // failure popup.
        NetWorkManager.instance.Ack_Result((int)NetWorkManager.Req_Type.userDataBackup, "{\"success\":false}");
        Assert.Equal("Backup failed. Error code: 1013", Popup(33));
    }

    [Fact]
    public void RestoreTakesTheOtherDevicesDataAndId()
    {
        string other = "device-" + Guid.NewGuid();
        Native_Brige.SetUUID(other);
        // This data is backed up under the other device's id.
        game.m_GameData = new GameData { MyGold = 7777, AdsFreeChk = true, StageStar = new List<int> { 3, 2 }, MyFoodTruck = 2 };
        scene.Do("backup");

        Scene fresh = Scene.Build();
        Native_Brige.SetUUID("new-device");
        // A second scene with another id restores by the first id, and its device id, gold, stage
        // count, stars, saved gold and screen all come from that backup.
        fresh.Do("restore " + other);
        GameData data = GameManager.Instance.m_GameData;
        Assert.Equal(other, Native_Brige.GetUUID());
        Assert.Equal((7777, 2, 3), (data.MyGold, StageItemManager.Instance.TotalnowStage, Scene.Stage(1).acquiredStar));
        Assert.Equal(Saved(7777), PlayerPrefs.GetString("MyGold"));
        string screen = ScreenPrint.Take();
        Assert.Contains("no ad banner", screen);
        Assert.Contains("Gold | label \"7777\"", screen);
        Assert.Contains("sprite foodtruck_2", screen);
        Assert.Equal("Your data has been restored.", Popup(33));

        // An unknown id shows the failure popup and leaves the device id as it was.
        fresh.Do("restore nobody-" + Guid.NewGuid());
        Assert.Equal("Restore failed. Error code: 1023", Popup(33));
        Assert.Equal(other, Native_Brige.GetUUID());
    }

    [Fact]
    public void PurchasesGetAPayloadButAreAnsweredUnpaid()
    {
        Assert.Matches("reply getGooglePlayLoad: {\"developerPayLoad\":\"\\w+\"", scene.Do("buy 3 990"));
        // The receipt nests JSON as a string: Payload is itself serialized, and its json field is
        // serialized again.
        string receipt = JsonWriter.Serialize(new { Store = "GooglePlay", TransctionID = "t1", Payload = JsonWriter.Serialize(new { json = "{\"orderId\":\"o1\"}", signature = "s" }) });
        Assert.Contains("reply verifyGooglePayLoad: {\"success\":false", scene.Do("verify " + receipt));
        Assert.Contains("reply verifyiOSPurchase: {\"success\":false", scene.Do("ios {\"Payload\":\"receipt-data\"} 1200"));
        // The payload request succeeds, but both verifications answer success false and no gold is
        // added.
        Assert.Equal(0, game.m_GameData.MyGold);
    }

    [Fact]
    public void QuitQuitsTheApplication()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        // Application.quitting fires on quit; the handler is removed again so it does not stay on
        // the static event for later tests.
        Application.quitting += onQuit;
        scene.Do("quit");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void WithNoServerACallLogsTheErrorAndHidesTheLoading()
    {
        // A port that was just probed free has no listener, so the request cannot connect.
        Environment.SetEnvironmentVariable("RALVAREN_URL", "http://127.0.0.1:" + FreePort() + "/");
        List<string> logs = HelperTests.Logs(() =>
        {
            scene.Do("loading circle");
            scene.Do("mail");
        });

        // Exactly one error is logged, the loading circle is hidden afterwards, a later call's
        // reply carries the request error, and touch is enabled again.
        Assert.Equal(new[] { "서버나 인터넷에 문제가 있습니다." }, logs);
        Assert.False(Loading.Instance.root.activeSelf);
        Assert.Contains("reply getMailList: request error : ", scene.Do("mail"));
        Assert.Contains("touch True", scene.Do("select 1"));
    }

    [Fact]
    public void ACallThatFailsBeforeItsReplyLeavesNoHandlerToTakeTheNextReply()
    {
        Native_Brige.SetUUID("user2");
        scene.Do("sendmail");
        Native_Brige.SetUUID("user1");
        // Each verify given text that is not a receipt throws out of Scene.Do, yet the next mail
        // and time calls must still get their own replies.
        Assert.ThrowsAny<Exception>(() => scene.Do("verify not-a-receipt"));
        scene.Do("mail");
        Assert.Equal(100000, game.m_GameData.MyGold);

        Assert.ThrowsAny<Exception>(() => scene.Do("verify not-a-receipt"));
        server.Clock = () => new DateTime(2026, 5, 7, 11, 0, 0);
        game.m_GameData.HotTimeDay = 7;
        scene.Do("time");
        Assert.True(game.dailyrewardchk);
    }
}
