/*
 * Builds scenes as object trees for the engine's scene builder. Build reuses or creates
 * PersistentData, records the game type, then builds the menu or a discipline. BuildDiscipline
 * lays out the field, the clay prefab, the player rig and the trap houses chosen by the scene
 * name. It then adds the canvas and a GameManager and UIManager whose fields point at the same UI
 * objects, and last wires the buttons, since the managers must exist first. Sprites are cached by
 * name, so every user of one name shares one Sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Builds each scene as its scene file would: objects, components, inspector values and button
// wiring. Nothing of the game's own logic lives here.
public static class Scenes
{
    /// <summary>
    /// The order matters: a level's index sets opponent accuracy and its next level, and Gold, the
    /// last, has none.
    /// </summary>
    public static readonly string[] Levels = { "Bronze", "Silver", "Gold" };

    // The level a run starts with when no menu has chosen one yet.
    public static string level = "Bronze";

    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// The first request for a name creates the sprite, and later ones return that same object.
    /// </summary>
    public static Sprite Sprite(string name)
    {
        if (!sprites.TryGetValue(name, out var s))
        {
            sprites[name] = s = new Sprite { name = name };
        }
        return s;
    }

    public static void Build(string name)
    {
        var data = PersistentData.instance;
        // Once a PersistentData exists it is reused across loads, its difficultyLevel carries
        // over, and level is no longer read.
        if (data == null)
        {
            data = Obj("PersistentData").AddComponent<PersistentData>();
            data.difficultyLevel = level;
        }
        // Updated on every build, so it always names the scene being built.
        data.gameType = name;
        if (name == "MenuInicial")
        {
            BuildMenu();
        }
        else
        {
            BuildDiscipline(name, data.difficultyLevel);
        }
    }

    static void BuildMenu()
    {
        var canvas = Obj("Menu").transform;
        var purchaser = Obj("Purchaser").AddComponent<Purchaser>();
        Button("NoAds", canvas, purchaser.BuyNonConsumable);
        Button("Restore", canvas, purchaser.RestorePurchases);
        foreach (var scene in new[] { "Clay", "Clay2", "Skeet", "Skeet2", "Rabbit", "Survival" })
        {
            // A foreach variable is fresh on each pass, so each lambda loads its own scene.
            // MainController.SwitchScene also sets timeScale back to 1.
            Button(scene, canvas, () => MainController.SwitchScene(scene));
        }
    }

    static void BuildDiscipline(string name, string levelName)
    {
        // For example, "Skeet2" is skeet and doubles, "Clay2" is doubles only, and "Rabbit" and
        // "Survival" are neither.
        bool survival = name == "Survival", skeet = name.StartsWith("Skeet"), doubles = name.EndsWith("2");
        // An unknown level counts as index 0 for the numbers, but levelName is still used as given
        // in difficultyLevel.
        int levelIndex = Math.Max(0, Array.IndexOf(Levels, levelName));
        // One hit marker per throw: Survival 3, Skeet 35, Skeet2 70, Clay2 50, and Clay and Rabbit
        // 25. In Survival, NextShotEvent ends the run when misses reach this count.
        int markers = survival ? 3 : skeet ? (doubles ? 70 : 35) : doubles ? 50 : 25;

        // The field: stations, the ground that catches missed clays, the clay and effect prefabs.
        var spawnPoints = Obj("SpawnPoints");
        var stations = new Transform[skeet ? 7 : 5];
        for (int i = 0; i < stations.Length; i++)
        {
            // Stations are centred on x 0 by integer division. Skeet uses i - 3 times 5, from -15
            // to 15, and the others use i - 2 times 3, from -6 to 6.
            stations[i] = Obj("Station" + i, spawnPoints.transform, new Vector3((skeet ? 5 : 3) * (i - stations.Length / 2), 0, 0)).transform;
        }
        var ground = Obj("Ground", null, new Vector3(0, -1, 0));
        var groundBox = ground.AddComponent<BoxCollider>();
        // The trigger's top face is at y 0 and reaches 200 units each way, so a clay that falls to
        // the ground anywhere on the field enters it.
        groundBox.size = new Vector3(400, 2, 400);
        groundBox.isTrigger = true;
        var nextShotEvent = ground.AddComponent<NextShotEvent>();

        var clay = Obj("Clay");
        // The tag differs only in Survival.
        clay.tag = survival ? "Exploder" : "Pigion";
        clay.AddComponent<Rigidbody>();
        clay.AddComponent<SphereCollider>().radius = 0.4f;
        clay.AddComponent<Pigion>();
        clay.AddComponent<Renderer>();
        // The trap houses receive this object as the clay they launch.
        Engine.MakePrefab(clay);
        var sparkle = Obj("Sparkle");
        Engine.MakePrefab(sparkle);
        Obj("BrokenPigeon");
        var exploder = Obj("Exploder");
        exploder.AddComponent<Exploder.ExploderObject>();
        exploder.AddComponent<Exploder.Utils.ExploderSingleton>();

        // Scenery.
        Obj("Windmill", null, new Vector3(-40, 0, 60)).AddComponent<Windmil>();
        Obj("Flag", null, new Vector3(40, 0, 60)).AddComponent<simpleRotate>();
        var target = Obj("Target", null, new Vector3(-8, 0, 6));
        target.transform.rotation = Quaternion.Euler(-90, 0, 0);
        target.AddComponent<TargetMSP>();

        // The player: body, gyro pivot, camera and arms.
        var player = Obj("Player", null, stations[0].position);
        player.tag = "Player";
        // Skeet players start turned -90 degrees about y, and the others face along +z.
        player.transform.rotation = Quaternion.Euler(0, skeet ? -90 : 0, 0);
        player.AddComponent<CharacterController>();
        var audio = player.AddComponent<AudioSource>();
        player.AddComponent<TargetSocle>();
        // GyroAccel turns this pivot, which carries the camera and arms with it.
        var pivot = Obj("Pivot", player.transform, player.transform.position + new Vector3(0, 1.6f, 0));
        pivot.AddComponent<MSP_Input.GyroAccel>();
        var cam = Obj("Camera", pivot.transform, pivot.transform.position).AddComponent<Camera>();
        // The offset is in camera space, right, down and ahead of the lens.
        var arms = Obj("Arms", cam.transform, cam.transform.TransformPoint(new Vector3(0.2f, -0.3f, 0.5f)));
        arms.AddComponent<ArmsDelay>();
        var muzzle = Obj("Muzzle", arms.transform, arms.transform.position);
        muzzle.SetActive(false);
        var fps = player.AddComponent<MSPFps>();
        fps.PlayerCam = cam.transform;
        fps.AxeArms = arms.transform;
        fps.Sparkle = sparkle;
        // A single firearm of two shells, the same clip PlayerController gets outside Survival.
        fps.WeaponList = new[] { new MSPFps.WeaponClass { firearms = true, fireRate = 0.2f, bulletperClip = 2, Muzzle = muzzle, WeaponBulletGUI = new Texture[3] } };
        var controller = player.AddComponent<PlayerController>();
        controller.playerCam = cam;
        controller.smoke = sparkle.transform;
        controller.muzzle = muzzle;
        controller.shotgunSound = audio;
        controller.fireRate = 0.2f;
        controller.randomSphereMult = 30;
        // Both the clip size and the starting load are 5 in Survival and 2 otherwise, matching the
        // shell images made below.
        controller.bulletperClip = controller.bulletinMagasine = survival ? 5 : 2;

        // Trap houses with their clay targets and the cubes that light up before a survival throw.
        var houses = new List<TrapHouse>();
        var doubleHouses = new List<TrapHouse>();
        var cubes = new List<GameObject>();
        var doubleCubes = new List<GameObject>();
        if (survival)
        {
            // Each entry is x, z and yaw. Three houses stand left at x -15 facing yaw 90, two
            // stand ahead at z 5, and two stand right at x 15 facing -90.
            var places = new[] { (-15f, 8f, 90f), (-15f, 16f, 90f), (-15f, 24f, 90f), (-3f, 5f, 0f), (3f, 5f, 0f), (15f, 10f, -90f), (15f, 20f, -90f) };
            foreach (var (x, z, yaw) in places)
            {
                houses.Add(House(clay, new Vector3(x, 0, z), yaw, Target(16, 2, 2, 8, 10)));
                // Each house gets its own cube, kept in the same order as houses.
                cubes.Add(Cube(houses[houses.Count - 1]));
            }
            for (int side = -1; side <= 1; side += 2)
            {
                // side -1 and 1 give houses at x -15 and 15, z 30, with yaw 90 and -90, held apart
                // for double throws.
                doubleHouses.Add(House(clay, new Vector3(15 * side, 0, 30), -90 * side, Target(14, 1, 1, 8, 10)));
                doubleCubes.Add(Cube(doubleHouses[doubleHouses.Count - 1]));
            }
        }
        else if (skeet)
        {
            // Six throws a house, one per skeet stage.
            for (int side = -1; side <= 1; side += 2)
            {
                var targets = new ClayTarget[6];
                for (int i = 0; i < 6; i++)
                {
                    // Force rises from 19 to 24, and the y-angle range cycles with i % 3. For
                    // example, i 4 gives force 23 and y from 4 to 6.
                    targets[i] = Target(19 + i, 2, 2, 3 + i % 3, 5 + i % 3);
                }
                // The left house at x -20 sits at height 3 and the right one at x 20 at height 1.
                houses.Add(House(clay, new Vector3(20 * side, side < 0 ? 3 : 1, 12), -90 * side, targets));
            }
        }
        else if (name == "Rabbit")
        {
            houses.Add(House(clay, new Vector3(-12, 0, 12), 90, Target(14, 1, 1, 4, 5)));
            houses.Add(House(clay, new Vector3(12, 0, 18), -90, Target(14, 1, 1, 4, 5)));
            houses.Add(House(clay, new Vector3(0, 0, 30), 180, Target(12, 2, 2, 4, 5)));
        }
        else
        {
            // Straight, left and right throws at two heights.
            houses.Add(House(clay, new Vector3(0, 0, 15), 0, Target(20, 2, 2, 8, 11), Target(20, 6, -2, 8, 11), Target(20, -2, 6, 8, 11),
                Target(22, 2, 2, 9, 12), Target(22, 8, -4, 9, 12), Target(22, -4, 8, 9, 12)));
            // Only the trap discipline sets a delay between throws.
            houses[0].delayBetweenThrows = 0.5f;
        }

        // The screen: play buttons, shells, hit markers, scores, pause, tutorial and final panels.
        var canvas = Obj("Canvas").transform;
        var hud = Panel("HUD", canvas, 1);
        // Left unwired because GameManager does not exist yet; it is wired further down.
        var call = Button("Call", hud.transform, null);
        // The cast gives the conditional a delegate type, which two bare method groups lack.
        var shoot = Button("Shoot", hud.transform, survival ? (Action)controller.Shoot : fps.Shoot);
        // The managers hold this button as a GameObject.
        var resetView = Button("ResetView", hud.transform, null).gameObject;
        var scoreHolder = Panel("PlayerScore", canvas, 1).gameObject;
        var scoreTxt = Label("Score", scoreHolder.transform, "0");
        var shellHolder = Panel("Shells", canvas, 1).gameObject;
        var shells = Images("Shell", shellHolder.transform, survival ? 5 : 2, "shell");
        var hits = Images("Hit", Panel("Hits", canvas, 1).transform, markers, "blackShot");
        var gameTypeTxt = Label("GameType", canvas, "");
        var reloadTxt = Label("Reload", canvas, "Reload");
        reloadTxt.gameObject.SetActive(false);
        var calibrate = Label("Calibrate", canvas, "Calibrating");
        // Tagged so it can be found by tag.
        calibrate.tag = "CalibrateTxt";
        // Visible from the start only in Survival; otherwise alpha 0 hides it until the game
        // changes it.
        var crossHair = Panel("CrossHair", canvas, survival ? 1 : 0);
        var tutorial = Panel("Tutorial", canvas, 0);
        var tutTitle = Label("TutorialTitle", tutorial.transform, "Tap Call to throw a clay, then Shoot");
        var tutArea = Label("TutorialArea", tutorial.transform, "Swipe on the right of the screen to aim");
        tutTitle.gameObject.SetActive(false);
        tutArea.gameObject.SetActive(false);
        var pause = Panel("PauseMenu", canvas, 0);
        // While this stays false, Host never offers Resume or the pause Retry, Menu and
        // Leaderboard buttons for tapping.
        pause.blocksRaycasts = false;
        var resume = Button("Resume", pause.transform, null);
        // Each list gathers the same-named buttons from the pause, win and lose panels, three in
        // all, so one loop below wires every copy.
        var retry = new List<Button> { Button("Retry", pause.transform, null) };
        var menu = new List<Button> { Button("Menu", pause.transform, null) };
        var leaderboard = new List<Button> { Button("Leaderboard", pause.transform, null) };
        var scores = Panel("Scores", canvas, survival ? 0 : 1);
        // Outside Survival the scores panel has alpha 1 but starts inactive. In Survival it is
        // active but has alpha 0.
        scores.gameObject.SetActive(survival);
        var allScores = Panel("AllScores", scores.transform, 1);
        // Five rows, one per entry in gm.opponents: the player plus four.
        var names = new GameObject[5];
        var points = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            names[i] = Label("Name" + i, allScores.transform, "").gameObject;
            points[i] = Label("Points" + i, allScores.transform, "").gameObject;
        }
        var continueHolder = Panel("ContinueHolder", allScores.transform, 1);
        var continueBtn = Button("Continue", continueHolder.transform, null);
        var win = Panel("Win", scores.transform, survival ? 0 : 1);
        var lose = Panel("Lose", scores.transform, survival ? 0 : 1);
        win.gameObject.SetActive(survival);
        lose.gameObject.SetActive(survival);
        var finalScore = Label("FinalScore", win.transform, "");
        foreach (var panel in new[] { win, lose })
        {
            retry.Add(Button("Retry", panel.transform, null));
            menu.Add(Button("Menu", panel.transform, null));
            leaderboard.Add(Button("Leaderboard", panel.transform, null));
        }
        var final = Panel("Final", scores.transform, 0);
        var textFinal = Label("FinalText", final.transform, "");
        var survivalScore = Label("SurvivalScore", scores.transform, "");

        // The managers, with the UI fields that mean the same pointing at the same objects.
        var gm = spawnPoints.AddComponent<GameManager>();
        // The scene name must match a GameType member, or Enum.Parse throws.
        gm.gameType = (GameManager.GameType)Enum.Parse(typeof(GameManager.GameType), name);
        // For example, Skeet2 at Gold gives "SkeetDoubleGold" and Rabbit at Bronze gives
        // "RabbitsBronze". Survival is neither skeet, rabbit nor doubles, so it gives
        // "ClayBronze".
        gm.difficultyLevel = (skeet ? "Skeet" : name == "Rabbit" ? "Rabbits" : "Clay") + (doubles ? "Double" : "") + levelName;
        // Bronze leads to Silver and Silver to Gold, while Gold gets an empty name.
        gm.nextLevelName = levelIndex < 2 ? Levels[levelIndex + 1] : "";
        gm.shellsArr = shells;
        gm.hits = hits;
        gm.shellHolder = shellHolder;
        gm.scoreTxt = scoreTxt;
        gm.reloadTxt = reloadTxt.gameObject;
        gm.shootingPos = stations;
        gm.player = player;
        gm.callBtn = call;
        gm.shootBtn = shoot;
        gm.panel_scores = scores.gameObject;
        gm.panel2 = hud.gameObject;
        gm.playerScoreHolder = scoreHolder;
        gm.allScoresHolder = allScores.gameObject;
        gm.finalPanelWin = win.gameObject;
        gm.finalPanelLoose = lose.gameObject;
        gm.finalScore = finalScore;
        gm.resetViewBtn = resetView;
        gm.pauseMenu = pause;
        gm.survivalPanelScore = survivalScore.gameObject;
        gm.survivalScoreTxt = survivalScore;
        gm.trapMachines = houses;
        gm.trapMachinesDouble = doubleHouses;
        // These arrays keep the order of their houses.
        gm.spawnCubes = cubes.ToArray();
        gm.spawnCubesDouble = doubleCubes.ToArray();
        gm.mspFps = fps;
        gm.nextShotEvent = nextShotEvent;
        // Host.Crosshair finds the drawn crosshair by this texture name.
        gm.CrossHairGui = new Texture { name = "CrossHair" };
        gm.shotgunSound = new AudioClip();
        gm.shotOffsetMax = 15;
        gm.hideCrossHair = survival;
        gm.blackShot = Sprite("blackShot");
        gm.shell = Sprite("shell");
        gm.emptyShell = Sprite("emptyShell");
        gm.halfHit = Sprite("halfHit");
        string[] opponentNames = { "Anna", "Ben", "Carla", "Dmitri" };
        gm.opponents.Add(new Opponent { name = "Player" });
        for (int i = 0; i < 4; i++)
        {
            // Accuracy is 35 + 15 × levelIndex + 5 × i. For example, Bronze gives 35, 40, 45, 50
            // and Gold gives 65, 70, 75, 80, while the player's own entry keeps the default.
            gm.opponents.Add(new Opponent { name = opponentNames[i], accuracy = 35 + 15 * levelIndex + 5 * i });
        }

        var managers = Obj("Managers");
        var ui = managers.AddComponent<UIManager>();
        var rotations = managers.AddComponent<RotationsManager>();
        ui.shellsArr = shells;
        ui.hits = hits;
        ui.namesUiArray = names;
        ui.scoreUiArray = points;
        ui.callBtn = call;
        ui.shootBtn = shoot;
        ui.shell = gm.shell;
        ui.emptyShell = gm.emptyShell;
        ui.halfHit = gm.halfHit;
        // The empty-hit sprite is the same blackShot object the hit images start with.
        ui.emptyHit = gm.blackShot;
        ui.fullHit = Sprite("fullHit");
        ui.survivalScoreTxt = survivalScore;
        ui.scoreTxt = scoreTxt;
        ui.finalScore = finalScore;
        ui.calibratingTxt = calibrate;
        ui.TextFinalGame = textFinal;
        ui.reloadTxt = reloadTxt;
        ui.gameTypeTxt = gameTypeTxt;
        ui.areaTouchTutText = tutArea;
        ui.titlTutText = tutTitle;
        ui.tutorialPanel = tutorial;
        ui.pauseMenu = pause;
        ui.continueHolder = continueHolder;
        ui.middlePanelFinalGame = final;
        ui.panel_scores = scores;
        ui.crossHairPanel = crossHair;
        ui.buttonsPanel = hud.gameObject;
        ui.playerScoreHolder = scoreHolder;
        ui.shellHolder = shellHolder;
        ui.panelScoresMiddle = allScores;
        ui.finalPanelLoose = lose;
        ui.finalPanelWin = win;
        ui.resetViewBtn = resetView;
        ui.nextShotEvent = nextShotEvent;
        ui.rotationsManager = rotations;

        // Button wiring, as set in the inspector.
        call.onClick.AddListener(gm.CallTrapHouse);
        resetView.GetComponent<Button>().onClick.AddListener(gm.ChangeRotClay);
        continueBtn.onClick.AddListener(gm.ContinueBtn);
        // Survival sends pause to UIManager, and the other disciplines to GameManager, which also
        // handles Resume.
        var pauseBtn = Button("Pause", hud.transform, survival ? (Action)ui.PauseMenu : gm.PauseMenu);
        resume.onClick.AddListener(survival ? (Action)ui.ContinueAfterPause : gm.PauseMenu);
        foreach (var b in retry)
        {
            // The lambda captures the scene name, so a retry reloads the same discipline.
            b.onClick.AddListener(survival ? (Action)ui.ResetLevelSurvival : () => gm.RetryBtn(name));
        }
        foreach (var b in menu)
        {
            b.onClick.AddListener(survival ? (Action)ui.MenuBtn : gm.MenuBtn);
        }
        foreach (var b in leaderboard)
        {
            b.onClick.AddListener(ui.ShowLeaderBoardUI);
        }
        // Inactive buttons drop out of Host's button list, so Survival only shoots and the others
        // only call.
        if (survival)
        {
            call.gameObject.SetActive(false);
        }
        else
        {
            shoot.gameObject.SetActive(false);
        }
    }

    static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3))
    {
        var go = new GameObject(name);
        // The parent is set before the position, so position is taken in world space.
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    static CanvasGroup Panel(string name, Transform parent, float alpha)
    {
        var group = Obj(name, parent).AddComponent<CanvasGroup>();
        // At alpha 0 the panel and everything under it count as hidden to Host.
        group.alpha = alpha;
        return group;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(string name, Transform parent, Action onClick)
    {
        var button = Obj(name, parent).AddComponent<Button>();
        // A null handler leaves the button unwired, for wiring once its target exists.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    static Image[] Images(string name, Transform parent, int count, string sprite)
    {
        var images = new Image[count];
        for (int i = 0; i < count; i++)
        {
            // Named by index, for example Shell0 and Shell1, and all start with the shared sprite
            // of that name.
            images[i] = Obj(name + i, parent).AddComponent<Image>();
            images[i].sprite = Sprite(sprite);
        }
        return images;
    }

    static ClayTarget Target(float force, float minX, float maxX, float minY, float maxY)
    {
        // Every target spins between 2 and 4 turns a second.
        return new ClayTarget { throwForce = force, minXAngle = minX, maxXAngle = maxX, minYAngle = minY, maxYAngle = maxY, minSpinForce = 2, maxSpinForce = 4 };
    }

    static TrapHouse House(GameObject clay, Vector3 position, float yaw, params ClayTarget[] targets)
    {
        var go = Obj("TrapHouse", null, position);
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        var house = go.AddComponent<TrapHouse>();
        house.trapHouse = go.transform;
        // The clays leave one unit above the house's base.
        house.spawnPoint = Obj("SpawnPoint", go.transform, position + new Vector3(0, 1, 0)).transform;
        house.pigeon = clay;
        house.clayTargets.AddRange(targets);
        return house;
    }

    static GameObject Cube(TrapHouse house)
    {
        // The cube is parented to its house, two units above it.
        var cube = Obj("Cube", house.transform, house.transform.position + new Vector3(0, 2, 0));
        cube.AddComponent<Renderer>();
        return cube;
    }
}
