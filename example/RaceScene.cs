/*
 * Builds the whole race scene in code under one root that is switched off first. Components added
 * along the way stay unawoken until the final SetActive(true) runs their Awake with all fields
 * filled. OnLoop places the route waypoints, start grid, start line and both checkpoint triggers
 * on a circle of radius 150. Four player cars and six AI cars are made, and one player car goes
 * with the AI cars to RaceManager. GamePlay, PlayerPosition, StartGame and CamRotation get the
 * shared assets and panels through public fields.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race scene "GamePlay" as the Unity scene holds it, built from GameObjects under one root
/// that stays inactive until every field is set, then activated as a scene load would.
/// </summary>
public class RaceScene
{
    /// <summary>Radius of the loop that every route follows; the start line is at (0, 0, -Radius).</summary>
    public const float Radius = 150;

    /// <summary>
    /// Kept public so the host can watch panels and texts and drive the chosen car after
    /// construction.
    /// </summary>
    public GameObject root, player, startPanel, countdown, levelComplete, levelFail, pausePanel;
    public GameObject[] cars, aiCars;
    public StartGame game;
    public Text checkpointText, lapText, positionText, rankText;
    public RaceManager raceManager;

    /// <summary>Stores level and car as the main menu does, builds the scene and loads it.</summary>
    public RaceScene(int level, int car)
    {
        // Stored before any component exists, so scripts reading them from Awake or Start see this
        // level and car.
        PlayerPrefs.SetInt("Level", level);
        PlayerPrefs.SetInt("Car", car);
        // Make falls back to root as parent, and root is still null here, so the root gets no
        // parent.
        root = Make("GamePlay", null);
        // While root is inactive, AddComponent awakens nothing below it.
        root.SetActive(false);

        GameObject ui = Make("Canvas");
        checkpointText = Make("CheckpointPosition", ui).AddComponent<Text>();
        positionText = Make("Position", ui).AddComponent<Text>();
        lapText = Make("Lap", ui).AddComponent<Text>();
        startPanel = Make("StartGamePanel", ui);
        countdown = Make("Countdown", startPanel);
        levelComplete = Make("LevelComplete", ui, false);
        levelFail = Make("LevelFail", ui, false);
        // Rank sits under the hidden LevelFail panel, so it is seen only when that panel is shown.
        rankText = Make("Rank", levelFail).AddComponent<Text>();
        pausePanel = Make("PausePanel", ui, false);

        // Every route is the same loop of eight waypoints; only the one that GamePlay activates
        // is found by the drivers.
        GameObject[] routes = Enumerable.Range(1, 4).Select(n => Make("wayPointL" + n, null, false)).ToArray();
        // All four routes start inactive under root; waypoint k lies at k times 45 degrees, so
        // Waypoint8 at 360 degrees is back on the start line, and Waypoint1 is OnLoop(45) =
        // (106.1, 0, -106.1).
        foreach (GameObject route in routes)
        {
            RCCAIWaypointsContainer container = route.AddComponent<RCCAIWaypointsContainer>();
            for (int k = 1; k <= 8; k++)
                container.waypoints.Add(Make("Waypoint" + k, route, true, OnLoop(k * 45)).transform);
        }
        // Seven grid slots 10 units apart along -x from the start line: slot 0 at (0, 0, -150),
        // slot 6 at (-60, 0, -150); slots 0 to 5 take the AI cars and slot 6 the player cars.
        GameObject[] grid = Enumerable.Range(0, 7).Select(n => Make("StartPosition" + n, null, true, OnLoop(0) + new Vector3(-10 * n, 0, 0))).ToArray();

        aiCars = new GameObject[6];
        for (int n = 0; n < 6; n++)
        {
            // Tag "Vehicl" is what the host counts as AI cars in free drive.
            aiCars[n] = Make("AI" + (n + 1), null, true, grid[n].transform.position, "Vehicl");
            // Speeds rise by 2, from AI1 at 30 to AI6 at 40 units a second.
            aiCars[n].AddComponent<RCCAICarController>().speed = 30 + 2 * n;
            aiCars[n].AddComponent<Car>();
            // The non-trigger collider sits on a child tagged AI1 to AI6, so a checkpoint trigger
            // reports this body object rather than the car itself.
            Make("AI" + (n + 1) + "Body", aiCars[n], true, grid[n].transform.position, "AI" + (n + 1)).AddComponent<Collider>();
        }

        Material road = new Material { name = "Road" };
        // The scene's assets, shared by the four cars' GamePlay.
        Material[] grounds = new[] { "Snow", "Desert", "Green" }.Select(name => new Material { name = name }).ToArray();
        Texture[] roads = grounds.Select(m => new Texture { name = m.name }).ToArray();
        Material[] skies = new[] { "NightSky", "RainSky", "SnowSky" }.Select(name => new Material { name = name }).ToArray();
        GameObject wall = Make("Wall");
        GameObject[] walls = new[] { "WallCurve", "WallTunnel", "WallTunnel2" }.Select(name => Make(name, wall)).ToArray();
        foreach (GameObject piece in walls) piece.AddComponent<MeshRenderer>();
        Light sun = Make("Directional Light").AddComponent<Light>();
        Sprite[] medals = { new Sprite { name = "Gold" }, new Sprite { name = "Silver" }, new Sprite { name = "Bronze" } };
        GameObject[] medalTexts = medals.Select(m => Make(m.name + "MedalText", levelComplete, false)).ToArray();
        Image medalImage = Make("MedalImage", levelComplete).AddComponent<Image>();
        Button nextLevel = Make("NextLevelButton", levelComplete).AddComponent<Button>();

        cars = new GameObject[4];
        for (int n = 0; n < 4; n++)
        {
            // The four cars start inactive and stacked on slot 6; the scripts decide which one is
            // switched on, while the host drives the one that player names.
            GameObject c = cars[n] = Make("Car" + (n + 1), null, false, grid[6].transform.position, "Player");
            foreach (string child in new[] { "HeadLight", "Snow", "Rain" }) Make(child, c, false);
            GamePlay build = c.AddComponent<GamePlay>();
            build.Player = c.transform;
            build.AICars = aiCars.Select(a => a.transform).ToArray();
            (build.wayPointL1, build.wayPointL2, build.wayPointL3, build.wayPointL4) = (routes[0], routes[1], routes[2], routes[3]);
            // One grid array serves as the start positions for levels three, five and nine.
            build.LevelThreePosition = build.LevelFivePosition = build.LevelNinePosition = grid;
            (build.snow, build.desert, build.green) = (grounds[0], grounds[1], grounds[2]);
            (build.wallCruve, build.wallTunnel, build.wallTunnel2, build.wall) = (walls[0], walls[1], walls[2], wall);
            (build.roadPath, build.dirLight) = (road, sun);
            (build.snowTex, build.desertTex, build.greenTex) = (roads[0], roads[1], roads[2]);
            (build.NightSky, build.rainSky, build.snowSky) = (skies[0], skies[1], skies[2]);

            PlayerPosition race = c.AddComponent<PlayerPosition>();
            (race.LevelComplete, race.LevelFail, race.MedalImage, race.NextLevelButton) = (levelComplete, levelFail, medalImage, nextLevel);
            (race.GoldMedalText, race.SilverMedalText, race.BronzeMedalText) = (medalTexts[0], medalTexts[1], medalTexts[2]);
            (race.Gold, race.Silver, race.Bronze) = (medals[0], medals[1], medals[2]);
            (race.Lapp, race.rank, race.pos) = (lapText, rankText, positionText);
            // The wheel is a second non-trigger Collider child, 1 unit to the side of the car and
            // 1.5 forward.
            c.AddComponent<RCCCarControllerV2>().FrontLeftWheelCollider = Make("FrontLeftWheel", c, true, c.transform.position + new Vector3(1, 0, 1.5f)).AddComponent<WheelCollider>();
            c.AddComponent<Car>();
            c.AddComponent<Collider>();
        }
        // Car numbers 1 to 4 pick cars[0] to cars[3], values below 1 pick Car1, and level 11
        // always uses Car1.
        player = cars[Math.Max(1, level == 11 ? 1 : car) - 1];

        GameObject startGame = Make("StartGame");
        startGame.AddComponent<AudioSource>();
        game = startGame.AddComponent<StartGame>();
        (game.pausePanel, game.camLevel1, game.camLevel7) = (pausePanel, Make("CameraLevel1", null, false), Make("CameraLevel7", null, false));
        (game.Car1, game.Car2, game.Car3, game.Car4, game.AICars) = (cars[0], cars[1], cars[2], cars[3], aiCars);
        (game.GameStartPanel, game.positionText1, game.positionText2) = (startPanel, checkpointText.gameObject, positionText.gameObject);
        (game.rank, game.lap) = (rankText.gameObject, lapText.gameObject);
        (game.CockPitImage, game.SteerImage) = (Make("CockPit", ui, false), Make("Steer", ui, false));
        game.SteerImage.AddComponent<Animator>();
        (game.audi1, game.audi2, game.audi3) = (new AudioClip { name = "Track1" }, new AudioClip { name = "Track2" }, new AudioClip { name = "Track3" });
        game.tiltbtn = Make("TiltButton", ui).AddComponent<Button>();
        game.tiltbtn.gameObject.AddComponent<Image>();
        (game.tilt, game.touch) = (new Sprite { name = "Tilt" }, new Sprite { name = "Touch" });

        GameObject startLine = Make("StartLine", null, true, OnLoop(0));
        Make("RCCMainCamera");
        CamRotation intro = Make("IntroCamera", null, true, OnLoop(0) + new Vector3(0, 10, -30)).AddComponent<CamRotation>();
        (intro.target, intro.AICars, intro.startGamePanel, intro.StartImage) = (startLine, aiCars, startPanel, countdown);
        // The countdown Image starts with no sprite; the sprites named 2, 1 and Go are the names
        // the host prints as the countdown changes.
        intro.img = countdown.AddComponent<Image>();
        (intro.img1, intro.img2, intro.img3) = (new Sprite { name = "2" }, new Sprite { name = "1" }, new Sprite { name = "Go" });

        // Two checkpoints on the loop, a quarter and three quarters round; each enables the
        // other's marker.
        GameObject[] markers = { Make("CheckpointsEnd"), Make("CheckpointsStart") };
        // CheckPointEight sits at 90 degrees, (150, 0, 0), and CheckPointTwo at 270 degrees,
        // (-150, 0, 0), each a trigger sphere of radius 15.
        CheckPointEight eight = Trigger("CheckPointEight", OnLoop(90)).AddComponent<CheckPointEight>();
        (eight.pos, eight.Checkpoint, eight.Checkpoint2) = (checkpointText, markers[0], markers[1]);
        CheckPointTwo two = Trigger("CheckPointTwo", OnLoop(270)).AddComponent<CheckPointTwo>();
        (two.pos, two.Checkpoint, two.Checkpoint2) = (checkpointText, markers[1], markers[0]);

        raceManager = Make("RaceManager").AddComponent<RaceManager>();
        // Player first, then AI1 to AI6: Car.GetCarPosition ranks earlier entries ahead on equal
        // waypoint counts, so the player wins ties.
        raceManager.allCars = new[] { player }.Concat(aiCars).Select(o => o.GetComponent<Car>()).ToArray();
        Make("AdsManager").AddComponent<AdsManager>();
        Make("BackButton").AddComponent<StartAppBackPlugin>();

        // Runs Awake on every component below root whose objects are active; inactive cars, panels
        // and routes are awoken only when switched on later.
        root.SetActive(true);
    }

    /// <summary>A point on the loop, degrees round from the start line.</summary>
    public static Vector3 OnLoop(float degrees)
    {
        // Angles run from the start line at (0, 0, -150) through (150, 0, 0) at 90 degrees and (0,
        // 0, 150) at 180 degrees.
        float radians = degrees * MathF.PI / 180;
        return new Vector3(Radius * MathF.Sin(radians), 0, -Radius * MathF.Cos(radians));
    }

    GameObject Trigger(string name, Vector3 position)
    {
        Collider collider = Make(name, null, true, position).AddComponent<Collider>();
        (collider.isTrigger, collider.radius) = (true, 15);
        return collider.gameObject;
    }

    /// <summary>
    /// The parent defaults to root, and the world position is set after parenting, so the object
    /// lands exactly at the given point wherever its parent is.
    /// </summary>
    GameObject Make(string name, GameObject parent = null, bool active = true, Vector3 position = default, string tag = "Untagged")
    {
        GameObject made = new GameObject(name) { tag = tag };
        made.SetActive(active);
        made.transform.parent = (parent ?? root)?.transform;
        made.transform.position = position;
        return made;
    }
}
