/*
 * Loads puzzle levels into the running scene from text files and steps through them by theme. It
 * keeps one live instance, and Awake registers the theme lists. Start calls Startup, which either
 * advances to the next level or returns to the menu after a theme's last level. NextLevel and
 * Reset wait for MenuTransition to close, then ClearAndLoad destroys most root objects and reruns
 * Startup. Load builds each level piece from a line of the level file, and DoneLoading opens the
 * transition and raises loadFinished.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class LevelLoader : MonoBehaviour
{
	public GameObject menuButton;
	public GameObject resetButton;
    private GameObject tapToStart;
	/// <summary>
	/// Raised from DoneLoading after each level finishes building; null means no listeners.
	/// </summary>
	public static LoadFinishedEvent loadFinished;
	
	public delegate void LoadFinishedEvent();

	static LevelLoader instance = null;
	
	LoadSkyMaterial bgSky;
    private GameObject musicInstance;
    public bool doneLoading = false;
    
    /// <summary>
    /// Creates a bare LevelLoader object when none is registered, so callers always get a component
    /// back.
    /// </summary>
    public static LevelLoader Instance
    {
    	get
    	{
    		if(instance == null)
				instance = new GameObject("LevelLoader", typeof(LevelLoader)).GetComponent<LevelLoader>();
    		return instance;
    	}
    }

	void Awake ()
	{
	    if(musicInstance == null)
		{
			// Music plays unless the "Music" preference exists and is 0.
			if(!PlayerPrefs.HasKey("Music") || PlayerPrefs.GetInt("Music") != 0)
	        {
	            musicInstance = Instantiate(Resources.Load("Prefabs/GameMusic")) as GameObject;
	            musicInstance.name = "Music";
	        }
		}

        // In the "empty" scene the loader only marks itself done: it registers no levels and does
        // not become the instance.
        if(Application.loadedLevelName == "empty")
        {
            doneLoading = true;
            return;
        }

        // levels is indexed by currentTheme, so the order here fixes the mapping: TERRARIUM is
        // theme 0 and MYSTIC is theme 1.
        levels.Add(TERRARIUM);
        levels.Add(MYSTIC);
        
        instance = this;
    }
    
    void OnDestroy()
    {
        musicInstance = null;
    }

    /// <summary>
    /// The tap-to-start object is looked up by name in Start; if it is absent, these two calls do
    /// nothing.
    /// </summary>
    public void HideTapToStart()
    {
        if(tapToStart)
            tapToStart.SetActiveRecursively(false);
    }

    public void ShowTapToStart()
    {
        if(tapToStart)
            tapToStart.SetActiveRecursively(true);
    }

	void Start ()
	{
	   	bgSky = FindObjectOfType(typeof(LoadSkyMaterial)) as LoadSkyMaterial;
       	tapToStart = GameObject.Find("TapToStart");
       	HideTapToStart();

        if(Application.loadedLevelName == "empty")
        {
            return;
        }

        // Startup runs here for the first level and again, delayed, from Continue after each
        // ClearAndLoad.
        Startup();
	}

    /// <summary>
    /// next is set only by NextLevel. Reset leaves it false, so the same level reloads.
    /// </summary>
    private void Startup()
    {
        //Level transition
        if(next)
        {
            currentLevel++;
            // Past the last entry the theme ends. With 21 levels, moving on from index 20 gives 21
            // and returns to the level menu.
            if(currentLevel >= levels[currentTheme].Length)
            {
                currentLevel = 0;
                currentTheme = 4;
                // The menu is scrolled to page 4, 1200 units per page, so the offset is -4800.
                LevelMenu.startingOffset = -1200*currentTheme;
				Menu.pageOffset = currentTheme;

				if(GameObject.Find("Music"))
					Destroy(GameObject.Find("Music"));

				HudManager.firstMenu = typeof(LevelMenu);
                Application.LoadLevel("mainmenu");
				// next must be cleared here because the method returns before the shared reset
				// below.
				next = false;
                return;
            }
        }
        next = false;

		LoadNextLevel();
		
		// Layer 14 is applied to the new in-game options menu object.
		new GameObject("OptionsMenu", typeof(OptionsMenuInGame)).layer = 14;
		
		GameObject scoreScreen = Instantiate(Resources.Load("prefabs/HUD/ScoreScreen")) as GameObject;
		// The score screen's text sprites are initialised right after spawning so their text is
		// built.
		foreach(TextSprite txtS in scoreScreen.GetComponentsInChildren<TextSprite>())
		{
			txtS.Init();
		}
		scoreScreen = null;
	}

	/// <summary>
	/// Sets the theme and level index that the next Startup loads; both are static and shared by
	/// every caller.
	/// </summary>
	public void SetLevels(int themeID, int startingAt)
	{
		currentTheme = themeID;
		currentLevel = startingAt;
	}
	
	/// <summary>
	/// These are zero-based; DoneLoading shows them one-based.
	/// </summary>
	internal static int currentLevel = 0;
	internal static int currentTheme = 0;
	internal static float startTime = 0;

	static List<string[]> levels = new List<string[]>();
	public static string[] TERRARIUM =
	{
		"terrarium_level_1",
		"terrarium_level_2",
		"terrarium_level_3",
		"terrarium_level_4",
		"terrarium_level_5",
		"terrarium_level_6",
		"terrarium_level_7",
		"terrarium_level_8",
		"terrarium_level_9",
		"terrarium_level_10",
		"terrarium_level_11",
		"terrarium_level_12",
		"terrarium_level_13",
		"terrarium_level_14",
		"terrarium_level_15",
		"terrarium_level_16",
		"terrarium_level_17",
		"terrarium_level_18",
		"terrarium_level_19",
		"terrarium_level_20",
		"terrarium_level_21"
	};
	
	public static string[] MYSTIC =
	{
		"mystic_level_1",
		"mystic_level_2",
		"mystic_level_3",
		"mystic_level_4",
		"mystic_level_5",
		"mystic_level_6",
		"mystic_level_7",
		"mystic_level_8",
		"mystic_level_9",
		"mystic_level_10",
		"mystic_level_11",
		"mystic_level_12",
		"mystic_level_13",
		"mystic_level_14",
		"mystic_level_15",
		"mystic_level_16",
		"mystic_level_17",
		"mystic_level_18",
		"mystic_level_19",
		"mystic_level_20",
		"mystic_level_21"
	};

	/// <summary>
	/// next means advance before loading; alreadyLoading blocks repeat NextLevel calls from
	/// ClearAndLoad until DoneLoading.
	/// </summary>
	static bool next = false;
	private static bool alreadyLoading = false;

	private void LoadNextLevel()
	{		
		LoadLevel(currentLevel);
	}

    public static void NextLevel()
    {
		if(alreadyLoading)
			return;

        next = true;
        
        // The load waits until MenuTransition has closed and fires ClearAndLoad.
        MenuTransition.Instance.transition += new MenuTransition.Transition(ClearAndLoad);
        MenuTransition.Instance.Close(MenuTransition.TransitionStyle.VERTICAL);
    }

    private static void ClearAndLoad()
    {
        alreadyLoading = true;
        // Unsubscribing first keeps later transition closes from reloading the level again.
        MenuTransition.Instance.transition -= new MenuTransition.Transition(ClearAndLoad);
        // Clear destroys the old level right away, then Continue rebuilds it after 0.25 s through
        // Invoke.
        Instance.Clear();
        Instance.Continue();
    }

    private void Continue()
    {
		Invoke("Startup", .25f);
    }

    /// <summary>
    /// Reset ignores alreadyLoading and does not set next, so it reloads the current level.
    /// </summary>
    public static void Reset()
    {
        MenuTransition.Instance.transition += new MenuTransition.Transition(ClearAndLoad);
        MenuTransition.Instance.Close(MenuTransition.TransitionStyle.VERTICAL);
    }
	
	private void LoadLevel(int index)
	{
		Load(levels[currentTheme][index]);
	}
	
	/// <summary>
	/// Only root objects are checked, and children are destroyed with their parent. Objects named
	/// below persist across levels.
	/// </summary>
	private void Clear()
	{
	    foreach(GameObject obj in GameObject.FindObjectsOfType(typeof(GameObject)))
	    {
	        if(obj && obj.transform.parent == null)
	        {
	            switch(obj.name)
	            {
	                case "MenuTransition":
                    case "LevelName":
                    case "SpriteAnimationPump":
                    case "Music":
                    case "MenuButton":
	                case "AudioManager":
                    case "HudManager":
                    case "Load":
                    case "ResetButton":
                    case "PauseManager":
					case "iCloudManager":
					case "GameCenterManager":
					case "UICamera":
					case "BGCamera":
					case "RateOurGame":
					case "EtceteraManager":
					case "Performance":
	                    continue;
	            }
	            // DestroyImmediate ensures the old pieces are gone before Startup rebuilds the
	            // level.
	            DestroyImmediate(obj);
	        }
	    }
	    
	    // The flower, star and paint counters restart at zero, and Load resets them again.
	    AnchorPoint.numFlowers = 0;
	    Star.numStars = 0;
	    Paint.numPaint = 0;
		
		System.GC.Collect();
	}
	
	/// <summary>
	/// Each line of Resources/Levels/&lt;levelName&gt; is semicolon-separated: a prefab name under
	/// LevelPieces, then position xyz, Euler rotation xyz, and scale xyz. For example,
	/// "Star;1;2;0;0;0;0;1;1;1" places a unit-scaled Star at (1,2,0). Component-specific fields
	/// follow in the fixed order of the checks below. All floats use the invariant culture.
	/// </summary>
	private void Load(string levelName)
	{
        AnchorPoint.numFlowers = 0;
        Star.numStars = 0;
        Paint.numPaint = 0;	    
	    
		Object levelFile = Resources.Load("Levels/"+levelName);
	    string[] lines = (levelFile as TextAsset).text.Split('\n');
	    foreach(string line in lines)
	    {
	        string[] commands = line.Split(';');
	        // An empty first field ends the whole file, not just this line, which also covers the
	        // empty entry after a trailing newline.
	        if(commands[0] == string.Empty)
	            break;
	            
	        int counter = 0;
	        
	        // These two entries are skipped, so they are never instantiated.
	        if(commands[0] == "PauseManager" || commands[0] == "SpriteMeshListener")
	            continue;
	        
	        GameObject loaded = (GameObject)Instantiate(Resources.Load("LevelPieces/"+commands[counter++]), 
	            new Vector3(float.Parse(commands[counter++], CultureInfo.InvariantCulture), 
	                float.Parse(commands[counter++], CultureInfo.InvariantCulture), 
	                float.Parse(commands[counter++], CultureInfo.InvariantCulture)),
	            Quaternion.Euler(float.Parse(commands[counter++], CultureInfo.InvariantCulture), 
	                float.Parse(commands[counter++], CultureInfo.InvariantCulture), 
	                float.Parse(commands[counter++], CultureInfo.InvariantCulture)));
	                
	        loaded.transform.localScale = new Vector3(float.Parse(commands[counter++], CultureInfo.InvariantCulture), 
	            float.Parse(commands[counter++], CultureInfo.InvariantCulture), 
	            float.Parse(commands[counter++], CultureInfo.InvariantCulture));
	            
	        // Camera lines add eight floats (world bounds, then view bounds) and an optional theme
	        // integer.
	        if(commands[0] == "Camera")
	        {
	            CameraFollow cf = loaded.GetComponent<CameraFollow>();
	            cf.XMIN = float.Parse(commands[counter++], CultureInfo.InvariantCulture);
	            cf.XMAX = float.Parse(commands[counter++], CultureInfo.InvariantCulture);
	            cf.YMIN = float.Parse(commands[counter++], CultureInfo.InvariantCulture);
	            cf.YMAX = float.Parse(commands[counter++], CultureInfo.InvariantCulture);
	            cf.xViewMin = float.Parse(commands[counter++], CultureInfo.InvariantCulture);
	            cf.xViewMax = float.Parse(commands[counter++], CultureInfo.InvariantCulture);
	            cf.yViewMin = float.Parse(commands[counter++], CultureInfo.InvariantCulture);
	            cf.yViewMax = float.Parse(commands[counter++], CultureInfo.InvariantCulture);
	            
	            if(counter < commands.Length)
	                cf.theme = (CameraFollow.Theme) (int.Parse(commands[counter++]));
	        }

	        // Optional extras are read only while fields remain, so shorter lines keep the
	        // prefab's defaults.
	        if(loaded.GetComponent<Parralax>() != null && counter < commands.Length)
	        {
	            loaded.GetComponent<Parralax>().parralaxModifier = float.Parse(commands[counter++], CultureInfo.InvariantCulture);
	        } 
	        
	        if(loaded.GetComponent<SwingBall>() != null && counter < commands.Length)
	        {
	            loaded.GetComponent<SwingBall>().anchorOffset = new Vector3(float.Parse(commands[counter++], CultureInfo.InvariantCulture),
	                float.Parse(commands[counter++], CultureInfo.InvariantCulture), float.Parse(commands[counter++], CultureInfo.InvariantCulture));
	        }
	        
	        // Text pieces need font type, text and a centre flag (nonzero means true); scale is
	        // optional.
	        if(loaded.GetComponent<TextSprite>() != null)
	        {
	            loaded.GetComponent<TextSprite>().fontType = (TextSprite.FontType) (int.Parse(commands[counter++]));
	            loaded.GetComponent<TextSprite>().Text = commands[counter++];
	            loaded.GetComponent<TextSprite>().Center = !(int.Parse(commands[counter++]) == 0);
	            
	            if(counter < commands.Length)
	                loaded.GetComponent<TextSprite>().Scale = float.Parse(commands[counter++], CultureInfo.InvariantCulture);
	        }
	        
	        if(loaded.GetComponent<TutorialArrow>() != null)
	        {
	            loaded.GetComponent<TutorialArrow>().distance = float.Parse(commands[counter++], CultureInfo.InvariantCulture);
	            loaded.GetComponent<TutorialArrow>().speed = float.Parse(commands[counter++], CultureInfo.InvariantCulture);
	        }
	        
	        // Trigger pieces give the box collider's size and center, then two flags, where
	        // nonzero means true.
	        if(loaded.GetComponent<EnableOnTrigger>() != null)
	        {
	            BoxCollider bc = loaded.GetComponent<BoxCollider>();
	            bc.size = new Vector3(float.Parse(commands[counter++], CultureInfo.InvariantCulture),
	                float.Parse(commands[counter++], CultureInfo.InvariantCulture),
	                float.Parse(commands[counter++], CultureInfo.InvariantCulture));
	                
	            bc.center = new Vector3(float.Parse(commands[counter++], CultureInfo.InvariantCulture),
	                float.Parse(commands[counter++], CultureInfo.InvariantCulture),
	                float.Parse(commands[counter++], CultureInfo.InvariantCulture));
	                
	            loaded.GetComponent<EnableOnTrigger>().ignoreOnce = !(int.Parse(commands[counter++]) == 0);
	            loaded.GetComponent<EnableOnTrigger>().disable = !(int.Parse(commands[counter++]) == 0);
	        }
	        
	        // Cutting at the first '(' removes Unity's "(Clone)" suffix, so the name checks here
	        // and in Clear see the prefab name.
	        string name = loaded.name;
	        loaded.name = name.Split('(')[0];
	        
	        if(loaded.GetComponent<Sprite>())
	        {
				switch(loaded.name)
				{
					case "BigBush":
					case "Grass":
					case "SmallBush":
					case "Thorn":
					case "ThornBot":
					case "ThornTop":
						// Listed scenery sprites are marked static.
						loaded.isStatic = true;
						break;
				}
			}
		}
		
		// DoneLoading runs after 0.1 s.
		Invoke("DoneLoading", .1f);
	}

	void LateUpdate()
	{
		// Keeps the loader at the main camera's position whenever a main camera exists.
		if(Camera.main)
			transform.position = Camera.main.transform.position;
	}

    private void DoneLoading()
    {
		GameObject level = GameObject.Find("LevelName");
		// Shown one-based: theme 0, level index 11 gives "1-12".
		level.GetComponent<TextSprite>().Text = (currentTheme+1)+"-"+(currentLevel+1);
		level.GetComponent<TextSprite>().Init();
		
        MenuTransition.Instance.Open();
        // Clearing alreadyLoading here lets NextLevel work again; startTime marks when play began.
        alreadyLoading = false;
	    doneLoading = true;
	    startTime = Time.time;
		
		if(loadFinished != null)
			loadFinished();
    }
}
