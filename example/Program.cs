// The start: does the Unity player's part. It builds the objects that the Unity scene holds, runs
// frames on the engine stand-in (stubs/) and reads commands from standard input, one a line:
// show, click <path>, hold <seconds>, hit <path>, wait <seconds>, quit.
using System;
using System.Globalization;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

// Build must finish before the first command: it creates every object and runs the first frame, in
// which CannonShot_GameCol.Start loads the current level.
GameScene.Build();
Console.WriteLine("commands: show, click <path>, hold <seconds>, hit <path>, wait <seconds>, quit");
// The loop stops at the end of standard input or on a line that reads quit after trimming. Every
// other line goes to Command, empty ones included.
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    try
    {
        // An exception from one command is printed and the next line is read, so one bad line does
        // not end the run. An example is a number that float.Parse rejects after hold or wait.
        GameScene.Command(line.Trim());
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e);
    }
}

public static class GameScene
{
    /// <summary>Builds the scene, then opens it as Unity does: Awake/OnEnable, then a first frame (Start).</summary>
    public static void Build()
    {
        EngineHost.Reset();
        // Reading the data here loads the save file, or makes the defaults, before any panel
        // exists. Its bulletList and gunList counts decide how many skin buttons are built below.
        CannonShot_GameData data = Singleton<CannonShot_DataManager>.Instance.data;
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        Camera uiCamera = new GameObject("UI Camera").AddComponent<Camera>();
        new GameObject("GameCol", typeof(CannonShot_GameCol));

        GameObject canvas = Ui("Canvas", null);
        // Only Main starts active. The other panels start inactive, so the OnEnable of the script
        // each one gets below first runs when a button or game code activates it.
        GameObject main = Ui("Main", canvas), hud = Ui("HUD", canvas, false), pass = Ui("Pass", canvas, false),
            fail = Ui("Fail", canvas, false), sign = Ui("Sign", canvas, false), box = Ui("Chests", canvas, false),
            prize = Ui("Prize", canvas, false), skins = Ui("Skins", canvas, false);

        // Home
        main.AddComponent<CannonShot_MainPanel>().coinCount = Label("Coins", main);
        // These home buttons only activate a panel; whatever that panel shows is filled in by its
        // own OnEnable.
        Btn("StartBtn", main, () => hud.SetActive(true));
        Btn("SignBtn", main, () => sign.SetActive(true));
        Btn("SkinsBtn", main, () => skins.SetActive(true));

        // HUD
        var game = hud.AddComponent<CannonShot_GamePanel>();
        game.currentLv = Label("Level", hud);
        game.addBulletBtn = Btn("AddBallsBtn", hud);
        game.reStartBtn = Btn("RestartBtn", hud);
        game.btnJieSuan = Btn("SettleBtn", hud);
        // The HUD key row starts visible, unlike the key rows on the pass and fail panels.
        game.keyImg = Row("Key", Ui("Keys", hud), 3, true);
        game.stars = Ui("Stars", hud);
        game.starImg = new[] { Ui<Image>("Star1", game.stars), Ui<Image>("Star2", game.stars) };
        game.tongCount = Ui("BucketCounts", hud).transform;
        game.gunCount = Ui("CannonCounts", hud).transform;
        // These are three bucket slots and three cannon slots, matching the three-entry Tongs and
        // Guns arrays of CannonShot_GameCol. Each bucket's children are made in the order Count,
        // Target, Done, so those are its children 0, 1 and 2.
        for (int i = 0; i < 3; i++)
        {
            GameObject bucket = Ui("Bucket" + i, game.tongCount.gameObject);
            Label("Count", bucket);
            Label("Target", bucket);
            Ui<Image>("Done", bucket);
            Label("Balls", Ui("Cannon" + i, game.gunCount.gameObject));
        }
        game.leaderTip = Ui("Tips", hud).transform;
        Btn("CloseBtn", Ui("Tip1", game.leaderTip.gameObject, false), game.LeaderTip1);
        Btn("CloseBtn", Ui("Tip2", game.leaderTip.gameObject, false), game.LeaderTip2);
        game.mainPanel = main;
        game.passPanel = pass;
        game.failPanel = fail;
        game.luckyBoxPanel = box;
        game.UICamera = uiCamera;

        // Pass
        var passPanel = pass.AddComponent<CannonShot_PassPanel>();
        passPanel.currentLv = Label("Level", pass);
        passPanel.starImg = Row("Star", Ui("Stars", pass), 3, false);
        passPanel.key = Row("Key", Ui("Keys", pass), 3, false);
        passPanel.skinBgImg = Ui<Image>("SkinBg", pass);
        passPanel.skinImg = Ui<Image>("SkinProgress", pass);
        passPanel.jinduTxt = Label("Progress", pass);
        passPanel.tip1 = Ui<Image>("Tip1", pass).gameObject;
        passPanel.tip2 = Ui<Image>("Tip2", pass).gameObject;
        passPanel.pifu = Ui("NewSkin", pass, false);
        passPanel.skinPos = Ui("SkinPos", passPanel.pifu).transform;
        passPanel.nextBtn = Btn("NextBtn", pass);
        passPanel.reStartBtn = Btn("ReplayBtn", pass);
        passPanel.unlockBtn = Btn("UnlockBtn", pass);
        passPanel.giveUpBtn = Btn("GiveUpBtn", pass);
        passPanel.boxBtn = Btn("ChestBtn", pass);
        passPanel.gamePanel = hud;
        passPanel.getPrizePanel = prize;
        passPanel.keyBoxPanel = box;

        // Fail
        var failPanel = fail.AddComponent<CannonShot_FailPanel>();
        failPanel.currentLv = Label("Level", fail);
        // The fail panel keeps Image components rather than GameObjects, so the row is mapped to
        // the Image on each key.
        failPanel.keyImg = Row("Key", Ui("Keys", fail), 3, false).Select(k => k.GetComponent<Image>()).ToArray();
        failPanel.reTryBtn = Btn("RetryBtn", fail);
        failPanel.gamePanel = hud;

        // Daily sign-in
        var signPanel = sign.AddComponent<CannonShot_SignPanel>();
        signPanel.coinCountTxt = Label("Coins", sign);
        signPanel.items = Enumerable.Range(1, 7).Select(day =>
        {
            GameObject item = Ui("Day" + day, sign);
            Ui<Image>("Icon", item);
            // Days 1 to 6 show day * 100 + 100 coins, so day 3 gives 400; day 7 shows a skin
            // instead.
            Label("Reward", item, day < 7 ? (day * 100 + 100).ToString() : "cannon skin 17");
            Ui<Image>("Signed", item, false);
            return item.transform;
        }).ToArray();
        // Day7 is items[6], and its child 1 is the Reward label because Icon was added first as
        // child 0.
        signPanel.day7countTxt = signPanel.items[6].GetChild(1).GetComponent<Text>();
        signPanel.signBtn = Btn("SignBtn", sign);
        signPanel.signByAdsBtn = Btn("AdSignBtn", sign);
        signPanel.closeBtn = Btn("CloseBtn", sign);
        signPanel.imgDiamond = Ui("FlyingCoins", sign, false);
        Label("Amount", signPanel.imgDiamond);

        // Chests
        var boxPanel = box.AddComponent<CannonShot_OpenBoxPanel>();
        boxPanel.coinCount = Label("Coins", box);
        boxPanel.keyImg = Row("Key", Ui("Keys", box), 3, true);
        // These are nine chests with ids 1 to 9. Each chest's child 0 is its inactive Prize
        // object, which CannonShot_OpenBoxPanel.OnEnable hides again through GetChild(0) while
        // showing Box.
        boxPanel.boxItems = Enumerable.Range(0, 9).Select(i =>
        {
            GameObject chest = Ui("Chest" + i, box);
            var item = chest.AddComponent<CannonShot_BoxBtnItems>();
            GameObject reward = Ui("Prize", chest, false), coins = Ui("Coins", reward);
            item.coinImg = Ui<Image>("CoinImg", coins);
            item.getCoinCount = Label("Amount", coins);
            item.skinImg = Ui<Image>("SkinImg", reward, false);
            item.box = Ui("Box", chest);
            item.box.AddComponent<Animator>();
            item.effects = Ui("Effect", chest, false);
            item.boxBtn = Btn("OpenBtn", chest);
            item.openBoxPanel = box;
            item.id = i + 1;
            return item;
        }).ToArray();
        boxPanel.continueBtn = Btn("ContinueBtn", box);
        boxPanel.addKeyBtn = Btn("AdKeysBtn", box);
        boxPanel.getPrizePanel = prize;
        boxPanel.gamePanel = hud;

        // Prize
        var prizePanel = prize.AddComponent<CannonShot_GetPrizePanel>();
        prizePanel.skinImg = Ui<Image>("Skin", prize);
        prizePanel.sureBtn = Btn("OkBtn", prize);
        // The field named passPanel is set to the chest panel object here.
        prizePanel.passPanel = box;

        // Skins
        var skinPanel = skins.AddComponent<CannonShot_SkinPanel>();
        GameObject balls = Ui("Balls", skins), cannons = Ui("Cannons", skins);
        // One button is made per entry of the saved ownership lists; with default data that is 10
        // ball items and 18 cannon items.
        for (int i = 0; i < data.bulletList.Count; i++)
        {
            var item = SkinItem("Ball" + i, balls).AddComponent<CannonShot_BulletItems>();
            item.itemId = i;
            item.skinPanel = skinPanel;
        }
        for (int i = 0; i < data.gunList.Count; i++)
        {
            var item = SkinItem("Cannon" + i, cannons).AddComponent<CannonShot_GunItems>();
            item.itemId = i;
            item.skinPanel = skinPanel;
        }
        skinPanel.gunSkinPos = Ui("Preview", skins).transform;
        skinPanel.gunSkinPos.gameObject.AddComponent<CannonShot_GunSkinCol>();
        skinPanel.closeBtn = Btn("CloseBtn", skins);

        // Pools
        var ball = new GameObject("Ball", typeof(Collider), typeof(Rigidbody), typeof(SpriteRenderer)) { tag = "Ball" };
        new SpawnPool("Ball", ball);
        new SpawnPool("UIPool", Ui<Image>("coin", null).gameObject);
        new SpawnPool("TX", new GameObject("TX", typeof(CannonShot_TXDesCol)));

        // One level layout per row of the level table: keys on levels 1-3, a portal pair on level 4
        CannonShot_BinDataReader table = Singleton<CannonShot_BinDataReader>.Instance;
        for (int lv = 1; lv <= table.LevelCount; lv++)
        {
            CannonShot_LevelConfigData config = table.GetLevelConfigData(lv);
            var level = new GameObject("Level" + lv);
            // Guns sit along y = -8 at x = 6i - 3 (-3, 3, 9), and buckets sit along y = 8 at x =
            // 8i - 4 (-4, 4, 12). The names Gun<i> and Tong<i> are what CannonShot_GameCol.LoadLv
            // looks up, and it only looks at indices 0 to 2.
            for (int i = 0; i < config.BulletCount.Count; i++) Piece("Gun" + i, level, new Vector3(6 * i - 3, -8), typeof(CannonShot_GunCol));
            for (int i = 0; i < config.WinCount.Count; i++) Piece("Tong" + i, level, new Vector3(8 * i - 4, 8), typeof(CannonShot_TongCol));
            if (lv <= 3) Piece("Key", level, new Vector3(0, 2), typeof(CannonShot_YaoShiCol));
            if (lv == 4)
            {
                GameObject exit = Piece("PortalExit", level, new Vector3(5, 4));
                // The portal's Tp_Exit points at the exit piece, placed ten units to its right.
                Piece("Portal", level, new Vector3(-5, 4), typeof(CannonShot_TpCol)).GetComponent<CannonShot_TpCol>().Tp_Exit = exit.transform;
            }
            // The level is registered under Level/<n>, the path LoadLv loads. Its Instantiate copy
            // is named Level<n>(Clone), which Show searches for.
            EngineHost.MakePrefab(level);
            Resources.Register("Level/" + lv, level);
        }

        EngineHost.Load();
        EngineHost.Step();
    }

    static GameObject Ui(string name, GameObject parent, bool active = true)
    {
        var g = new GameObject(name, typeof(RectTransform));
        // A null parent makes a root object, as for Canvas and the coin pool prefab.
        g.transform.SetParent(parent == null ? null : parent.transform);
        g.SetActive(active);
        return g;
    }

    static T Ui<T>(string name, GameObject parent, bool active = true) where T : Component => Ui(name, parent, active).AddComponent<T>();

    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = Ui<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Buttons built without an action get their listeners from panel scripts, as
    /// CannonShot_OpenBoxPanel and CannonShot_SkinPanel do in Start.
    /// </summary>
    static Button Btn(string name, GameObject parent, Action onClick = null)
    {
        var button = Ui<Button>(name, parent);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// This makes count images named name0 to name&lt;count-1&gt;, all with the same starting
    /// activity, for example Key0, Key1 and Key2.
    /// </summary>
    static GameObject[] Row(string name, GameObject parent, int count, bool active) =>
        Enumerable.Range(0, count).Select(i => Ui<Image>(name + i, parent, active).gameObject).ToArray();

    /// <summary>
    /// The children are Icon, Lock and Mark, in that order. Mark is child 2, the marker that
    /// CannonShot_SkinPanel.ChangeCurrentChoose switches.
    /// </summary>
    static GameObject SkinItem(string name, GameObject parent)
    {
        GameObject item = Ui<Button>(name, parent).gameObject;
        Ui<Image>("Icon", item);
        Ui<Image>("Lock", item);
        Ui<Image>("Mark", item, false);
        return item;
    }

    static GameObject Piece(string name, GameObject level, Vector3 position, params Type[] scripts)
    {
        // Collider is always the first component, so every piece has one for Hit to check and pass
        // along.
        var piece = new GameObject(name, scripts.Prepend(typeof(Collider)).ToArray());
        piece.transform.SetParent(level.transform);
        piece.transform.position = position;
        return piece;
    }

    /// <summary>Runs one typed command, then one frame.</summary>
    public static void Command(string line)
    {
        // The line splits into at most two parts, the first word and the rest, so a path or number
        // after the command stays whole. A blank line gives no words and returns before the frame
        // step.
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "show":
                Show();
                break;
            case "click":
                // The argument is a GameObject.Find path such as Canvas/Main/StartBtn. A missing
                // object, a missing Button or a false result from Click all print the same
                // message.
                Button button = GameObject.Find(argument)?.GetComponent<Button>();
                if (button == null || !button.Click()) Console.WriteLine("cannot click " + argument);
                break;
            case "hold":
                // hold is wait with the press flag raised; the flag is lowered again before the
                // closing frame step.
                Input.press = true;
                EngineHost.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                Input.press = false;
                break;
            case "hit":
                Hit(argument);
                break;
            case "wait":
                EngineHost.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            default:
                Console.WriteLine("commands: show, click <path>, hold <seconds>, hit <path>, wait <seconds>, quit");
                break;
        }
        // Every command that gets here, an unknown one included, ends with one more frame.
        EngineHost.Step();
    }

    /// <summary>The oldest ball in flight reaches the bucket, portal or key at the path.</summary>
    static void Hit(string path)
    {
        GameObject target = GameObject.Find(path);
        // The first transform the Ball pool yields is taken as the oldest ball.
        Transform ball = PoolManager.Pools["Ball"].FirstOrDefault();
        if (target == null || ball == null)
            Console.WriteLine(target == null ? "nothing at " + path : "no ball in flight");
        else if (target.GetComponent<Collider>().enabled)
            target.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
    }

    static void Show()
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        for (int i = 0; i < canvas.childCount; i++) Print(canvas.GetChild(i), "Canvas");
        // lvIndex is the table row, so the clone that LoadLv made from Level/<lvIndex> is named
        // Level<lvIndex>(Clone).
        GameObject level = GameObject.Find("Level" + MonoSingleton<CannonShot_GameCol>.Instance.lvIndex + "(Clone)");
        Console.WriteLine("level pieces: " + string.Join(", ", Enumerable.Range(0, level.transform.childCount)
            .Select(i => level.name + "/" + level.transform.GetChild(i).name)));
        Transform ball = PoolManager.Pools["Ball"].FirstOrDefault();
        Console.WriteLine($"balls in flight: {PoolManager.Pools["Ball"].Count()}" + (ball == null ? ""
            : $"; the oldest at {ball.position}, velocity {ball.GetComponent<Rigidbody>().velocity}"));
    }

    static void Print(Transform t, string parentPath)
    {
        GameObject g = t.gameObject;
        // This checks activeSelf, so an inactive object hides its whole subtree even where the
        // children are themselves active.
        if (!g.activeSelf) return;
        string path = parentPath + "/" + g.name, state = "";
        if (g.GetComponent<Text>() is Text text) state += " \"" + text.text + "\"";
        if (g.GetComponent<Image>() is Image image)
            state += image.fillAmount < 1 ? $" fill {image.fillAmount:0.00}" : image.sprite != null ? " image " + image.sprite.name : " image";
        if (g.GetComponent<Button>() is Button button) state += button.interactable ? " [button]" : " [button, disabled]";
        // Objects with nothing to show are printed only when they are leaves; their children are
        // still visited.
        if (state != "" || t.childCount == 0) Console.WriteLine(path + state);
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), path);
    }
}
