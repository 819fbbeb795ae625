/*
 * Builds in code the object tree a scene file would hold and turns each text action into calls on
 * the game's scripts. Build makes its top-level objects inactive, adds components and sets the
 * fields a scene would serialize, then activates those roots and runs one frame. Build has to come
 * before Do, since Do works on the objects Build made and Build's reply handler fills the buffer
 * that Do reports. Do clears that buffer, dispatches on the first word, and answers with the
 * collected replies and a status line, unless the action returns its own text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// What the scene file would hold, built in code, and the actions that the UI would call.
/// </summary>
public class Scene
{
    /// <summary>
    /// The two pooled effects, Spark and Burst; they wait in Pool until the effect action moves
    /// them.
    /// </summary>
    public GameObject[] effects;
    /// <summary>
    /// Top-level object that the effect action moves the effects under, out of the pool.
    /// </summary>
    public GameObject effectLayer;
    /// <summary>
    /// Collects server replies through the handler added in Build; Do empties it before each
    /// action, so one answer shows only what arrived during that action.
    /// </summary>
    readonly StringBuilder replies = new StringBuilder();

    // The map's stage items, by the number on their labels.
    public static StageItem Stage(int number) => StageItemManager.Instance.stageItems[number - 1];

    /// <summary>
    /// Makes a named empty object under parent; nearly every non-root object below, widgets
    /// included, is made through it.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform);
        return g;
    }

    /// <summary>
    /// Adds a new T on its own child object; spriteName is applied only when T is a UISprite, which
    /// is why labels pass null.
    /// </summary>
    static T Widget<T>(string name, GameObject parent, string spriteName) where T : UIWidget
    {
        T widget = Child(name, parent).AddComponent<T>();
        if (widget is UISprite sprite)
            sprite.spriteName = spriteName;
        return widget;
    }

    // Sets a field that the scene file would set, the private serialized ones included.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    public static Scene Build()
    {
        PlayerLoop.Clear();
        var scene = new Scene();
        var roots = new List<GameObject>();
        // Makes a top-level object inactive and records it, so that all roots are switched on
        // together only after the whole tree and its fields are set.
        GameObject Root(string name)
        {
            var g = new GameObject(name);
            g.SetActive(false);
            roots.Add(g);
            return g;
        }

        // GameManager's Start, run on the first frame, loads the tables and then calls
        // StageItemManager.Init, so the stage map below must exist before that frame.
        GameObject managers = Root("Managers");
        managers.AddComponent<GameManager>();
        managers.AddComponent<NetWorkManager>();
        managers.AddComponent<SoundManager>();
        Root("AdMob").AddComponent<AdMob_Manager>();

        // Prefabs are not in the scene: their holder is never activated.
        var prefabs = new GameObject("Prefabs");
        // Gateway, GoldBox and GoldBoxOpen under it serve as templates that the stage items point
        // at, not as objects on the map.
        prefabs.SetActive(false);
        GameObject gate = Child("Gateway", prefabs);
        gate.AddComponent<UISprite>();
        gate.AddComponent<gateway>();
        Widget<UILabel>("NeedStar", gate, null);
        GameObject box = Child("GoldBox", prefabs);
        box.AddComponent<UISprite>().spriteName = "goldbox_close";
        // The box idles first; its open state is triggered by the BOX_OPEN condition, lasts 0.5
        // seconds and names ChangeGoldBox as its end event.
        box.AddComponent<Animator>().states = new[] {
            new AnimatorState { name = "BOX_IDLE" },
            new AnimatorState { name = "BOX_OPEN", length = 0.5f, condition = "BOX_OPEN", endEvent = "ChangeGoldBox" } };
        box.AddComponent<GoldBox>();
        UISprite openBox = Widget<UISprite>("GoldBoxOpen", prefabs, "goldbox_open");

        GameObject worldMap = Root("WorldMap");
        worldMap.AddComponent<UI_WorldMap>().lb_Gold = Widget<UILabel>("Gold", worldMap, null);
        GameObject stages = Child("Stages", worldMap);
        stages.AddComponent<UIPanel>();
        StageItemManager map = stages.AddComponent<StageItemManager>();
        // Two parts of three stages each; the stages action reactivates both of them.
        map.part = new[] { Child("Part1", stages), Child("Part2", stages) };
        map.stageItems = new StageItem[6];
        for (int i = 0; i < map.stageItems.Length; i++)
        {
            // Stage index i goes in part i/3 at column i%3 and row i/3: index 4, labelled 5, is in
            // Part2 at (100, 150).
            GameObject g = Child("Stage" + (i + 1), map.part[i / 3]);
            g.transform.localPosition = new Vector3(100 * (i % 3), 150 * (i / 3), 0);
            StageItem item = map.stageItems[i] = g.AddComponent<StageItem>();
            item.stagePart = i / 3;
            // The theme is one more than the part, so stages 1 to 3 use stage_bg_1 and stages 4 to
            // 6 use stage_bg_2.
            item.theme = 1 + i / 3;
            item.BG = Widget<UISprite>("BG", g, "stage_bg_" + item.theme);
            item.stageNumberLabel = Widget<UILabel>("Number", g, null);
            item.star = new UISprite[3];
            item.starbg = new UISprite[3];
            for (int s = 0; s < 3; s++)
            {
                item.starbg[s] = Widget<UISprite>("StarBG" + (s + 1), g, "star_empty");
                item.star[s] = Widget<UISprite>("Star" + (s + 1), g, "star");
                // Stars and their backgrounds start hidden and are left to the star setting that
                // StageItemManager.Init calls with each stage's saved stars.
                item.starbg[s].gameObject.SetActive(false);
                item.star[s].gameObject.SetActive(false);
            }
            // Every stage shares the same gateway and gold box templates; Init places a gateway
            // only where the GateWay table names the stage, and a gold box only on an unstarred
            // stage the GoldBoxStage table names.
            item.GateWay = gate;
            item.closeGoldBox = box.GetComponent<GoldBox>();
            item.openGoldBox = openBox;
        }

        GameObject carPort = Root("CarPort");
        // The truck starts as foodtruck_0; CarPortManager.MyFoodTruckSetting swaps it for the
        // saved truck number.
        carPort.AddComponent<CarPortManager>().m_FoodTruck = Widget<UISprite>("Truck", carPort, "foodtruck_0");

        GameObject popups = Root("Popups");
        Popup_Manager popupManager = popups.AddComponent<Popup_Manager>();
        // Sized 34 so that the notice popup fits at index 33; only slots 1 and 33 are filled and
        // the rest stay null.
        popupManager.popup_list = new GameObject[34];
        GameObject option = popupManager.popup_list[1] = Child("OptionPop", popups);
        option.AddComponent<OptionPop>().lb_InputField = Widget<UILabel>("Input", option, null);
        GameObject notice = popupManager.popup_list[33] = Child("NoticePop", popups);
        notice.AddComponent<NoticePop>().lb_Notice = Widget<UILabel>("Text", notice, null);
        // Popups start hidden under an active root, so Popup_Push shows one by activating its
        // slot.
        option.SetActive(false);
        notice.SetActive(false);

        GameObject loadingObject = Root("Loading");
        Loading loading = loadingObject.AddComponent<Loading>();
        loading.root = Child("Root", loadingObject);
        // Circle and Icon are the two loading graphics; the loading action picks one through
        // LoadingType.
        loading.loading1 = Widget<UISprite>("Circle", loading.root, "loading_circle").gameObject;
        loading.loading2 = Widget<UISprite>("Icon", loading.root, "loading_icon").gameObject;

        GameObject pool = Root("Pool");
        pool.AddComponent<ObjectPool>();
        scene.effectLayer = Root("Effects");
        GameObject spark = Child("Spark", pool);
        spark.AddComponent<UISprite>().spriteName = "fx_spark";
        spark.AddComponent<EffectRestore>();
        GameObject burst = Child("Burst", pool);
        burst.AddComponent<Animator>().states = new[] { new AnimatorState { name = "fx_burst", length = 0.8f } };
        burst.AddComponent<AnimatorRestore>();
        scene.effects = new[] { spark, burst };
        // Both start inactive under Pool, the same state ObjectPool.Restore leaves a returned
        // object in.
        spark.SetActive(false);
        burst.SetActive(false);

        GameObject motion = Root("Motion");
        UI_Lotus lotus = Child("Lotus", motion).AddComponent<UI_Lotus>();
        // These private fields take the values a scene file would serialize; a misspelt name makes
        // GetField return null and Set throw a NullReferenceException.
        Set(lotus, "delay", 0.4f);
        Set(lotus, "minMoveRange", 5f);
        Set(lotus, "maxMoveRange", 15f);
        Set(lotus, "minTime", 1f);
        Set(lotus, "maxTime", 2f);
        Child("WindMill", motion).AddComponent<UI_WindMill>();
        GameObject bounce = Child("Bounce", motion);
        bounce.AddComponent<TweenScale>();
        UI_Scalebounce scalebounce = bounce.AddComponent<UI_Scalebounce>();
        Set(scalebounce, "minDelay", 0.5f);
        Set(scalebounce, "maxDelay", 1f);
        Set(scalebounce, "minValue", 1.1f);
        Set(scalebounce, "maxValue", 1.3f);
        GameObject cloud = Child("Cloud", motion);
        TweenScale cloudTween = cloud.AddComponent<TweenScale>();
        cloudTween.to = Vector3.one * 1.2f;
        UI_RandomDelay randomDelay = cloud.AddComponent<UI_RandomDelay>();
        // When a Once play of the cloud's tween ends, UITweener calls OnFinish on the
        // UI_RandomDelay beside it.
        cloudTween.onFinished = randomDelay.OnFinish;
        Set(randomDelay, "MinDelay", 1f);
        Set(randomDelay, "MaxDelay", 2f);
        Set(randomDelay, "MinDuration", 0.5f);
        Set(randomDelay, "MaxDuration", 1f);
        GameObject sparkle = Child("Sparkle", motion);
        ParticleSystem.MainModule main = sparkle.AddComponent<ParticleSystem>().main;
        main.duration = 1f;
        main.startLifetime = 0.5f;
        Set(sparkle.AddComponent<UI_PlayParticle>(), "maxDelay", 0.5f);

        GameObject background = Root("Background");
        background.AddComponent<SpriteRenderer>();
        background.AddComponent<Background>().m_ListBG = new List<Sprite> {
            new Sprite { name = "bg_morning" }, new Sprite { name = "bg_noon" }, new Sprite { name = "bg_night" } };

        // Activation comes last, after every field above is set, so no script sees a half-built
        // scene.
        foreach (GameObject root in roots)
            root.SetActive(true);
        // Every reply is logged whatever action sent it; the int id is cast to
        // NetWorkManager.Req_Type to print its name, and an id with no member prints as a number.
        MadRalvarenRest.Instance.OnRalvarenResponse += (id, json) => scene.replies.AppendLine("reply " + (NetWorkManager.Req_Type)id + ": " + json);
        // The first frame runs every Start: the game's start loads the tables and sets the map up.
        PlayerLoop.Frame();
        return scene;
    }

    /// <summary>Does one of the player's actions and gives what it shows.</summary>
    public string Do(string line)
    {
        // Splits at most once: "stars 3 2" gives "stars" and "3 2", while an empty line gives no
        // words and falls to the action list.
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? words[1] : "";
        GameManager game = GameManager.Instance;
        NetWorkManager network = NetWorkManager.instance;
        TableDataManager table = Singleton<TableDataManager>.Instance;
        replies.Clear();
        switch (words.Length > 0 ? words[0] : "")
        {
            case "wait":
                // Parsed with the invariant culture, so "0.5" means half a second in any locale.
                PlayerLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "look":
                return ScreenPrint.Take();
            case "data":
                // The same JSON that the backup action sends.
                return JsonWriter.Serialize(game.m_GameData);
            case "select":
                // Stage numbers are labels from 1: "select 1" is stageItems[0], and 0 or anything
                // above 6 throws IndexOutOfRangeException.
                Stage(int.Parse(rest)).StageSelect();
                break;
            case "stars":
                // The board ends and the map comes back with the stage's result.
                string[] result = rest.Split(' ');
                foreach (GameObject part in StageItemManager.Instance.part)
                    part.SetActive(true);
                // "stars 2 3" gives three stars to stageItems[1]; leaving out the count throws
                // IndexOutOfRangeException.
                Stage(int.Parse(result[0])).aquiredStarSetting(int.Parse(result[1]));
                break;
            case "lang":
                table.LocalTextSetting(rest);
                return "language " + table.currentLanguage;
            case "loading":
                // Only "off" hides; anything else shows, with the icon only for "icon", so
                // "loading" alone or "loading circle" shows the circle.
                Loading.Instance.SetShow(rest != "off", rest == "icon" ? LoadingType.Icon : LoadingType.Circle);
                break;
            case "effect":
                foreach (GameObject effect in effects)
                {
                    // Repeating the action just reparents and reactivates the same two objects.
                    effect.transform.SetParent(effectLayer.transform);
                    effect.SetActive(true);
                }
                break;
            case "mail":
                network.requestGetMailList();
                break;
            case "sendmail":
                network.requestSendMail();
                break;
            case "delmail":
                network.requestDeleteMail(rest);
                break;
            case "time":
                network.requestGetCurrentTime();
                break;
            case "coupon":
                // Opens the option popup, slot 1, before the code is sent.
                Popup_Manager.INSTANCE.popup_index = 1;
                Popup_Manager.INSTANCE.Popup_Push();
                network.Req_confirmCoupon(rest);
                break;
            case "backup":
                Loading.Instance.SetShow(true);
                // Shows the loading screen, then sends the whole GameData as JSON.
                network.Req_userDataBackup(JsonWriter.Serialize(game.m_GameData));
                break;
            case "restore":
                Loading.Instance.SetShow(true);
                network.Req_userDataRestore(rest);
                break;
            case "buy":
                string[] item = rest.Split(' ');
                // Both words must be integers: "buy 3 1200" passes 3 and 1200, and a missing
                // second word throws.
                network.Req_getGooglePayLoad(int.Parse(item[0]), int.Parse(item[1]));
                break;
            case "verify":
                network.Req_verifyGooglePayLoad(rest);
                break;
            case "ios":
                // The price is the text after the last space and all before it is the receipt, so
                // "ios a b 990" sends "a b" and 990; with no space, Substring(0, -1) throws.
                int space = rest.LastIndexOf(' ');
                network.Req_verifyiOSPurchase(rest.Substring(0, space), int.Parse(rest.Substring(space + 1)));
                break;
            case "quit":
                network.GameQuit();
                return "bye";
            default:
                // Any unknown or empty action gets this list and no status line.
                return "actions: wait SECONDS, look, data, select N, stars N K, lang CODE, loading circle|icon|off, effect, "
                    + "mail, sendmail, delmail ID, time, coupon CODE, backup, restore UUID, buy ITEM PRICE, verify RECEIPT, ios RECEIPT PRICE, quit";
        }
        // Invariant formatting keeps numbers the same in any culture; replies come first, each
        // ending its own line.
        return replies.ToString() + FormattableString.Invariant(
            $"touch {game.m_isTouch}, game {game.m_PlayStage}, gold {game.m_GameData.MyGold}, daily reward {game.dailyrewardchk}, coupon gold {game.m_coupongold} {game.m_coupongoldechk}");
    }
}
