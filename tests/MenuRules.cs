using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Results and unlocking, level select paging, the score screen's count-up and the rating
/// prompt's timing.
/// </summary>
public class MenuRules {
	static bool Locked(LevelMenu menu, int theme, int level) {
		List<GameObject[]> pages = T.Get<List<GameObject[]>>(menu, "menuButtons");
		return T.Get<bool>(pages[theme][level + 1].GetComponent<LevelButton>(), "locked");
	}

	static void PickAStar() {
		GameHost.Run("tap 100 300"); // the swing passes the star at (100, 120)
		GameHost.Wait(1f);
		Assert.Equal(2, Star.numStars);
	}

	[Fact]
	public void BestResultIsKeptAndOpensTheNextLevelOfThisEditionOnly() {
		T.Level(0, 0);
		Objective.StoreLevelResult();
		Assert.True(Objective.NewHighscore); // first result
		int first = PlayerPrefs.GetInt("level_0_0");
		Assert.InRange(first, 2100, 2200); // 2 flowers, ~0.5 s, no star

		// Same run 40 s later scores less: kept as it was.
		T.SetStatic(typeof(LevelLoader), "startTime", Time.time - 40);
		Objective.StoreLevelResult();
		Assert.False(Objective.NewHighscore);
		Assert.Equal(first, PlayerPrefs.GetInt("level_0_0"));

		T.SetStatic(typeof(LevelLoader), "startTime", Time.time);
		PickAStar();
		Objective.StoreLevelResult();
		Assert.True(Objective.NewHighscore);
		Assert.True(PlayerPrefs.GetInt("level_0_0") > first + 900);

		PlayerPrefs.SetInt("level_1_0", 3000); // a result in the next theme opens nothing there
		T.Start(keepPrefs: true);
		LevelMenu menu = T.Find<LevelMenu>();
		Assert.False(Locked(menu, 0, 0));
		Assert.False(Locked(menu, 0, 1));
		Assert.True(Locked(menu, 0, 2));
		Assert.True(Locked(menu, 1, 0));
		Assert.True(Locked(menu, 1, 1));
	}

	[Fact]
	public void SwipeOverAQuarterScreenTurnsAPage() {
		T.Start();
		LevelMenu menu = T.Find<LevelMenu>();
		HudManager.firstMenu = typeof(LevelMenu); // as when coming back from the last level
		T.IntroOver();
		GameHost.Run("tap 0 -200"); // tap to start
		for (int i = 0; i < 600 && !(T.Get<bool>(menu, "menuActive") && !T.Get<bool>(menu, "movingIn")); i++) GameHost.Step();
		Func<float, float, int> swipe = (from, to) => {
			GameHost.Run("down " + from + " -260");
			GameHost.Run("move " + (from + Math.Sign(to - from) * 30) + " -260"); // starts the drag
			GameHost.Run("move " + to + " -260");
			GameHost.Run("up");
			GameHost.Wait(0.5f);
			return T.Get<int>(menu, "page");
		};
		Assert.Equal(0, swipe(400, 200));   // 200 of 1200: no turn
		Assert.Equal(0, swipe(-400, 400));  // back from the first page: none
		Assert.Equal(1, swipe(430, 70));    // 360 to the left: next page
		Assert.Equal("2", T.Get<TextSprite>(menu, "pageSprite").Text);
		Assert.Equal(0, swipe(-430, -70));  // to the right: back
		Assert.Equal(4, Swipes(menu, swipe, 6)); // stops at the last page
	}

	static int Swipes(LevelMenu menu, Func<float, float, int> swipe, int n) {
		int page = 0;
		for (int i = 0; i < n; i++) page = swipe(430, 30);
		return page;
	}

	[Fact]
	public void ScoreScreenCountsStarFlowerAndTimeBonuses() {
		T.Level(0, 0);
		PickAStar();
		Objective.StoreLevelResult(); // as eating the bug does, then the score screen comes
		int total = PlayerPrefs.GetInt("level_0_0");
		HudManager.SetActiveMenu(1, typeof(ScoreScreen));
		ScoreScreen screen = T.Find<ScoreScreen>();
		TextSprite score = screen.score.GetComponent<TextSprite>();
		List<string> shown = new List<string>();
		for (int i = 0; i < 60 * 7; i++) {
			GameHost.Step();
			if (shown.Count == 0 || shown[shown.Count - 1] != score.Text) shown.Add(score.Text);
		}
		Assert.Contains("1000", shown);  // 1 star
		Assert.Contains("1200", shown);  // + 2 flowers
		Assert.InRange(int.Parse(score.Text), total - 1, total); // + time bonus
		Assert.True(total > 3000);
		Assert.Equal("Reasonable", screen.title.GetComponent<TextSprite>().Text);
		Assert.True(screen.star1.active);
		Assert.False(screen.star2.active);
		Assert.True(screen.newHighscore.renderer.enabled);
	}

	[Fact]
	public void RatingPromptAfterLevel12FitsTheZoomedLevelView() {
		T.Level(0, 11);
		foreach (string c in new[] { "tap 100 300", "wait 3", "tap 900 500", "wait 2", "tap 950 -250", "wait 8" }) GameHost.Run(c);
		Assert.True(RateOurGame.ShowingRateScreen);
		Assert.True(Camera.main.orthographicSize < 250); // zoomed in on the bug
		foreach (string name in new[] { "Question", "Yes", "Not Now", "No" }) {
			GameObject go = GameObject.Find(name);
			Camera cam = go.layer == 14 ? UICamera.uiCamera : Camera.main; // the camera that draws it
			Assert.InRange(go.transform.position.y - cam.transform.position.y, 60 - cam.orthographicSize, cam.orthographicSize - 60);
		}
	}

	// Due on this app run: RateOurGame.Start set the flag that the main menu asks with.
	static bool Due() { return MainMenu.ShowRatingAfterGame; }

	// Run 1 answers; runs 2 and 3 are later app starts on the same day, run 4 14 days later.
	[Theory]
	[InlineData("Yes", false, false)]
	[InlineData("Not Now", true, false)]
	[InlineData("No", false, true)]
	public void RatingPromptAsksAgainAsAnswered(string answer, bool thirdRun, bool after14Days) {
		T.Start();
		T.IntroOver();
		RateOurGame.Singleton.Ask(false);
		GameObject button = GameObject.Find(answer);
		GameHost.Run("tap " + button.transform.position.x + " " + button.transform.position.y);
		Assert.True(T.Find<RateButton>() == null);
		Assert.False(RateOurGame.ShowingRateScreen);
		Assert.Equal(answer == "Yes", Engine.Output.Exists(l => l.StartsWith("OpenURL market://details?id=")));

		T.Start(keepPrefs: true);
		Assert.False(Due());
		RateOurGame.Singleton.Ask(false); // asked once already: no prompt unless due
		Assert.True(T.Find<RateButton>() == null);
		T.Start(keepPrefs: true);
		Assert.Equal(thirdRun, Due());

		int day = DateTime.Now.DayOfYear - 14;
		PlayerPrefs.SetInt("lastTimeAsked1.2", day > 0 ? day : day + 365);
		T.Start(keepPrefs: true);
		Assert.Equal(after14Days, Due());
	}
}
