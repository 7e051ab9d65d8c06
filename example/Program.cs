/*
 * Builds the race from the three arguments and drives the player car with the opponents' AI
 * controller. It steps 0.02-second frames and prints each change of four on-screen values with the
 * game time. Afterwards it reports the free-drive state for level 11, or else the result panel and
 * race order, then the ad counts and the unlocked PlayerPrefs keys.
 */
using System;
using System.Globalization;
using System.Linq;
using Heyzap;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

// The host's part, in place of Unity: loads the race scene for the level and car given, plays it
// with the chosen car driven along the route at the given speed after the countdown, and prints
// what the screen shows as it changes.
if (args.Length != 3)
{
    // Exit code 2 marks a wrong argument count; the values themselves are not range-checked here.
    Console.Error.WriteLine("usage: dotnet run --project example -- LEVEL(1-11) CAR(1-4) SPEED");
    return 2;
}
int level = int.Parse(args[0]);
// Invariant culture, so "12.5" parses the same in every locale.
float speed = float.Parse(args[2], CultureInfo.InvariantCulture);
RaceScene race = new RaceScene(level, int.Parse(args[1]));
RCCAICarController driver = race.player.AddComponent<RCCAICarController>();
driver.speed = speed;
Image countdown = race.countdown.GetComponent<Image>();
(string label, Func<string> value)[] shown =
{
    ("countdown", () => race.countdown.activeInHierarchy ? countdown.sprite?.name ?? "shown" : null),
    ("checkpoint position", () => race.checkpointText.text),
    ("lap", () => race.lapText.text),
    ("position", () => race.positionText.text),
};
string[] last = new string[shown.Length];
// Stops once timeScale reaches 0, or once game time passes 30 s in free drive or 600 s in a race.
while (Time.timeScale > 0 && Time.time < (level == 11 ? 30 : 600))
{
    Engine.Frame(0.02f);
    // The driver is held while the start panel, which holds the countdown, is still active.
    driver.enabled = !race.startPanel.activeSelf;
    for (int k = 0; k < shown.Length; k++)
    {
        string value = shown[k].value();
        // A null (hidden countdown) is not printed but is still stored, so the same sprite showing
        // again later is printed anew.
        if (value != null && value != last[k]) Console.WriteLine($"[{Time.time,6:F2}s] {shown[k].label}: {value}");
        last[k] = value;
    }
}

if (level == 11)
{
    Console.WriteLine($"free drive: {GameObject.FindGameObjectsWithTag("Vehicl").Length} AI cars; race texts shown: "
        + new[] { race.checkpointText, race.positionText, race.rankText, race.lapText }.Count(t => t.gameObject.activeSelf)
        + $"; Car1 active: {race.cars[0].activeSelf}, GamePlay enabled: {race.cars[0].GetComponent<GamePlay>().enabled}"
        + $", PlayerPosition enabled: {race.cars[0].GetComponent<PlayerPosition>().enabled}");
}
else
{
    // GameObject.Find searches only active objects, so this picks the medal text that the complete
    // panel has switched on.
    string medal = new[] { "Gold", "Silver", "Bronze" }.FirstOrDefault(m => GameObject.Find(m + "MedalText") != null);
    Console.WriteLine("panel: " + (medal != null ? medal + " medal" : race.levelFail.activeSelf ? "fail, rank " + race.rankText.text : "none"));
    Console.WriteLine("race order: " + string.Join(", ", race.raceManager.carOrder.Select(c => c?.gameObject.name)));
}
Console.WriteLine($"ads shown: Unity Ads {Advertisement.shownCount}, Heyzap {HZInterstitialAd.shownCount}");
string[] unlocks = { "LevelTwo", "LevelThree", "LevelFour", "LevelFive", "LevelSix", "LevelSeven", "LevelEight",
    "LevelNine", "LevelTen", "SilverCarUnlock", "MustangCarUnlock", "WhiteCarUnlock" };
Console.WriteLine($"PlayerPrefs Level: {PlayerPrefs.GetInt("Level")}; unlocked: "
    + string.Join(", ", unlocks.Where(key => PlayerPrefs.GetString(key) == "T")));
return 0;
