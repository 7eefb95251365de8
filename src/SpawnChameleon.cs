/*
 * Shows a button that spawns ten copies of cham at random positions in a screen-sized area centred
 * on the world origin, with boxes for the spawn total and a frame rate. Update counts frames and
 * refreshes that rate once more than updateInterval real seconds have passed.
 */
using UnityEngine;

public class SpawnChameleon : MonoBehaviour {


	private int count;
	
	public Object cham;

	// FPS Stuff	
	public float updateInterval = 0.5f;
	double lastInterval;
	int frames = 0;
	double fps; 
	
	void Start()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;	
	}
	
	void Update()
	{
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		
		if (timeNow > lastInterval + updateInterval) 
		{
			// For example, 30 frames over 0.5 seconds gives 60.
			fps = frames / (timeNow - lastInterval); 
			frames = 0;
			lastInterval = timeNow;
		}
		
	}

	void OnGUI()
	{

		 
 		if (GUILayout.Button("Spawn Chameleon"))
		{
			for (int i = 0; i<10; ++i)
			{
				Instantiate(cham, new Vector3(Random.Range(-Screen.width * 0.5f, Screen.width * 0.5f), Random.Range(-Screen.height * 0.5f, Screen.height * 0.5f),0), Quaternion.identity);
	
				count++;
			}
		}

		
       	GUI.color = Color.red;
		GUILayout.Box("Current Count: "+count);	
		GUILayout.Box("Current FPS:" + fps.ToString("f2"));
	}

}
