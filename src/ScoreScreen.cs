/*
 * Runs the end-of-level score screen. MoveIn shows the screen with everything hidden, then fills
 * in the stars and title. DoneMoving starts a timed chain, StarBonus to FlowerBonus to TimeBonus
 * to TotalScore, each showing one bonus group and adding to newScoreValue. UpdateFunction counts
 * the displayed score from oldScoreValue to newScoreValue over one second.
 */
using UnityEngine;

public class ScoreScreen : Menu
{
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	public GameObject totalscore;
	public GameObject timebonus;
	public GameObject starbonus;
	public GameObject flowerbonus;
	public GameObject score;
	public GameObject title;
	public GameObject newHighscore;

	TextSprite scoreSprite;
	float scoreTimer = 0f;
	float scoreValue = 0f;
	float newScoreValue = 0f;
	float oldScoreValue = 0f;

	void Start()
	{
		scoreSprite = score.GetComponent<TextSprite>();

		pageCenter = transform.position;

		// SpawnMenuPages clears the flags and hides every child 0.1 s later, so the screen starts
		// invisible.
		SpawnMenuPages();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
    }

	public override void MoveIn(int dir)
	{
		base.MoveIn(dir);
		
		gameObject.SetActiveRecursively(true);
		
		// Stars and bonus groups start hidden so SetText and the bonus chain can reveal them.
		star1.active = star2.active = star3.active = totalscore.active = false;
		
		starbonus.SetActiveRecursively(false);
		timebonus.SetActiveRecursively(false);
		flowerbonus.SetActiveRecursively(false);
		totalscore.SetActiveRecursively(false);
		
		Invoke("SetText", .1f);
	}

	void SetText()
	{
		int stars = Objective.GetCurrentStars();
		// Stars build up, so 2 stars shows star1 and star2, and titles run from "Passable" at 0 to
		// "Excellent!" at 3.
		if(stars > 2)
			star3.active = true;
		if(stars > 1)
			star2.active = true;
		if(stars > 0)
			star1.active = true;
		
		TextSprite titleSprite = title.GetComponent<TextSprite>();
		switch(stars)
		{
			case 0:
				titleSprite.Text = "Passable";
		        titleSprite.Init();
				break;
			case 1:
				titleSprite.Text = "Reasonable";
		        titleSprite.Init();
				break;
			case 2:
				titleSprite.Text = "Well Done!";
		        titleSprite.Init();
				break;
			case 3:
				titleSprite.Text = "Excellent!";
		        titleSprite.Init();
				break;
				
		}
			
	}

	protected override void DoneMoving()
	{
		// Theme 0, level index 11 (shown as 1-12) asks for a rating.
		if(LevelLoader.currentLevel == 11 && LevelLoader.currentTheme == 0)
			RateOurGame.Singleton.Ask(false);
			
		Invoke("StarBonus", .25f);
	}
	
	void StarBonus()
	{
		// Stages that add nothing jump to the next one at once, without the 1.25 s pause.
		if(Objective.GetCurrentStars() == 0)
		{
			Invoke("FlowerBonus", 0f);
			return;
		}
		starbonus.SetActiveRecursively(true);
		totalscore.SetActiveRecursively(false);
		timebonus.SetActiveRecursively(false);
		flowerbonus.SetActiveRecursively(false);
		
		oldScoreValue = newScoreValue;
		// Each star adds 1000.
		newScoreValue += Objective.GetCurrentStars()*1000;
		scoreTimer = 0;
		
		Invoke("FlowerBonus", 1.25f);
	}
	
	void FlowerBonus()
	{
		int flowers = 0;
		foreach(AnchorPoint a in GameObject.FindObjectsOfType(typeof(AnchorPoint)))
		{
			// Every anchor point except lotus counts as a flower and adds 100.
			if(a.type != AnchorPoint.AnchorType.LOTUS)
				flowers ++;	
		}
		
		if(flowers == 0)
		{
			Invoke("TimeBonus", 0f);
			return;
		}
		
		starbonus.SetActiveRecursively(false);
		totalscore.SetActiveRecursively(false);
		timebonus.SetActiveRecursively(false);
		flowerbonus.SetActiveRecursively(true);
		
		oldScoreValue = newScoreValue;
		newScoreValue += flowers*100;
		scoreTimer = 0;
		
		Invoke("TimeBonus", 1.25f);
	}
	
	void TimeBonus()
	{
		starbonus.SetActiveRecursively(false);
		totalscore.SetActiveRecursively(false);
		timebonus.SetActiveRecursively(true);
		flowerbonus.SetActiveRecursively(false);
		
		oldScoreValue = newScoreValue;
		// The bonus falls linearly to zero at 60 seconds; for example, 15 s gives (1 - 0.25) *
		// 2000 = 1500.
		newScoreValue += Mathf.Clamp01(1 - (Objective.GetCurrentTime()/60f))*2000;
		scoreTimer = 0;
		
		Invoke("TotalScore", 1.25f);
	}
	
	void TotalScore()
	{
		starbonus.SetActiveRecursively(false);
		totalscore.SetActiveRecursively(true);
		timebonus.SetActiveRecursively(false);
		flowerbonus.SetActiveRecursively(false);
		
		// The new-highscore marker is drawn only when Objective reports a new highscore.
		newHighscore.renderer.enabled = Objective.NewHighscore;
	}
	
	protected override void SpawnMenuPages()
	{		
	    timebonus.active = flowerbonus.active = starbonus.active = totalscore.active = star3.active = star2.active = star1.active = false;

        Invoke("HideAll", .1f);
	}
	
	void HideAll()
	{
	    foreach(Transform child in transform)
        {
            child.gameObject.SetActiveRecursively(false);
        }
	}
	
	protected override void UpdateFunction()
	{
		if(scoreValue != newScoreValue)
		{
			scoreTimer += Time.deltaTime;
			// scoreTimer is in seconds and is used as the lerp fraction, so each step finishes one
			// second after it is set to 0.
			scoreValue = Mathf.Lerp(oldScoreValue, newScoreValue, scoreTimer);
			scoreSprite.Text = ""+(int)(scoreValue);
            scoreSprite.Init();
		}
		
		base.UpdateFunction();
	}
	
	protected override void LateUpdateFunction()
	{
		// The screen stays 50 units in front of the main camera, offset by currentPos.
		transform.localPosition = currentPos + (Camera.main.transform.position + Vector3.forward*50f);
	}
}
