/*
 * Runs the game's scripts against an in-process Engine and checks their visible effects with
 * xUnit. Each test builds a race through RaceScene(level, car), advances time with Engine.Frame or
 * Engine.Run, and then asserts on scene objects, PlayerPrefs, Time.timeScale and the ad show
 * counters. Ad counters are read at the start of a test and compared as deltas, so their absolute
 * values do not matter. Parallel runs are disabled because the engine, PlayerPrefs, Time.timeScale
 * and Console.Error are shared by the whole process. DriveLaps moves the player around the active
 * route, and Near compares vectors within a tolerance.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Heyzap;
using StartApp;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The scripts of src on the race scene of the example, run through the engine's stand-in.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so the engine is reset before each one.
    /// </summary>
    public GameTests() => Engine.Reset();

    /// <summary>The player's car passes the waypoints of the active route, one a frame.</summary>
    static void DriveLaps(RaceScene scene, int laps)
    {
        // This finds the route the level switched on. It is null for a level with no route, so
        // callers use only levels 1 to 10.
        var route = (RCCAIWaypointsContainer)Object.FindObjectOfType(typeof(RCCAIWaypointsContainer));
        // The loop runs laps × waypoint count frames, and n % count wraps back to waypoint 0 after
        // each lap. For example, 3 laps of 10 waypoints take 30 frames. With laps = 0 no frame
        // runs.
        for (int n = 0; n < laps * route.waypoints.Count; n++)
        {
            // The car is placed on the waypoint before the frame, so the game's progress code sees
            // it there during that frame.
            scene.player.transform.position = route.waypoints[n % route.waypoints.Count].position;
            Engine.Frame(0.02f);
        }
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // The 0.01 margin absorbs float error from the sine, cosine and square-root expectations.
        Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, was {actual}");
    }

    [Fact]
    public void IntroOrbitsThenCountsDownAndReleasesTheAICars()
    {
        var scene = new RaceScene(1, 1);
        GameObject camera = GameObject.Find("IntroCamera");
        Engine.Run(1);
        // After 1 s the intro camera is 30 units out and 10 up from OnLoop(0), and has turned π/9
        // (20°) from the offset (0, 10, -30). That gives x = 30·sin 20° and z = -30·cos 20°.
        Near(new Vector3(30 * MathF.Sin(MathF.PI / 9), 10, -30 * MathF.Cos(MathF.PI / 9)), camera.transform.position - RaceScene.OnLoop(0));
        Assert.False(scene.countdown.activeSelf);
        Assert.Null(GameObject.Find("RCCMainCamera"));
        Assert.All(scene.aiCars, car => Assert.False(car.GetComponent<RCCAICarController>().enabled));
        // At 10.1 s the race camera exists and the countdown is showing. Each later second then
        // advances its sprite through 2, 1 and Go.
        Engine.Run(9.1f);
        Assert.NotNull(GameObject.Find("RCCMainCamera"));
        Assert.True(scene.countdown.activeSelf);
        Image image = scene.countdown.GetComponent<Image>();
        foreach (string sprite in new[] { "2", "1", "Go" })
        {
            Engine.Run(1);
            Assert.Equal(sprite, image.sprite.name);
        }
        // At 13.1 s the start panel is still up. At 14.1 s it is gone, the AI cars are enabled and
        // the intro camera has been destroyed.
        Assert.True(scene.startPanel.activeSelf);
        Engine.Run(1);
        Assert.False(scene.startPanel.activeSelf);
        Assert.All(scene.aiCars, car => Assert.True(car.GetComponent<RCCAICarController>().enabled));
        Assert.Null(GameObject.Find("IntroCamera"));
    }

    [Theory]
    [InlineData(typeof(CheckPointEight))]
    [InlineData(typeof(CheckPointEleven))]
    [InlineData(typeof(CheckPointFifteen))]
    [InlineData(typeof(CheckPointEighteen))]
    [InlineData(typeof(CheckPointTwo))]
    [InlineData(typeof(CheckPointTwentyTwo))]
    [InlineData(typeof(CheckPointTwentyThree))]
    [InlineData(typeof(CheckPointTwentySix))]
    [InlineData(typeof(CheckPointTwentySeven))]
    public void CheckpointShowsThePlayersOrderOfArrivalAndRestartsAfterSevenCars(Type type)
    {
        // The counts are static; a fresh run of the program starts them at 0.
        foreach (FieldInfo count in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic)) count.SetValue(null, 0);
        // The checkpoint writes the player's order of arrival into this Text.
        Text pos = new GameObject("Position").AddComponent<Text>();
        // End and Start become the checkpoint's Checkpoint and Checkpoint2, the two objects it
        // switches on and off.
        GameObject end = new GameObject("End"), start = new GameObject("Start");
        GameObject Build()
        {
            var trigger = new GameObject("Checkpoint");
            Collider area = trigger.AddComponent<Collider>();
            (area.isTrigger, area.radius) = (true, 5);
            // The component type is known only at run time, so generic AddComponent is called by
            // reflection. The dynamic result lets the fields be set without a shared base type.
            dynamic checkpoint = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(trigger, null);
            (checkpoint.pos, checkpoint.Checkpoint, checkpoint.Checkpoint2) = (pos, end, start);
            return trigger;
        }
        GameObject Enter(string tag)
        {
            var car = new GameObject(tag) { tag = tag };
            car.AddComponent<Collider>();
            // The entry into the trigger is reported on the frame after the car is created.
            Engine.Frame(0.02f);
            return car;
        }

        // A race left in mid-round unloads its scene; the reloaded checkpoint counts from 0.
        foreach (GameObject unloaded in new[] { Build(), Enter("AI1"), Enter("AI2") }) Object.Destroy(unloaded);
        // This frame completes the destruction of the first checkpoint and the two cars that
        // entered it.
        Engine.Frame(0.02f);
        Build();
        end.SetActive(false);
        // An entry switches End back on even with no car tag. That entry is not counted, because
        // the player is still third after AI1 and AI2.
        Enter("Untagged");
        Assert.True(end.activeSelf);
        foreach (string tag in new[] { "AI1", "AI2", "Player" }) Enter(tag);
        // The player arrives third here. This shows the count did not carry over from the
        // destroyed checkpoint.
        Assert.Equal("3", pos.text);
        foreach (string tag in new[] { "AI3", "AI4", "AI5" }) Enter(tag);
        // Six counted cars have arrived. End is switched off so the next assertion can see the
        // seventh car switch it back on.
        end.SetActive(false);
        Assert.True(start.activeSelf);
        Enter("AI6");
        // The seventh arrival turns Start off, turns End on and restarts the count, so the next
        // Player entry shows "1".
        Assert.False(start.activeSelf);
        Assert.True(end.activeSelf);
        Enter("Player");
        Assert.Equal("1", pos.text);
    }

    [Theory]
    [InlineData(2, "Terrain", "TurnSigns", 1, null, null, null, 6)]
    [InlineData(3, "Terrain", "TurnSigns", 1, "NightSky", "HeadLight", null, 6)]
    [InlineData(6, "DesertTerrain", "TurnSigns2", 3, null, null, "Desert", 0)]
    [InlineData(7, "SnowTerrain", "TurnSigns", 2, "SnowSky", "Snow", "Snow", 6)]
    [InlineData(10, "GreenTerrain", "TurnSigns2", 3, "RainSky", "Rain", "Green", 0)]
    public void EachLevelPairBuildsItsOwnTrack(int level, string terrain, string signs, int route, string sky, string child, string ground, int slot)
    {
        // Car 2 is used throughout. Each row pairs a level with the prefabs, route, sky, car
        // effect, ground texture and grid slot it expects.
        var scene = new RaceScene(level, 2);
        GamePlay build = scene.player.GetComponent<GamePlay>();
        foreach (string loaded in new[] { "Buildings", "TunnelStartLights", terrain, signs })
            Assert.NotNull(GameObject.Find(loaded + "(Clone)"));
        Assert.Equal(sky == "NightSky", GameObject.Find("TunnelLights(Clone)") != null);
        // Only the night level has tunnel lights, and it dims the directional light to 0.4.
        Assert.Equal(sky == "NightSky" ? 0.4f : 1f, build.dirLight.intensity);
        // The route number is 1-based into wayPointL1 to L3. For example, route 3 selects
        // wayPointL3.
        Assert.Same(new[] { build.wayPointL1, build.wayPointL2, build.wayPointL3 }[route - 1], ((Component)Object.FindObjectOfType(typeof(RCCAIWaypointsContainer))).gameObject);
        Assert.Equal(sky, RenderSettings.skybox?.name);
        // SingleOrDefault throws if two of the three effect children are active and gives null if
        // none is. This proves at most one is on.
        Assert.Equal(child, new[] { "HeadLight", "Snow", "Rain" }.SingleOrDefault(name => scene.player.transform.FindChild(name).gameObject.activeSelf));
        // The ground texture is applied to both the road material and the tunnel wall. The plain
        // wall is hidden exactly for Desert and Snow.
        Assert.Equal(ground, build.roadPath.GetTexture("_MainTex")?.name);
        Assert.Equal(ground, build.wallTunnel.GetComponent<MeshRenderer>().material?.name);
        Assert.Equal(ground is "Desert" or "Snow", !build.wall.activeSelf);
        // The player and the first AI car take mirrored grid spots. Slot 6 puts the player in spot
        // 6 and AI1 in spot 0, and slot 0 swaps them.
        Near(build.LevelFivePosition[slot].transform.position, scene.player.transform.position);
        Near(build.LevelFivePosition[6 - slot].transform.position, scene.aiCars[0].transform.position);
    }

    [Fact]
    public void ALevelOutsideOneToTenBuildsOnlyTheBuildingsAndHasNoRoute()
    {
        var scene = new RaceScene(0, 1);
        // Standard error is captured for one frame to read the error logged when no route exists.
        // A fresh auto-flushing writer is then restored so later output still reaches the console.
        var errors = new StringWriter();
        Console.SetError(errors);
        Engine.Frame(0.02f);
        Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
        Assert.NotNull(GameObject.Find("Buildings(Clone)"));
        Assert.NotNull(GameObject.Find("TunnelStartLights(Clone)"));
        Assert.Null(GameObject.Find("Terrain(Clone)"));
        Assert.Null(Object.FindObjectOfType(typeof(RCCAIWaypointsContainer)));
        Assert.Contains("Waypoints Container Couldn't Found!", errors.ToString());
    }

    [Fact]
    public void PlaceGoesUpWhenARivalPassesMoreWaypointsAndBackOnlyWhenThePlayerIsAhead()
    {
        var scene = new RaceScene(1, 1);
        PlayerPosition player = scene.player.GetComponent<PlayerPosition>();
        Engine.Frame(0.02f);
        // Seven cars race, so the place is shown out of 7.
        Assert.Equal("1 / 7", scene.positionText.text);
        scene.aiCars[2].GetComponent<RCCAICarController>().totalWaypointPassed = 3;
        // AI3 passing 3 waypoints to the player's 0 drops the player to second.
        Engine.Frame(0.02f);
        Assert.Equal("2 / 7", scene.positionText.text);
        player.totalWaypointPassed = 3;
        Engine.Frame(0.02f);
        // A tie at 3 keeps the rival ahead. The player needs 4 to regain first place.
        Assert.Equal("2 / 7", scene.positionText.text);
        player.totalWaypointPassed = 4;
        Engine.Frame(0.02f);
        Assert.Equal("1 / 7", scene.positionText.text);
    }

    [Theory]
    [InlineData(1, 1, "LevelOneFinishPoint", 2, "LevelTwo")]
    [InlineData(2, 2, "LevelOneFinishPoint", 3, "LevelThree")]
    [InlineData(3, 2, "LevelOneFinishPoint", 4, "LevelFour SilverCarUnlock")]
    [InlineData(4, 4, "LevelOneFinishPoint", 5, "LevelFive")]
    [InlineData(5, 4, "LevelFiveFinishPoint", 6, "LevelSix")]
    [InlineData(6, 4, "LevelFiveFinishPoint", 7, "LevelSeven MustangCarUnlock")]
    [InlineData(7, 4, "LevelSevenFinishPoint", 8, "LevelEight")]
    [InlineData(8, 6, "LevelSevenFinishPoint", 9, "LevelNine")]
    [InlineData(9, 6, "LevelNineFinishPoint", 10, "LevelTen WhiteCarUnlock")]
    [InlineData(10, 6, "LevelNineFinishPoint", 10, "")]
    public void WinningTheLastLapUnlocksTheNextLevelOnceWithOneAd(int level, int laps, string finish, int next, string unlocked)
    {
        // The levels share lap counts and finish prefabs. For example, levels 5 and 6 both run 4
        // laps with LevelFiveFinishPoint.
        var scene = new RaceScene(level, 1);
        int ads = Advertisement.shownCount;
        Engine.Frame(0.02f);
        // For a one-lap level this drives no waypoints and the lap text reads "0 / 1".
        DriveLaps(scene, laps - 1);
        Assert.Equal($"{laps - 1} / {laps}", scene.lapText.text);
        Assert.NotNull(GameObject.Find(finish + "(Clone)"));
        Assert.Equal(1f, Time.timeScale);
        DriveLaps(scene, 1);
        // Finishing the last lap stops time. It is set back to 1 before the next frame, and then
        // the saved level and unlock keys are checked.
        Assert.Equal(0f, Time.timeScale);
        Time.timeScale = 1;
        Engine.Frame(0.02f);
        Assert.Equal(next, PlayerPrefs.GetInt("Level"));
        // Unlocks are stored as the string "T". Level 10 stays at 10 and unlocks nothing.
        Assert.All(unlocked.Split(' ', StringSplitOptions.RemoveEmptyEntries), key => Assert.Equal("T", PlayerPrefs.GetString(key)));
        Assert.Equal(ads + 1, Advertisement.shownCount);
    }

    [Theory]
    [InlineData(0, "GoldMedalText", true, 1, 0)]
    [InlineData(1, "SilverMedalText", false, 1, 0)]
    [InlineData(2, "BronzeMedalText", false, 1, 0)]
    [InlineData(3, "LevelFail", true, 0, 1)]
    public void RaceEndShowsThePanelOfThePlaceAndStopsTime(int ahead, string panel, bool nextLevel, int unityAds, int heyzapAds)
    {
        var scene = new RaceScene(1, 1);
        (int unity, int heyzap) = (Advertisement.shownCount, HZInterstitialAd.shownCount);
        // Rivals with 100 waypoints passed finish ahead of the player.
        foreach (GameObject rival in scene.aiCars.Take(ahead)) rival.GetComponent<RCCAICarController>().totalWaypointPassed = 100;
        DriveLaps(scene, 1);
        Assert.NotNull(GameObject.Find(panel));
        Assert.Equal(nextLevel, scene.player.GetComponent<PlayerPosition>().NextLevelButton.interactable);
        // The rank text is filled only from fourth place onward. For example, 3 rivals ahead gives
        // "4".
        Assert.Equal(ahead > 2 ? (ahead + 1).ToString() : null, scene.rankText.text);
        Assert.Equal((unity + unityAds, heyzap + heyzapAds), (Advertisement.shownCount, HZInterstitialAd.shownCount));
        // Only first place saves level 2 and keeps Next Level usable. Silver and bronze end the
        // race without advancing.
        Assert.Equal(ahead == 0 ? 2 : 1, PlayerPrefs.GetInt("Level"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void RaceManagerOrdersTheCarsByWaypointsPassedKeepingTiesInOrder()
    {
        var scene = new RaceScene(1, 1);
        scene.player.GetComponent<PlayerPosition>().totalWaypointPassed = 2;
        scene.aiCars[2].GetComponent<RCCAICarController>().totalWaypointPassed = 5;
        scene.aiCars[4].GetComponent<RCCAICarController>().totalWaypointPassed = 5;
        Engine.Run(0.6f);
        // AI3 and AI5 tie on 5 and keep their relative order. Car1 with 2 comes next, then the
        // cars on 0 in their own order.
        Assert.Equal(new[] { "AI3", "AI5", "Car1", "AI1", "AI2", "AI4", "AI6" }, scene.raceManager.carOrder.Select(car => car.gameObject.name));
    }

    [Fact]
    public void RotateSpinsThirtyDegreesASecondAboutTheVertical()
    {
        var prop = new GameObject("Prop");
        prop.AddComponent<Rotate>();
        Engine.Run(1);
        // One second turns forward (0, 0, 1) to (-sin 30°, 0, cos 30°), a 30° turn about y.
        Near(new Vector3(-0.5f, 0, MathF.Sqrt(3) / 2), prop.transform.rotation * new Vector3(0, 0, 1));
    }

    [Fact]
    public void BackButtonShowsTheLoadedAdFirstAndQuitsNext()
    {
        new GameObject("BackButton").AddComponent<StartAppBackPlugin>();
        int shown = StartAppWrapper.shownCount;
        // The first frame passes with no key pressed, so the plugin runs once before any Escape.
        Engine.Frame(0.02f);
        Engine.ReleaseKey(KeyCode.Escape);
        Engine.Frame(0.02f);
        // The first Escape release shows a StartApp ad and does not quit.
        Assert.Equal(shown + 1, StartAppWrapper.shownCount);
        Assert.False(Application.quitCalled);
        Engine.ReleaseKey(KeyCode.Escape);
        Engine.Frame(0.02f);
        Assert.True(Application.quitCalled);
    }

    [Theory]
    [InlineData(1, 3, "Track1", "CameraLevel1")]
    [InlineData(5, 2, "Track2", "CameraLevel1")]
    [InlineData(7, 4, "Track2", "CameraLevel7")]
    [InlineData(9, 1, "Track3", "CameraLevel7")]
    [InlineData(0, 0, null, null)]
    public void RaceSetupRunsTimeAndPicksTheCarMusicAndCamera(int level, int car, string music, string camera)
    {
        // Time is stopped beforehand to show that setting up a race restarts it.
        Time.timeScale = 0;
        var scene = new RaceScene(level, car);
        Assert.Equal(1f, Time.timeScale);
        // Only the chosen car is active. Car 0 activates none.
        Assert.Equal(car == 0 ? new string[0] : new[] { "Car" + car }, scene.cars.Where(c => c.activeSelf).Select(c => c.name));
        AudioSource audio = scene.game.GetComponent<AudioSource>();
        Assert.Equal((music, music != null), (audio.clip?.name, audio.isPlaying));
        // For example, level 5 plays Track2 with CameraLevel1, and level 7 plays Track2 with
        // CameraLevel7. Level 0 has neither music nor camera.
        Assert.Equal(camera, new[] { "CameraLevel1", "CameraLevel7" }.SingleOrDefault(name => GameObject.Find(name) != null));
    }

    [Fact]
    public void Level11IsAFreeDriveInCar1()
    {
        // Car 3 is requested, but car 1 is the one driven.
        var scene = new RaceScene(11, 3);
        Engine.Frame(0.02f);
        // The tag is written "Vehicl" as the game uses it. No such objects exist in free drive.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Vehicl"));
        Assert.NotNull(GameObject.Find("Terrain(Clone)"));
        Assert.All(new Component[] { scene.checkpointText, scene.positionText, scene.rankText, scene.lapText }, text => Assert.False(text.gameObject.activeSelf));
        Assert.False(scene.startPanel.activeSelf);
        Assert.True(scene.cars[0].activeSelf);
        Assert.False(scene.cars[0].GetComponent<GamePlay>().enabled);
        Assert.False(scene.cars[0].GetComponent<PlayerPosition>().enabled);
    }

    [Fact]
    public void PauseShowsAnAdAndStopsTimeUntilResumeAndMainMenuLoadsLoading()
    {
        var scene = new RaceScene(1, 1);
        int ads = Advertisement.shownCount;
        scene.game.onPauseClick();
        // Pausing shows one Unity ad, opens the panel and stops time.
        Assert.Equal((ads + 1, true, 0f), (Advertisement.shownCount, scene.pausePanel.activeSelf, Time.timeScale));
        scene.game.onResumeClick();
        Assert.Equal((false, 1f), (scene.pausePanel.activeSelf, Time.timeScale));
        scene.game.onMainMenuClick();
        Assert.Equal("Loading", Application.loadedLevelName);
    }

    [Fact]
    public void NextLevelGoesToTheMainMenuAndGameOverReplayReloadsTheRace()
    {
        var scene = new RaceScene(4, 1);
        // Next Level goes to the main menu, not straight to the next race, and sets the AdsManager
        // flag first.
        scene.game.OnNextLevelBtnClick();
        Assert.True(AdsManager.IsNextLevelBtnClick);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Time.timeScale = 0;
        scene.game.OnGameOverReplay();
        // Replay after game over reloads GamePlay with time running and the saved level unchanged.
        Assert.Equal(("GamePlay", 1f, 4), (Application.loadedLevelName, Time.timeScale, PlayerPrefs.GetInt("Level")));
    }

    [Theory]
    [InlineData(1, 1)]
    [InlineData(2, 1)]
    [InlineData(3, 2)]
    [InlineData(4, 3)]
    [InlineData(7, 6)]
    [InlineData(10, 9)]
    [InlineData(11, 11)]
    public void ReplayStepsTheLevelBackByOne(int level, int replayed)
    {
        var scene = new RaceScene(level, 1);
        Time.timeScale = 0;
        scene.game.onReplayClick();
        // Levels 2 to 10 step back one, for example 4 to 3. Level 1 stays 1, and level 11 stays
        // 11.
        Assert.Equal((replayed, 1f, "GamePlay"), (PlayerPrefs.GetInt("Level"), Time.timeScale, Application.loadedLevelName));
    }

    [Fact]
    public void CameraButtonShowsTheCockpitInTheThirdOfThreeViews()
    {
        var scene = new RaceScene(1, 1);
        // The race starts in the first view. The second press reaches the third view with the
        // cockpit, and the third press wraps around to hide it.
        foreach (bool cockpit in new[] { false, true, false })
        {
            scene.game.OnChangeCamClick();
            Assert.Equal((cockpit, cockpit), (scene.game.CockPitImage.activeSelf, scene.game.SteerImage.activeSelf));
        }
    }

    [Fact]
    public void SteeringWheelTurnsOneWayAtATime()
    {
        var scene = new RaceScene(1, 1);
        Animator steer = scene.game.SteerImage.GetComponent<Animator>();
        scene.game.OnLeftClick();
        scene.game.OnRightClick();
        // Pressing right while left is held clears left. Pressing left again swaps them back.
        Assert.Equal((false, true), (steer.GetBool("SteerLeft"), steer.GetBool("SteerRight")));
        scene.game.OnLeftClick();
        Assert.Equal((true, false), (steer.GetBool("SteerLeft"), steer.GetBool("SteerRight")));
        scene.game.OnLeftDeClick();
        scene.game.OnRightClick();
        scene.game.OnRightDeClick();
        // Releasing each side clears it, so both flags end false.
        Assert.Equal((false, false), (steer.GetBool("SteerLeft"), steer.GetBool("SteerRight")));
    }

    [Fact]
    public void TiltButtonTogglesBetweenTheTouchAndTiltSprites()
    {
        var scene = new RaceScene(1, 1);
        scene.game.OnTiltTouchClick();
        // The first press shows "Touch" and the second restores "Tilt".
        Assert.Equal("Touch", scene.game.tiltbtn.image.sprite.name);
        scene.game.OnTiltTouchClick();
        Assert.Equal("Tilt", scene.game.tiltbtn.image.sprite.name);
    }
}
