/*
 * Builds the game's scene in code from GameData.json in the app's base directory, which supplies
 * the characters, locations, stat costs, skins and money setup. Every object, screen and manager
 * is created under one root. The root stays inactive while fields are filled, so scripts wake only
 * once their references exist. Screens sit under an inactive prefabs holder and get their parts
 * from Fill, which makes a child object for each empty public field; Under then moves some of
 * those children into their groups.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using GURLs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#pragma warning disable CS0649 // GameData's fields are set by the JSON reader

/// <summary>
/// Builds the game's scene as Unity would load it: everything under one root, kept inactive until
/// every field is set, then activated with MainManager first. The screens are prefabs under an
/// inactive holder; models and skins are blank placeholders.
/// </summary>
public static class Scene
{
    /// <summary>
    /// System.Text.Json skips fields unless IncludeFields is on, so the options used at the read
    /// are what fill these.
    /// </summary>
    class GameData
    {
        public AFConfigData config;
        public int[][] statCosts;
        public SkinsDataSetup[] skinsData;
        public MoneySetup[] moneySetup;
    }

    /// <summary>
    /// Row order matches the AFStats indexer, 0 Endurance to 7 BreathBreaker, so row i of each
    /// StatsView is named after stat i.
    /// </summary>
    static readonly string[] statNames = { "Endurance", "Health", "Regeneration", "Bleed", "Defense", "Damage", "CritChance", "BreathBreaker" };

    public static void Load()
    {
        Engine.SetScene(0, Build);
        SceneManager.LoadScene(0);
    }

    static void Build()
    {
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameData.json"));
        GameData data = JsonSerializer.Deserialize<GameData>(json, new JsonSerializerOptions { IncludeFields = true });
        GameObject root = new GameObject("Scene");
        // Unity calls no Awake or OnEnable on components added to an inactive object, so every
        // script below waits for its fields until the root is activated at the end.
        root.SetActive(false);

        MainManager mm = Child(root, "MainManager").AddComponent<MainManager>();
        GameObject prefabs = Child(root, "Prefabs");
        // This holder stays inactive even after the root turns on, so nothing built under it runs
        // in place.
        prefabs.SetActive(false);

        foreach (AFCharacterData c in data.config.characters)
        {
            // Each fighter's base model is a blank object named by codeName. Skins with skinIndex
            // 0 are left out because skin 0 means the base model, and skins[n - 1] is skin n only
            // if the data lists a fighter's skins from 1 in order.
            c.modelPrefab = Child(prefabs, c.codeName);
            c.skins = data.skinsData.Where(s => s.codeNameFighter == c.codeName && s.skinIndex > 0)
                .Select(s => Child(prefabs, c.codeName + "_skin" + s.skinIndex)).ToList();
        }
        mm.configData = data.config;
        mm.ParseMoneySetup(data.moneySetup);

        GameObject camera = Child(root, "Main Camera");
        camera.AddComponent<Camera>();
        PlayerFollow follow = camera.AddComponent<PlayerFollow>();
        follow.offsetPos = new Vector3(0, 1.5f, -3.5f);
        follow.offsetRot = new Vector3(10, 0, 0);
        follow.transitionSpeed = 5;
        // Both camera scripts start off: BattleManager.StartIntro enables CameraIntro, and
        // StartFight enables PlayerFollow.
        follow.enabled = false;
        CameraIntro intro = camera.AddComponent<CameraIntro>();
        intro.startPos = new Vector3(0, 4, -8);
        intro.endPos = new Vector3(0, 2, -4);
        intro.enabled = false;
        mm.mainCamera = camera.transform;
        // Camera spots for MainManager: empty transforms that carry only a position.
        mm.posMM = Pose(root, "posMM", 0, 1, -10);
        mm.posFirstLaunch = Pose(root, "posFirstLaunch", 0, 1.5f, -4);
        mm.posSelectFighter_1 = Pose(root, "posSelectFighter_1", -1, 1.5f, -4);
        mm.posSelectFighter_2 = Pose(root, "posSelectFighter_2", 1, 1.5f, -4);
        mm.posSelectFighter_3 = Pose(root, "posSelectFighter_3", 0, 2, -3);
        mm.posLocations = Pose(root, "posLocations", 0, 5, -15);
        mm.posDifficulty = Pose(root, "posDifficulty", 0, 3, -8);

        mm.canvas = Child(root, "Canvas").transform;
        mm.interBlinker = Child(mm.canvas.gameObject, "interBlinker").AddComponent<BlinkerScript>();
        // Hidden until activated; each activation runs one blink.
        mm.interBlinker.gameObject.SetActive(false);
        // Every screen lives under the inactive prefabs holder and gets its references from Fill.
        mm.screenMM = Screen<ScreenMainMenu>(prefabs, "screenMM").gameObject;
        mm.screenFirst = FirstLaunch(prefabs);
        mm.screenFighters = Fighters(prefabs);
        mm.screenLocations = Locations(prefabs);
        mm.screenDifficulty = Screen<ScreenDifficulty>(prefabs, "screenDifficulty").gameObject;
        mm.screenBattleGUI = BattleGUI(prefabs);
        ScreenAfterFight afterFight = Screen<ScreenAfterFight>(prefabs, "screenAfterFight");
        // The after-fight screen also gets a WinLoseFlurry, whose own fields Fill creates.
        Fill(afterFight.gameObject.AddComponent<WinLoseFlurry>());
        mm.screenAfterFight = afterFight.gameObject;

        FightersManager fm = Child(root, "FightersManager").AddComponent<FightersManager>();
        fm.statCosts = data.statCosts;
        fm.skinsData = data.skinsData;
        LocationsManager lm = Child(root, "LocationsManager").AddComponent<LocationsManager>();
        // One child per configured location, in config order, so locationObjects[i] is location i
        // as LocationsManager indexes it.
        lm.locationObjects = data.config.locations.Select(l => Child(lm.gameObject, l.name)).ToArray();
        Fill(Child(root, "SoundManager").AddComponent<SoundManager>());
        Child(root, "MenuFighters").AddComponent<MenuFighters>();
        BattleFighters bf = Child(root, "BattleFighters").AddComponent<BattleFighters>();
        bf.posP1 = Pose(bf.gameObject, "posP1", -1, 0, 0);
        bf.posAI = Pose(bf.gameObject, "posAI", 1, 0, 0);
        Child(root, "CoolTool").AddComponent<CoolTool>();
        Child(root, "ShowHide").AddComponent<ShowHide>();

        // Activating the root is what wakes every script built above.
        root.SetActive(true);
    }

    static GameObject FirstLaunch(GameObject prefabs)
    {
        ScreenFirstLaunch screen = Screen<ScreenFirstLaunch>(prefabs, "screenFirst");
        screen.fighterName.AddComponent<Text>();
        // The blink calls ShowNewFighter at its middle; fighterName already exists from Fill and
        // only needs a Text.
        Blinker(screen.blinker, screen.ShowNewFighter);
        return screen.gameObject;
    }

    static GameObject Fighters(GameObject prefabs)
    {
        ScreenFighterSelect screen = Screen<ScreenFighterSelect>(prefabs, "screenFighters");
        // Fill made each of these a direct child of the screen; moving them into their area or
        // group lets hiding that parent hide them too, and Play.Walk then skips them.
        Under(screen.areaFighters, screen.txtFightersName1.gameObject, screen.fighterSelected, screen.btnSelectFighter,
            screen.groupHireFighter, screen.demoStats.gameObject);
        Under(screen.groupHireFighter, screen.txtCostFighter.gameObject);
        Under(screen.areaStats, screen.txtFightersName2.gameObject, screen.customizableStats.gameObject);
        Under(screen.areaSkins, screen.skinName.gameObject, screen.skinSelected, screen.btnSelectSkin, screen.groupBuySkin);
        Under(screen.groupBuySkin, screen.skinPrice.gameObject);
        // Fill skips array fields, so both stat views get their eight rows here.
        Rows(screen.demoStats);
        Rows(screen.customizableStats);
        NoMoneyPanel(screen.noMoneyPanel);
        return screen.gameObject;
    }

    static GameObject Locations(GameObject prefabs)
    {
        ScreenLocations screen = Screen<ScreenLocations>(prefabs, "screenLocations");
        Under(screen.locationUnavailable, screen.locationPrice.gameObject);
        Blinker(screen.blinker, screen.LocationChange);
        NoMoneyPanel(screen.noMoneyPanel);
        return screen.gameObject;
    }

    static GameObject BattleGUI(GameObject prefabs)
    {
        BattleManager battle = Screen<BattleManager>(prefabs, "screenBattleGUI");
        GameObject gui = battle.gameObject;
        Fill(gui.AddComponent<ResourcesManager>());
        PauseManager pause = gui.AddComponent<PauseManager>();
        Fill(pause);
        Under(pause.panelPause, pause.YT, pause.CP);
        // The pause panel starts hidden, with YT and CP inside it.
        pause.panelPause.SetActive(false);
        Sprite noWin = new Sprite { name = "noWin" }, win = new Sprite { name = "win" };
        // Two indicators per side, named like winP1_1 and winAI_2, since BattleManager.EndRound
        // ends the battle once every indicator of one side is lit; all four share the two sprites.
        WinsIndicator[] Wins(string side) => Enumerable.Range(1, 2).Select(i =>
        {
            GameObject go = Child(gui, "win" + side + "_" + i);
            go.AddComponent<Image>();
            WinsIndicator w = go.AddComponent<WinsIndicator>();
            w.noWin = noWin;
            w.win = win;
            return w;
        }).ToArray();
        battle.winsP1 = Wins("P1");
        battle.winsAI = Wins("AI");
        // Three step panels under the tutorial object, which stays hidden until
        // BattleManager.IntroEnded shows it.
        battle.tutorial.AddComponent<TutorialScript>().panels =
            Enumerable.Range(1, 3).Select(i => Child(battle.tutorial, "tutorialStep" + i)).ToArray();
        battle.tutorial.SetActive(false);
        return gui;
    }

    static void NoMoneyPanel(GameObject panel)
    {
        Fill(panel.AddComponent<NoMoneyConfig>());
        panel.SetActive(false);
    }

    static void Blinker(GameObject blinker, UnityEngine.Events.UnityAction call)
    {
        blinker.AddComponent<BlinkerScript>().functionToCall.AddListener(call);
        // The blinker starts inactive; activating it later starts one blink that invokes call at
        // its middle.
        blinker.SetActive(false);
    }

    /// <summary>A StatsView's eight rows, each with ten level cells and a cost text.</summary>
    static void Rows(StatsView view)
    {
        // Each view gets its own filled and empty sprites. OneStatView.SetStatView paints cells
        // with them, and Play.Walk counts the cells holding the parent view's filled sprite to
        // print the level.
        view.filled = new Sprite { name = "filled" };
        view.empty = new Sprite { name = "empty" };
        view.statsArray = statNames.Select(n =>
        {
            OneStatView row = Child(view.gameObject, n).AddComponent<OneStatView>();
            // Ten cells per row, so a row can show levels 0 to 10; a level above 10 fills all ten.
            row.cells = Enumerable.Range(0, 10).Select(i => Child(row.gameObject, "cell" + i).AddComponent<Image>()).ToArray();
            row.cost = Child(row.gameObject, "cost").AddComponent<Text>();
            return row;
        }).ToArray();
    }

    static T Screen<T>(GameObject prefabs, string name) where T : Component, new()
    {
        T screen = Child(prefabs, name).AddComponent<T>();
        Fill(screen);
        return screen;
    }

    /// <summary>
    /// Fills each empty GameObject or component field of the script with a child object of the
    /// field's name; one whose name starts with "btn" or "button" gets a Button.
    /// </summary>
    static void Fill(Component script)
    {
        // Only public instance fields declared by the script's own class are filled; inherited
        // fields are left as they are.
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            bool isComponent = typeof(Component).IsAssignableFrom(f.FieldType);
            // Fields already set and fields of other types, such as arrays, strings and numbers,
            // are skipped; arrays like winsP1 are built by hand instead.
            if (f.GetValue(script) != null || !(isComponent || f.FieldType == typeof(GameObject)))
                continue;
            GameObject child = Child(script.gameObject, f.Name);
            // For example, a field btnSelectSkin gets a child named btnSelectSkin carrying a
            // Button, whatever the field's type.
            if (f.Name.StartsWith("btn") || f.Name.StartsWith("button"))
                child.AddComponent<Button>();
            object value = child;
            // A Transform field takes the child's existing transform, any other component type is
            // added through AddComponent made for the field's type, and a GameObject field takes
            // the child itself.
            if (f.FieldType == typeof(Transform))
                value = child.transform;
            else if (isComponent)
                value = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(f.FieldType).Invoke(child, null);
            f.SetValue(script, value);
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // Setting parent keeps the child's world position, which is the origin for a new object.
        child.transform.parent = parent.transform;
        return child;
    }

    static void Under(GameObject parent, params GameObject[] children)
    {
        foreach (GameObject child in children)
            child.transform.parent = parent.transform;
    }

    static Transform Pose(GameObject parent, string name, float x, float y, float z)
    {
        Transform pose = Child(parent, name).transform;
        // Set after parenting, as a world position.
        pose.position = new Vector3(x, y, z);
        return pose;
    }
}
