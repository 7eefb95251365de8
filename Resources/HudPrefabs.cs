using UnityEngine;

/// <summary>
/// The HUD and menu prefabs: the menu buttons, the font letter and text sprite, the score screen,
/// the rating prompt, page dots, the music and what LevelMenu and the level scene take in their
/// fields, each built with just the components, children and settings the scripts read.
/// </summary>
public static class HudPrefabs
{
	// Drawn by the UI camera; TextSprite.Init and HudElement pick the camera by it.
	const int UI = 14;

	// The same names as LevelMenu.themesNames, one title per theme page.
	static readonly string[] themeNames = { "The Terrarium", "Mystic Lake", "Blazing Desert", "Lost Jungle" };

	public static void Register()
	{
		Engine.RegisterPrefab("Prefabs/HUD/GreenButton", BuildGreenButton);
		Engine.RegisterPrefab("Prefabs/HUD/FontLetter", BuildFontLetter);
		Engine.RegisterPrefab("Prefabs/HUD/TextSprite", () => BuildTextSprite("TextSprite", null, Vector3.zero, 0));
		Engine.RegisterPrefab("prefabs/HUD/ScoreScreen", BuildScoreScreen);
		Engine.RegisterPrefab("Prefabs/HUD/RateScreen", BuildRateScreen);
		Engine.RegisterPrefab("Prefabs/pagedot", () => SpriteObject("pagedot", null, Vector3.zero, 24, 24, 0));
		Engine.RegisterPrefab("prefabs/ingamepagedot", () => SpriteObject("ingamepagedot", null, Vector3.zero, 16, 16, 0));
		Engine.RegisterPrefab("Prefabs/GameMusic", BuildGameMusic);
		Engine.RegisterPrefab("Prefabs/HUD/LevelButton", BuildLevelButton);
		Engine.RegisterPrefab("Prefabs/HUD/BackButton", BuildBackButton);
		Engine.RegisterPrefab("Prefabs/HUD/GiftButton", BuildGiftButton);
		Engine.RegisterPrefab("Prefabs/HUD/TitleBG", () => SpriteObject("TitleBG", null, Vector3.zero, 1024, 128, 0));
		for (int i = 0; i < themeNames.Length; i++)
		{
			int theme = i;
			Engine.RegisterPrefab("Prefabs/HUD/ThemeTitle" + theme, () => BuildThemeTitle(theme));
		}
		Engine.RegisterPrefab("Prefabs/HUD/MenuButton", () => BuildCornerButton("MenuButton", typeof(MenuButton), AttachToCamera.Attachment.BOTTOM_LEFT));
		Engine.RegisterPrefab("Prefabs/HUD/ResetButton", () => BuildCornerButton("ResetButton", typeof(ResetButton), AttachToCamera.Attachment.BOTTOM_RIGHT));
	}

	static GameObject Child(string name, GameObject parent, Vector3 localPosition, int layer)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		if (parent)
		{
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// A still sprite with its renderer; the material has a texture, as MainMenu reads its width.
	/// </summary>
	static Sprite AddSprite(GameObject go, float width, float height)
	{
		go.AddComponent<MeshFilter>();
		Material mat = new Material(Shader.Find("Sprite"));
		mat.name = go.name;
		mat.mainTexture = new Texture2D(512, 512);
		go.AddComponent<MeshRenderer>().sharedMaterial = mat;
		Sprite sprite = go.AddComponent<Sprite>();
		sprite.SetSize(width, height);
		return sprite;
	}

	static GameObject SpriteObject(string name, GameObject parent, Vector3 localPosition, float width, float height, int layer)
	{
		GameObject go = Child(name, parent, localPosition, layer);
		AddSprite(go, width, height);
		return go;
	}

	static GameObject BuildTextSprite(string name, GameObject parent, Vector3 localPosition, int layer, string text = "", bool center = true)
	{
		GameObject go = Child(name, parent, localPosition, layer);
		TextSprite ts = go.AddComponent<TextSprite>();
		// Empty until a script sets it, so Start builds no stray letters.
		ts.Text = text;
		ts.Center = center;
		return go;
	}

	/// <summary>
	/// A button sprite with the child TextSprite that HudElement uses as its label, in front of it.
	/// </summary>
	static GameObject Button(string name, GameObject parent, Vector3 localPosition, float width, float height, int layer)
	{
		GameObject go = SpriteObject(name, parent, localPosition, width, height, layer);
		BuildTextSprite("Label", go, -Vector3.forward, layer);
		return go;
	}

	/// <summary>
	/// The menus' button; the menu adds the HudElement of each slot (StartButton, MusicButton...).
	/// </summary>
	static GameObject BuildGreenButton()
	{
		return Button("GreenButton", null, Vector3.zero, 420, 110, 0);
	}

	/// <summary>
	/// One letter of a TextSprite; FontRect brings its MeshFilter and MeshRenderer.
	/// </summary>
	static GameObject BuildFontLetter()
	{
		GameObject go = new GameObject("FontLetter");
		go.AddComponent<FontRect>();
		return go;
	}

	/// <summary>
	/// Drawn by the UI camera in the level. The children are the stars, the title, the bonus
	/// labels, the counted score, the new-highscore mark and the button on to the next level.
	/// </summary>
	static GameObject BuildScoreScreen()
	{
		GameObject root = Child("ScoreScreen", null, Vector3.zero, UI);
		ScoreScreen screen = root.AddComponent<ScoreScreen>();

		screen.title = BuildTextSprite("ScoreTitle", root, new Vector3(0, 260, 0), UI, "Passable");
		screen.star1 = SpriteObject("Star1", root, new Vector3(-150, 140, 0), 100, 100, UI);
		screen.star2 = SpriteObject("Star2", root, new Vector3(0, 160, 0), 100, 100, UI);
		screen.star3 = SpriteObject("Star3", root, new Vector3(150, 140, 0), 100, 100, UI);
		// One label at a time shows what is being counted.
		screen.starbonus = BuildTextSprite("StarBonus", root, new Vector3(0, 40, 0), UI, "Star Bonus");
		screen.flowerbonus = BuildTextSprite("FlowerBonus", root, new Vector3(0, 40, 0), UI, "Flower Bonus");
		screen.timebonus = BuildTextSprite("TimeBonus", root, new Vector3(0, 40, 0), UI, "Time Bonus");
		screen.totalscore = BuildTextSprite("TotalScore", root, new Vector3(0, 40, 0), UI, "Total Score");
		screen.score = BuildTextSprite("Score", root, new Vector3(0, -40, 0), UI, "0");
		// Hidden until TotalScore shows it for a new highscore.
		screen.newHighscore = SpriteObject("NewHighscore", root, new Vector3(0, -120, -1), 300, 60, UI);
		screen.newHighscore.renderer.enabled = false;

		GameObject next = Button("NextButton", root, new Vector3(0, -250, -1), 420, 110, UI);
		next.AddComponent<SkipButton>().text = "Next";
		return root;
	}

	/// <summary>
	/// The rating prompt. It keeps in front of the UI camera, so it is on the UI layer, which that
	/// camera draws at its own size in a level and on the main menu; each button's name is its answer.
	/// </summary>
	static GameObject BuildRateScreen()
	{
		GameObject root = SpriteObject("RateScreen", null, Vector3.zero, 600, 640, UI);
		root.AddComponent<ScaleToCamera>();
		BuildTextSprite("Question", root, new Vector3(0, 220, -1), UI, "Rate this game?");
		string[] answers = { "Yes", "Not Now", "No" };
		for (int i = 0; i < answers.Length; i++)
		{
			GameObject button = Button(answers[i], root, new Vector3(0, 80 - 135 * i, -2), 420, 110, UI);
			button.AddComponent<RateButton>().text = answers[i];
		}
		return root;
	}

	/// <summary>
	/// The level music, renamed "Music" by LevelLoader; it starts when made and loops.
	/// </summary>
	static GameObject BuildGameMusic()
	{
		GameObject go = new GameObject("GameMusic");
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Resources.Load("Music/GameMusic") as AudioClip;
		source.loop = true;
		source.playOnAwake = true;
		source.volume = 1;
		return go;
	}

	/// <summary>
	/// A level of the level select; LevelMenu sets its number or locks it.
	/// </summary>
	static GameObject BuildLevelButton()
	{
		GameObject go = Button("LevelButton", null, Vector3.zero, 120, 120, 0);
		go.AddComponent<LevelButton>();
		return go;
	}

	/// <summary>
	/// The level select's way back to the main menu.
	/// </summary>
	static GameObject BuildBackButton()
	{
		GameObject go = Button("BackButton", null, Vector3.zero, 200, 90, 0);
		go.AddComponent<BackButtonOptions>();
		return go;
	}

	/// <summary>
	/// The rewards button; GiftizButton plays the animation of the binding's state.
	/// </summary>
	static GameObject BuildGiftButton()
	{
		GameObject go = new GameObject("GiftButton");
		go.AddComponent<MeshFilter>();
		Material mat = new Material(Shader.Find("Sprite"));
		mat.name = go.name;
		go.AddComponent<MeshRenderer>().sharedMaterial = mat;
		PackedSprite sprite = go.AddComponent<PackedSprite>();
		sprite.SetSize(160, 160);
		sprite.animations = new UVAnimation[] { Anim("Naked"), Anim("Badge"), Anim("Warning") };
		go.AddComponent<GiftizButton>();
		return go;
	}

	static UVAnimation Anim(string name)
	{
		UVAnimation anim = new UVAnimation();
		anim.name = name;
		anim.frameCount = 1;
		anim.loop = true;
		return anim;
	}

	/// <summary>
	/// A theme page's title: a sprite with the theme's name as a child TextSprite, which LevelMenu
	/// aligns to the right.
	/// </summary>
	static GameObject BuildThemeTitle(int theme)
	{
		GameObject go = SpriteObject("ThemeTitle" + theme, null, Vector3.zero, 600, 100, 0);
		BuildTextSprite("Text", go, -Vector3.forward, 0, themeNames[theme], false);
		return go;
	}

	/// <summary>
	/// The level's menu and reset buttons, pinned to a bottom corner of the UI camera's view.
	/// </summary>
	static GameObject BuildCornerButton(string name, System.Type button, AttachToCamera.Attachment side)
	{
		GameObject go = SpriteObject(name, null, Vector3.zero, 64, 64, UI);
		go.AddComponent(button);
		AttachToCamera attach = go.AddComponent<AttachToCamera>();
		attach.side = side;
		attach.offset = side == AttachToCamera.Attachment.BOTTOM_LEFT ? new Vector2(15, 15) : new Vector2(-15, 15);
		return go;
	}
}
