using UnityEngine;
using Xunit;

/// <summary>
/// Camera framing and the level file's fields, in terrarium level 1 (see PlayRules) and mystic
/// level 4.
/// </summary>
public class CameraLevelRules {
	static Rect View() {
		Camera cam = Camera.main;
		float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
		return new Rect(cam.transform.position.x - w, cam.transform.position.y - h, 2 * w, 2 * h);
	}

	[Fact]
	public void CameraFramesWhatIsNearAndStaysInsideTheLevel() {
		T.Level(0, 0);
		GameHost.Wait(3f);
		Rect view = View();
		foreach (Vector2 p in new Vector2[] { new Vector2(-150, 30), new Vector2(100, 300), new Vector2(100, 120), new Vector2(300, 0) })
			Assert.True(view.Contains(p), p + " outside " + view);
		Assert.False(view.Contains(new Vector2(1000, -265))); // the bug, 1187 away
		Assert.InRange(Camera.main.orthographicSize, 200f, 400f);

		// A narrower level edge pushes the view in, the chameleon still inside it.
		CameraFollow follow = T.Find<CameraFollow>();
		follow.XMIN = -200;
		GameHost.Wait(1f);
		view = View();
		Assert.True(view.xMin >= -200.5f, "left edge " + view.xMin);
		Assert.True(view.Contains(new Vector2(-150, 30)));
	}

	[Fact]
	public void CameraDropsTheFarthestPointWhenAllDoNotFit() {
		T.Level(0, 0);
		// The third star 690 above the chameleon: with it the box needs more than the largest
		// play size (400), so it is left out and the rest stay framed.
		foreach (Star star in Object.FindObjectsOfType(typeof(Star)))
			if (star.transform.position.x == 700) star.transform.position = new Vector3(-150, 720, 0);
		GameHost.Wait(3f);
		Rect view = View();
		Assert.False(view.Contains(new Vector2(-150, 720)), "far star inside " + view);
		Assert.InRange(Camera.main.transform.position.y, 120f, 160f); // centred on the rest: y -20 to 300
		foreach (Vector2 p in new Vector2[] { new Vector2(-150, 30), new Vector2(100, 300), new Vector2(100, 120) })
			Assert.True(view.Contains(p), p + " outside " + view);
		Assert.InRange(Camera.main.orthographicSize, 390f, 400.01f); // the largest play size
	}

	[Fact]
	public void LevelFileFieldsLandOnThePieces() {
		T.Level(0, 0);
		CameraFollow cf = T.Find<CameraFollow>();
		Assert.Equal(new float[] { -700, 1500, -800, 800, -600, 1400, -600, 700 },
			new float[] { cf.XMIN, cf.XMAX, cf.YMIN, cf.YMAX, cf.xViewMin, cf.xViewMax, cf.yViewMin, cf.yViewMax });
		Assert.Equal(CameraFollow.Theme.TERRARIUM, cf.theme);

		TextSprite text = GameObject.Find("Text").GetComponent<TextSprite>();
		Assert.Equal("Tap the flower", text.Text);
		Assert.Equal(TextSprite.FontType.TUTORIAL, text.fontType);
		Assert.True(text.Center);
		Assert.Equal(new Vector3(-150, 250, -10), text.transform.position);

		TutorialArrow arrow = T.Find<TutorialArrow>();
		Assert.Equal("TutorialArrow", arrow.name); // "(Clone)" stripped
		Assert.Equal(30, arrow.distance);
		Assert.Equal(180, arrow.transform.eulerAngles.z, 1);

		GroundRect ground = T.Find<GroundRect>();
		Assert.Equal(new Vector2(6, 2), new Vector2(ground.localScaleX, ground.localScaleY));
		Assert.True(GameObject.Find("BigBush").isStatic);
		Assert.Equal(3, Star.numStars);
		Assert.Equal(2, AnchorPoint.numFlowers);
		Assert.Equal("1-1", GameObject.Find("LevelName").GetComponent<TextSprite>().Text);

		T.Level(1, 3); // mystic_level_4
		Assert.Equal(CameraFollow.Theme.MYSTIC, T.Find<CameraFollow>().theme);
		Assert.Equal(new Vector3(-100, 150, 0), T.Find<SwingBall>().anchorOffset);
		BoxCollider hint = T.Find<EnableOnTrigger>().GetComponent<BoxCollider>();
		Assert.Equal(new Vector3(300, 300, 200), hint.size);
		Assert.Equal(Vector3.zero, hint.center);
		Assert.Equal("2-4", GameObject.Find("LevelName").GetComponent<TextSprite>().Text);
	}

	[Fact]
	public void GroundBuildsItsEdgesAndTheMenuGroundScrollsWithinItself() {
		T.Level(0, 0);
		GroundRect ground = T.Find<GroundRect>();
		foreach (GameObject edge in new GameObject[] { ground.left, ground.bottom, ground.right })
			Assert.NotEmpty(edge.GetComponent<MeshFilter>().sharedMesh.vertices);
		// The corners sit at the bottom corners, 15 inward.
		Assert.Equal(new Vector3(ground.localScaleX * 50 - 15, -ground.localScaleY * 50, -1), ground.rightCorner.transform.localPosition);
		Assert.Equal(new Vector3(15 - ground.localScaleX * 50, -ground.localScaleY * 50, -1), ground.leftCorner.transform.localPosition);

		// The menu's ground (300 wide, 0.25 a second) scrolls its texture and grass; the grass wraps round.
		T.Start();
		GameHost.Wait(0.5f);
		ground = T.Find<GroundRect>();
		Material material = ground.renderer.sharedMaterial;
		Transform grass = System.Array.Find(ground.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Grass"));
		float offset = material.mainTextureOffset.x, x = grass.position.x, left = ground.transform.position.x - 150;
		bool wrapped = false;
		for (int i = 0; i < 420; i++) {
			GameHost.Step();
			Assert.InRange(grass.position.x, left, left + 300);
			wrapped |= grass.position.x > x;
			x = grass.position.x;
			if (i == 59) Assert.Equal(offset + 0.25f, material.mainTextureOffset.x, 3);
		}
		Assert.True(wrapped);
	}
}
