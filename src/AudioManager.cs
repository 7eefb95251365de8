/*
 * Plays the game's sound effects from a table of Resources paths indexed by the SFX enum. On first
 * use, the singleton property creates a persistent object with an AudioSource and loads every
 * clip. Each Play overload loads a missing clip on demand, sets volume and pitch on a source and
 * starts it. While a sound is flagged as playing, further Play calls for it are skipped; Update
 * counts the flag's time down in real time and clears it. The Active setting is read from and
 * saved to PlayerPrefs under the key SFX.
 */
using UnityEngine;


public class AudioManager : MonoBehaviour{
	private static AudioManager _singleton;

	public enum SFX{
		FLOWER_DUD,
		OPGELIKT,
		WORM_VREET,
		CANNON_LAUNCH,
		TONG_SCHIET2,
		PAINT_PICKUP,
		BUTTON_CLICK,
		GROND_PLOF,
		STAR_PICKUP,
		DOORN_HIT,
		VOICE_ALERT,
		VOICE_ARROGANT,
		VOICE_CURIOUS,
		VOICE_FALL,
		VOICE_HOPJE,
		VOICE_SQUEEKY,
		ZIP,
		ZIP_2,
		COLOR_PICKUP,
		VOICE_WOW_PITCH,
		MUNCH_BUIKSCHUIF_2,
		WHOOSH_NORMAL,
		WHOOSH_PITCH,
		WHOOSH_PITCH_LONG,
		WHOOSH_PITCH_LOW,
		THROW_FLING_1,
		THROW_FLING_2
	}

	/// <summary>
	/// -1 means the SFX preference has not been read yet; 1 is on and 0 is off.
	/// </summary>
	public static int sfxActive = -1;

	/// <summary>
	/// Volumes and soundList are both indexed by the SFX value, so each must keep one entry per
	/// enum member, in enum order.
	/// </summary>
	public static float[] Volumes = {
		1, //Flower Dud
		1, //Opgelikt
		1, //wormvreet
		1, //cannon launch
		1, //tong schiet 2
		1, //Paint Pickup
		.50f, //ButtonClick
		1, //Grond plow
		.35f,//Star pickup
		1, //doorn hit
		1, //Voice alert long
		1, //Voice arrogant
		1, //Voice curious
		1, //Voice fall
		1, //Voice hopje
		1, //Voice squeeky
		1, //Zip
		1, //Zip 2
		.25f, //Color pickup
		1, //voice wow pitch
		1, //munchbuikschuif2
		1, //woesh normal
		1, //woesh pitch
		1, //woesh pitch long
		1, //woesh pitch low
		1, //throw fling 1
		1 //throw fling 2
	};

	static string[] soundList = {
		"sfx/Flower_Dud",
		"sfx/opgelikt",
		"sfx/wormvreet",
		"sfx/Chameleon_Zip_shoot",
		"sfx/Tong_schiet2",
		"sfx/normal flower_3",
		"sfx/Knop_indruk",
		"sfx/Grondplof",
		"sfx/star_2",
		"sfx/Doorn-Hit",
		"sfx/Voice_alert_long",
		"sfx/Voice_arrogant",
		"sfx/Voice_curious",
		"sfx/Voice_fall",
		"sfx/Voice_hopje",
		"sfx/Voice_squeeky",
		"sfx/zip",
		"sfx/zip_2",
		"sfx/color_pickup",
		"sfx/Voice_wow_pitch",
		"sfx/Munch_buikschuif_2",
		"sfx/woesh_normal",
		"sfx/woesh_ptich_long",
		"sfx/woesh_ptich_longg",
		"sfx/woesh_ptich_low",
		"sfx/Throw_fling_1",
		"sfx/Throw_fling_2"
	};

	public static AudioManager singleton
	{
		get{
			// Created lazily: the new object survives scene loads, and Initialize(true) loads
			// every clip at once.
			if(_singleton == null)
			{
				GameObject gObject = new GameObject("AudioManager",typeof(AudioManager),typeof(AudioSource));
				DontDestroyOnLoad(gObject);
				_singleton = gObject.GetComponent<AudioManager>();
				Initialize(true);
			}
			return _singleton;
		}
	}

	public static bool Active{
		// The first read stores 1 when no preference exists, so sound defaults to on.
		get{ if(!PlayerPrefs.HasKey("SFX")) { PlayerPrefs.SetInt("SFX", 1);} if(sfxActive == -1) { sfxActive = PlayerPrefs.GetInt("SFX"); } return sfxActive == 1;}
		set{ sfxActive = value ? 1 : 0; PlayerPrefs.SetInt("SFX", sfxActive); }
	}

	private float[] playTime;
	private bool[] playing;

	private AudioClip[] soundArray;

	static float deltaTime;
	static float totalTime =0 ;

	/// <summary>
	/// Sizes the per-sound arrays to the path list; with shouldLoad false the clips stay null until
	/// their first Play.
	/// </summary>
	public static void Initialize(bool shouldLoad)
	{
		_singleton.soundArray = new AudioClip[soundList.Length];
		_singleton.playTime = new float[soundList.Length];
		_singleton.playing = new bool[soundList.Length];

		//load all assets
		if(shouldLoad)
		for(int i = 0; i < _singleton.soundArray.Length; i++)
		{
			_singleton.soundArray[i] = Resources.Load(soundList[i]) as AudioClip;
		}
	}

	void OnDestroy(){
		for(int i = 0; i < soundArray.Length; i++)
		{
			soundArray[i] = new Object() as AudioClip;
			soundArray[i] = null;
		}
	}

	void Update()
	{
		// Uses real time rather than scaled time, so the countdown still runs when Time.timeScale
		// is zero.
		deltaTime = Time.realtimeSinceStartup - totalTime;
		for(int i = 0; i < playing.Length; i++)
		{
			if(playing[i])
			{
				// Subtracts the elapsed time and clears the flag once the stored value is at or
				// below zero.
				if((playTime[i] -= deltaTime) <= 0)
				{
					playing[i] = false;
				}
			}
		}
		
		totalTime = Time.realtimeSinceStartup;
	}

	void LateUpdate()
	{
		if(Camera.main)
		{
			// Keeps the shared source at the main camera's position.
			this.transform.position = Camera.main.transform.position;
		}
	}

	public static void Play(SFX soundIndex, float volume)
	{
		if(!Active)
			return;

		if(singleton.playing[(int)soundIndex])
			return;

		if(!singleton.soundArray[(int)soundIndex])
		{
			singleton.soundArray[(int)soundIndex] = Resources.Load(soundList[(int)soundIndex]) as AudioClip;
		}

		// A volume of -1 selects the default from Volumes.
		singleton.audio.volume = volume == -1 ? Volumes[((int)soundIndex)]:volume;

		singleton.audio.loop = false;
		// A pitched play may have left the shared source off its normal pitch.
		singleton.audio.pitch = 1;
		singleton.audio.clip = singleton.soundArray[(int)soundIndex];
		singleton.audio.Play();

		// BUTTON_CLICK is never flagged as playing, so it can restart on every click; every other
		// sound blocks repeats until Update clears its flag.
		switch(soundIndex)
		{
		case SFX.BUTTON_CLICK:

			break;

		default:
			singleton.playing[(int)soundIndex] = true;
			singleton.playTime[(int)soundIndex] = singleton.soundArray[(int)soundIndex].length*.5f*-1;
			break;
		}
	}

	public static void Play(SFX soundIndex)
	{
		if(!Active)
			return;
		
		if(singleton.playing[(int)soundIndex])
			return;

		if(!singleton.soundArray[(int)soundIndex])
		{
			singleton.soundArray[(int)soundIndex] = Resources.Load(soundList[(int)soundIndex]) as AudioClip;
		}
		
		singleton.audio.volume = Volumes[((int)soundIndex)];
		
		singleton.audio.loop = false;
		singleton.audio.pitch = 1;
		singleton.audio.clip = singleton.soundArray[(int)soundIndex];
		singleton.audio.Play();

		switch(soundIndex)
		{
		case SFX.BUTTON_CLICK:
			
			break;
			
		default:
			singleton.playing[(int)soundIndex] = true;
			singleton.playTime[(int)soundIndex] = singleton.soundArray[(int)soundIndex].length*.5f*-1;
			break;
		}
	}

	/// <summary>
	/// Loops on the caller's source without checking the playing flag, then flags the sound so that
	/// one-shot Play calls for it are skipped.
	/// </summary>
	public static void Loop( AudioSource audio, SFX soundIndex)
	{
		if(!Active)
			return;

		if(!singleton.soundArray[(int)soundIndex])
		{
			singleton.soundArray[(int)soundIndex] = Resources.Load(soundList[(int)soundIndex]) as AudioClip;
		}
		
		audio.loop = true;
		audio.volume = Volumes[((int)soundIndex)];
		audio.clip = singleton.soundArray[(int)soundIndex];
		audio.Play();
		singleton.playing[(int)soundIndex] = true;
		singleton.playTime[(int)soundIndex] = singleton.soundArray[(int)soundIndex].length*.5f*-1;
	}

	public static void Play(AudioSource audio, SFX soundIndex)
	{
		Play(audio,soundIndex,-1,0,false);
	}

	public static void Play(AudioSource audio, SFX soundIndex, float volume)
	{
		Play(audio,soundIndex,volume,0,false);
	}

	public static void Play(SFX soundIndex, float volume, float pitchVariance, bool random)
	{
		Play(singleton.audio,soundIndex,volume,pitchVariance,random);
	}

	public static void Play(AudioSource audio, SFX soundIndex, float volume, float pitchVariance,bool random)
	{
		if(!Active || audio == null)
			return;

		if(singleton.playing[(int)soundIndex])
			return;

		if(!singleton.soundArray[(int)soundIndex])
		{
			singleton.soundArray[(int)soundIndex] = Resources.Load(soundList[(int)soundIndex]) as AudioClip;
		}

		audio.loop = false;
		audio.volume = volume == -1 ? Volumes[((int)soundIndex)]:volume;
		audio.clip = singleton.soundArray[(int)soundIndex];
		
		// With random set, the pitch falls between 1 - 0.5v and 1 + v, so v = 0.2 gives 0.9 to
		// 1.2; otherwise it is fixed at 1 + v.
		if(random)
			audio.pitch = 1 + Random.Range((-.5f*pitchVariance),pitchVariance);
		else
			audio.pitch = 1 + pitchVariance;

		audio.Play();

		switch(soundIndex)
		{
		case SFX.BUTTON_CLICK:
			
			break;
			
		default:
			singleton.playing[(int)soundIndex] = true;
			singleton.playTime[(int)soundIndex] = singleton.soundArray[(int)soundIndex].length*.5f*-1;
			break;
		}
	}

	/// <summary>
	/// Returns the clip, loading it on first request, without playing it or checking Active.
	/// </summary>
	public static AudioClip GetClip(SFX index)
	{
		if(!singleton.soundArray[(int)index])
		{
			singleton.soundArray[(int)index] = Resources.Load(soundList[(int)index]) as AudioClip;
		}
		return singleton.soundArray[(int)index];
	}

}
