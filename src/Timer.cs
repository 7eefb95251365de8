/*
 * Countdown timer ticked by an outside caller with a frame delta. Each run lasts a time drawn at
 * random between min and max, or exactly min when the two are equal. At zero it either restarts
 * with a fresh draw or stops, and only then calls the callback, so the callback can restart or
 * stop it again. It does not count down while the game is paused.
 */
using UnityEngine;

public class Timer
{
	public delegate void TimerCallback();

	private TimerCallback callback;

	private float startTime;

	private float flMinTime;

	private float flMaxTime;

	private float flTime;

	private bool running;

	private bool looping;

	public void Initialize(TimerCallback cb, float minTime, float maxTime, bool start, bool loop)
	{
		flMinTime = minTime;
		flMaxTime = maxTime;
		if (flMinTime == flMaxTime)
		{
			startTime = flMinTime;
		}
		else
		{
			startTime = Random.Range(flMinTime, flMaxTime);
		}
		flTime = startTime;
		// Adds rather than replaces, so calling Initialize again with the same callback makes it
		// fire twice per expiry.
		callback += cb;
		running = start;
		looping = loop;
	}

	/// <summary>
	/// Changes only the range and the next start time; the countdown already running keeps its
	/// remaining flTime.
	/// </summary>
	public void SetTime(float minTime, float maxTime)
	{
		flMinTime = minTime;
		flMaxTime = maxTime;
		if (flMinTime == flMaxTime)
		{
			startTime = flMinTime;
		}
		else
		{
			startTime = Random.Range(flMinTime, flMaxTime);
		}
	}

	public void Start()
	{
		if (flMinTime == flMaxTime)
		{
			startTime = flMinTime;
		}
		else
		{
			startTime = Random.Range(flMinTime, flMaxTime);
		}
		flTime = startTime;
		running = true;
	}

	public void Reset(bool start)
	{
		if (flMinTime == flMaxTime)
		{
			startTime = flMinTime;
		}
		else
		{
			startTime = Random.Range(flMinTime, flMaxTime);
		}
		flTime = startTime;
		running = start;
	}

	public void Stop()
	{
		running = false;
		flTime = 0f;
	}

	public void Pause()
	{
		running = false;
	}

	public void Continue()
	{
		running = true;
	}

	internal void Update(float deltaTime)
	{
		// After Stop flTime is 0, so the timer stays idle until Start or Reset gives it a new
		// time, even if Continue is called.
		if (!OptionsMenuInGame.Paused && flTime > 0f && running)
		{
			flTime -= deltaTime;
			if (flTime <= 0f)
			{
				if (looping)
				{
					Reset(true);
				}
				else
				{
					Stop();
				}
				if (callback != null)
				{
					callback();
				}
			}
		}
	}
}
