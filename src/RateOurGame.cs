using UnityEngine;
using System;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class RateOurGame : MonoBehaviour {

	const string VERSION = "1.2";
	public float initial_time = 60.0f;
	int lastTimeAsked = -1;
	public static RateOurGame Singleton = null;
	public static bool ShowingRateScreen = false;
	void Awake()
	{
		Singleton = this;
		DontDestroyOnLoad (gameObject);
		
	}

	void Update()
	{
		if(Input.GetKey(KeyCode.Escape))
			Application.Quit();

	}

	private float startTime;

	int runsUntilAsk = -1;


	private bool asked;
	private bool rated;
	private bool noThanks;

	// Use this for initialization
	void Start () {
		asked = PlayerPrefs.HasKey("asked"+VERSION);
		rated = PlayerPrefs.HasKey("rated"+VERSION);
		noThanks = PlayerPrefs.HasKey ("noThanks" + VERSION);
		
		if(PlayerPrefs.HasKey("lastTimeAsked"+VERSION))
			lastTimeAsked = PlayerPrefs.GetInt ("lastTimeAsked"+VERSION);

		if(rated)
		{
			return;
		}
		else if(asked)
		{
			if(noThanks && lastTimeAsked != -1)
			{
				int daysSinceAsked = 0;
				
				if(DateTime.Now.DayOfYear < lastTimeAsked)
					daysSinceAsked = (365-lastTimeAsked) + DateTime.Now.DayOfYear;
				else
					daysSinceAsked = DateTime.Now.DayOfYear - lastTimeAsked;

				if(daysSinceAsked >= 14)
				{
					PlayerPrefs.DeleteKey("noThanks"+VERSION);
					MainMenu.ShowRatingAfterGame = true;
				}
			}

			if(PlayerPrefs.HasKey("runsUntilAsk"+VERSION))
			{
				runsUntilAsk = PlayerPrefs.GetInt ("runsUntilAsk"+VERSION);
				runsUntilAsk--;

				PlayerPrefs.SetInt ("runsUntilAsk"+VERSION, runsUntilAsk);
				if(runsUntilAsk == 0)
				{
					PlayerPrefs.DeleteKey ("runsUntilAsk"+VERSION);
					MainMenu.ShowRatingAfterGame = true;
				}
			}
		}
	}	


	public void Ask(bool force)
	{
		if(rated)
			return;

		if(asked && !force)
			return;

		ShowingRateScreen = true;
		Instantiate(Resources.Load("Prefabs/HUD/RateScreen"));
	}

	public void ButtonClicked(string name)
	{
		PlayerPrefs.SetInt("lastTimeAsked"+VERSION, DateTime.Now.DayOfYear);
		PlayerPrefs.SetInt("asked"+VERSION, 1);
		asked = true;
		startTime = Time.time;
		if( name == "Yes" )
		{
			rated = true;
			PlayerPrefs.SetInt("rated"+VERSION, 1);
			Application.OpenURL("market://details?id=nl.privolix.ChameleonLite");
		}
		else if(name == "Not Now")
		{
			PlayerPrefs.SetInt ("runsUntilAsk"+VERSION, 2);
		}
		else
		{
			PlayerPrefs.SetInt ("noThanks"+VERSION, 1);
		}
	}
}
