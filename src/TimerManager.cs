/*
 * Keeps one lazily created GameObject whose list holds every Timer made through Create, and ticks
 * each of them once per frame with Time.deltaTime. Timers are never taken off the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimerManager : MonoBehaviour
{
	private static TimerManager _instance = null;

	private List<Timer> timerList = new List<Timer>();

	private static TimerManager Instance
	{
		get
		{
			// Created on first use; if it has been destroyed, Unity's null check is true and a
			// fresh manager starts with an empty list.
			if (_instance == null)
			{
				_instance = new GameObject("TimerManager", typeof(TimerManager)).GetComponent<TimerManager>();
			}
			return _instance;
		}
	}

	public static Timer Create(Timer.TimerCallback cb, float minTime, float maxTime, bool start, bool loop)
	{
		Timer timer = new Timer();
		timer.Initialize(cb, minTime, maxTime, start, loop);
		Instance.timerList.Add(timer);
		return timer;
	}

	private void OnDestroy()
	{
	}

	private void Update()
	{
		for (int i = 0; i < timerList.Count; i++)
		{
			timerList[i].Update(Time.deltaTime);
		}
	}
}
