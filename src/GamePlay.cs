/*
 * Builds the race scene once in Awake for the level saved in PlayerPrefs under "Level". Every
 * level spawns Buildings and TunnelStartLights, then levels pair into setups: 1 to 4 use the base
 * terrain with 3 and 4 at night, 5 and 6 desert, 7 and 8 snow, 9 and 10 green with rain. The
 * desert, snow and green setups also move this object and six AI cars onto marker objects and
 * reskin walls and shared materials. Any other value, including the 0 GetInt returns for a missing
 * key, gets only the first two prefabs.
 */
using UnityEngine;


public class GamePlay : MonoBehaviour
{
    public Transform Player;
    /// <summary>
    /// Needs at least six entries, since the desert, snow and green setups index 0 to 5.
    /// </summary>
    public Transform[] AICars;
    public GameObject wayPointL1, wayPointL2, wayPointL3, wayPointL4;
    /// <summary>
    /// Needs at least seven markers: the snow setup uses index 6 for this object and 0 to 5 for
    /// AICars, whereas LevelFivePosition and LevelNinePosition use 0 for this object and 6 for the
    /// first AI car.
    /// </summary>
    public GameObject[] LevelThreePosition;
    public GameObject[] LevelFivePosition;
    public GameObject[] LevelNinePosition;
    public Material snow, desert, green;
    public GameObject wallCruve;
    public GameObject wallTunnel, wallTunnel2;
    /// <summary>
    /// A material asset, so SetTexture below changes it for every renderer sharing it; levels 1 to
    /// 4 leave its current texture untouched.
    /// </summary>
    public Material roadPath;
    public Texture snowTex, desertTex, greenTex;
    public Material NightSky;
    public Material rainSky;
    public Material snowSky;
    public Light dirLight;
    public GameObject wall;

    /// <summary>
    /// Runs before any Start, so terrain and car placement are settled before other scripts begin.
    /// </summary>
    void Awake()
    {
        // Resources.Load needs these prefabs under a Resources folder; a missing one hands null to
        // Instantiate, which throws.
        Instantiate(Resources.Load("Buildings"));
        Instantiate(Resources.Load("TunnelStartLights"));

        // Each odd level and the next even one run identical branches.
        if (PlayerPrefs.GetInt("Level") == 1)
        {
            LevelOneResources();
        }
        else if (PlayerPrefs.GetInt("Level") == 2)
        {
            LevelOneResources();
        }
        else if (PlayerPrefs.GetInt("Level") == 3)
        {
            // Night variant: swaps the sky, dims the directional light, removes ambient light and
            // adds tunnel lights, then loads the base terrain.
            RenderSettings.skybox = NightSky;
            dirLight.intensity = 0.4f;
            RenderSettings.ambientIntensity = 0;
            Instantiate(Resources.Load("TunnelLights"));
            // Needs a direct child named HeadLight; otherwise FindChild returns null and this line
            // throws.
            transform.FindChild("HeadLight").gameObject.SetActive(true);
            LevelOneResources();
        }
        else if (PlayerPrefs.GetInt("Level") == 4)
        {
            RenderSettings.skybox = NightSky;
            dirLight.intensity = 0.4f;
            RenderSettings.ambientIntensity = 0;
            Instantiate(Resources.Load("TunnelLights"));
            transform.FindChild("HeadLight").gameObject.SetActive(true);
            LevelOneResources();
        }
        else if (PlayerPrefs.GetInt("Level") == 5)
        {
            LevelFiveResources();
        }
        else if (PlayerPrefs.GetInt("Level") == 6)
        {
            LevelFiveResources();
        }
        else if (PlayerPrefs.GetInt("Level") == 7)
        {
            LevelSevenResources();
        }
        else if (PlayerPrefs.GetInt("Level") == 8)
        {
            LevelSevenResources();
        }
        else if (PlayerPrefs.GetInt("Level") == 9)
        {
            LevelNineResources();
        }
        else if (PlayerPrefs.GetInt("Level") == 10)
        {
            LevelNineResources();
        }
    }

    /// <summary>
    /// Shared base for levels 1 to 4; it enables wayPointL1 and moves no car, so the scene's start
    /// positions stay.
    /// </summary>
    void LevelOneResources()
    {
        Instantiate(Resources.Load("Terrain"));
        Instantiate(Resources.Load("TurnSigns"));
        wayPointL1.SetActive(true);
    }

    /// <summary>
    /// Snow setup for levels 7 and 8, placed from LevelThreePosition and using wayPointL2.
    /// </summary>
    void LevelSevenResources()
    {
        Instantiate(Resources.Load("SnowTerrain"));
        Instantiate(Resources.Load("TurnSigns"));

        // Copies the marker's world position into localPosition, which lines up only while this
        // object has no parent; the same holds for each AI car below.
        transform.localPosition = LevelThreePosition[6].transform.position;
        transform.localRotation = LevelThreePosition[6].transform.rotation;

        AICars[0].localPosition = LevelThreePosition[0].transform.position;
        AICars[0].localRotation = LevelThreePosition[0].transform.rotation;

        AICars[1].localPosition = LevelThreePosition[1].transform.position;
        AICars[1].localRotation = LevelThreePosition[1].transform.rotation;

        AICars[2].localPosition = LevelThreePosition[2].transform.position;
        AICars[2].localRotation = LevelThreePosition[2].transform.rotation;

        AICars[3].localPosition = LevelThreePosition[3].transform.position;
        AICars[3].localRotation = LevelThreePosition[3].transform.rotation;

        AICars[4].localPosition = LevelThreePosition[4].transform.position;
        AICars[4].localRotation = LevelThreePosition[4].transform.rotation;

        AICars[5].localPosition = LevelThreePosition[5].transform.position;
        AICars[5].localRotation = LevelThreePosition[5].transform.rotation;

        wayPointL2.SetActive(true);

        wallTunnel.GetComponent<MeshRenderer>().material = snow;
        wallTunnel2.GetComponent<MeshRenderer>().material = snow;

        // Hidden by the snow and desert setups but left as is by the green one.
        wall.SetActive(false);
        RenderSettings.skybox = snowSky;
        roadPath.SetTexture("_MainTex", snowTex);
        // Enables a direct child named Snow, which must exist or the lookup yields null.
        transform.FindChild("Snow").gameObject.SetActive(true);

    }

    /// <summary>
    /// Desert setup for levels 5 and 6; unlike snow, marker 0 places this object and marker 6 the
    /// first AI car.
    /// </summary>
    void LevelFiveResources()
    {
        Instantiate(Resources.Load("DesertTerrain"));
        Instantiate(Resources.Load("TurnSigns2"));

        transform.localPosition = LevelFivePosition[0].transform.position;
        transform.localRotation = LevelFivePosition[0].transform.rotation;

        AICars[0].localPosition = LevelFivePosition[6].transform.position;
        AICars[0].localRotation = LevelFivePosition[6].transform.rotation;

        AICars[1].localPosition = LevelFivePosition[1].transform.position;
        AICars[1].localRotation = LevelFivePosition[1].transform.rotation;

        AICars[2].localPosition = LevelFivePosition[2].transform.position;
        AICars[2].localRotation = LevelFivePosition[2].transform.rotation;

        AICars[3].localPosition = LevelFivePosition[3].transform.position;
        AICars[3].localRotation = LevelFivePosition[3].transform.rotation;

        AICars[4].localPosition = LevelFivePosition[4].transform.position;
        AICars[4].localRotation = LevelFivePosition[4].transform.rotation;

        AICars[5].localPosition = LevelFivePosition[5].transform.position;
        AICars[5].localRotation = LevelFivePosition[5].transform.rotation;

        // The green setup enables this same waypoint object.
        wayPointL3.SetActive(true);

        wallTunnel.GetComponent<MeshRenderer>().material = desert;
        wallTunnel2.GetComponent<MeshRenderer>().material = desert;

        wall.SetActive(false);
        roadPath.SetTexture("_MainTex", desertTex);


    }

    /// <summary>
    /// Green setup for levels 9 and 10, the only one that reskins wallCruve, sets the rain sky and
    /// restores the directional light to intensity 1.
    /// </summary>
    void LevelNineResources()
    {
        Instantiate(Resources.Load("GreenTerrain"));
        Instantiate(Resources.Load("TurnSigns2"));

        transform.localPosition = LevelNinePosition[0].transform.position;
        transform.localRotation = LevelNinePosition[0].transform.rotation;

        AICars[0].localPosition = LevelNinePosition[6].transform.position;
        AICars[0].localRotation = LevelNinePosition[6].transform.rotation;

        AICars[1].localPosition = LevelNinePosition[1].transform.position;
        AICars[1].localRotation = LevelNinePosition[1].transform.rotation;

        AICars[2].localPosition = LevelNinePosition[2].transform.position;
        AICars[2].localRotation = LevelNinePosition[2].transform.rotation;

        AICars[3].localPosition = LevelNinePosition[3].transform.position;
        AICars[3].localRotation = LevelNinePosition[3].transform.rotation;

        AICars[4].localPosition = LevelNinePosition[4].transform.position;
        AICars[4].localRotation = LevelNinePosition[4].transform.rotation;

        AICars[5].localPosition = LevelNinePosition[5].transform.position;
        AICars[5].localRotation = LevelNinePosition[5].transform.rotation;

        wayPointL3.SetActive(true);

        wallCruve.GetComponent<MeshRenderer>().material = green;
        wallTunnel.GetComponent<MeshRenderer>().material = green;
        wallTunnel2.GetComponent<MeshRenderer>().material = green;

        RenderSettings.skybox = rainSky;
        dirLight.intensity = 1f;
        roadPath.SetTexture("_MainTex", greenTex);
        // Needs a direct child named Rain; without one the lookup yields null and this throws.
        transform.FindChild("Rain").gameObject.SetActive(true);

    }


}
