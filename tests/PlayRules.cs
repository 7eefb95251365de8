using UnityEngine;
using Xunit;

/// <summary>
/// Rules of play: timers, the action the pointer chooses, flowers opening, the rope and the
/// chameleon's states. Level 1 of the terrarium: the chameleon stands green on a ledge at
/// (-150, 30), a green swing flower at (100, 300), stars at (100, 120), (300, 0), (700, -250).
/// </summary>
public class PlayRules {
	static void SetColor(GroundRect.GroundColor color) { T.Call(T.Find<Chameleon>(), "SetColor", color); }

	[Fact]
	public void TimerRepeatsWhenLoopingFiresOnceOtherwiseAndStaysStopped() {
		T.Start();
		int loops = 0, once = 0, idle = 0;
		Timer loop = TimerManager.Create(() => loops++, 0.5f, 0.5f, true, true);
		TimerManager.Create(() => once++, 0.5f, 0.5f, true, false);
		Timer notStarted = TimerManager.Create(() => idle++, 0.5f, 0.5f, false, false);
		GameHost.Wait(1.6f);
		Assert.Equal(3, loops);
		Assert.Equal(1, once);
		Assert.Equal(0, idle);

		loop.Stop();
		GameHost.Wait(1f);
		Assert.Equal(3, loops);
		loop.Start();
		notStarted.Start();
		GameHost.Wait(0.6f);
		Assert.Equal(4, loops);
		Assert.Equal(1, idle);
	}

	// Pointer held at (x, y); the flower optionally moved and the chameleon optionally red.
	[Theory]
	[InlineData(100, 300, false, 100, 300, ChamInput.Action.SHOOT_TONGUE)] // own colour within 450
	[InlineData(100, 300, true, 100, 300, ChamInput.Action.CANT_SHOOT)]    // other colour
	[InlineData(350, 330, false, 350, 330, ChamInput.Action.CANT_SHOOT)]   // 578 away: out of reach
	[InlineData(-300, 60, false, 100, 300, ChamInput.Action.WALK)]         // on the ledge's walk area
	[InlineData(-300, 350, false, 100, 300, ChamInput.Action.WALK)]        // above the area, same ledge below
	[InlineData(400, 30, false, 100, 300, ChamInput.Action.NO_ACTION)]     // over the gap
	public void PointerChoosesTheAction(float x, float y, bool red, float flowerX, float flowerY, ChamInput.Action expected) {
		T.Level(0, 0);
		T.Find<AnchorPoint>().transform.position = new Vector3(flowerX, flowerY, 0);
		if (red) SetColor(GroundRect.GroundColor.Red);
		GameHost.Step();
		GameHost.Run("down " + x + " " + y);
		Assert.Equal(expected, ChamInput.CurrentAction);
		if (expected == ChamInput.Action.WALK) {
			Assert.Equal(x, ChamInput.WalkPosition.x, 5f); // the pointer, as the camera eases
			Assert.Equal(30, ChamInput.WalkPosition.y, 0);
			GameHost.Run("up");
			GameHost.Wait(1.5f);
			Swing swing = T.Find<Swing>();
			Assert.Equal(Swing.State.STATIONARY, swing.GetState);
			Assert.Equal(ChamInput.WalkPosition.x, swing.transform.position.x, 1f);
			Assert.Equal(30, swing.transform.position.y, 0);
		}
	}

	[Fact]
	public void FlowerOpensOnlyNearAndInTheChameleonsColour() {
		T.Level(0, 0);
		AnchorPoint flower = T.Find<AnchorPoint>();
		Assert.True(flower.open); // 368 away, green

		SetColor(GroundRect.GroundColor.Red);
		GameHost.Step();
		Assert.False(flower.open);
		Assert.True(flower.Flower.GetComponent<Animation>().IsPlaying("Close"));

		SetColor(GroundRect.GroundColor.Green);
		GameHost.Step();
		Assert.True(flower.open);
		Assert.True(flower.Flower.GetComponent<Animation>().IsPlaying("Open"));

		flower.transform.position = new Vector3(100, 600, 0); // 622 away
		GameHost.Step();
		GameHost.Step();
		Assert.False(flower.open);
		Assert.True(flower.Flower.GetComponent<Animation>().IsPlaying("Close"));
	}

	[Fact]
	public void RopeHoldsTheTongueAtItsLengthFromTheFlower() {
		T.Level(0, 0);
		Swing swing = T.Find<Swing>();
		RopeSim rope = swing.GetComponent<RopeSim>();
		Vector3 flower = T.Find<AnchorPoint>().transform.position;
		GameHost.Run("tap 100 300");
		GameHost.Wait(0.8f);
		Assert.True(rope.enabled);
		for (int i = 0; i < 60; i++) {
			GameHost.Step();
			Vector3 tongue = swing.TongueTransform.position;
			tongue.z = flower.z;
			// 160, stretched a little by the swing's weight
			Assert.InRange(Vector3.Distance(tongue, flower), 160f, 175f);
		}
	}

	[Fact]
	public void SwingReleaseFallRollAndLand() {
		T.Level(0, 0);
		Swing swing = T.Find<Swing>();
		PackedSprite sprite = swing.GetComponentInChildren<PackedSprite>();
		AnchorPoint flower = T.Find<AnchorPoint>();
		GameHost.Run("tap 100 300");
		GameHost.Wait(1f);
		Assert.Equal(Swing.State.SWING, swing.GetState);
		Assert.Same(flower, T.Get(swing, "stuckTo"));

		// Let go while swinging back to the left, over the ledge.
		for (int i = 0; i < 120 && !(swing.rigidbody.velocity.x < -200 && swing.transform.position.x < 160); i++) GameHost.Step();
		GameHost.Run("tap 400 100");
		GameHost.Step(); // Swing reads the release a frame after the input does
		Assert.Equal(Swing.State.FALL, swing.GetState);
		Assert.False(swing.GetComponent<RopeSim>().enabled);
		Assert.Null(T.Get(swing, "stuckTo"));
		Assert.True(swing.rigidbody.velocity.x < -200);

		// A slanted landing rolls on, then stops on the ledge.
		for (int i = 0; i < 120 && swing.GetState == Swing.State.FALL; i++) GameHost.Step();
		Assert.Equal(Swing.State.STATIONARY, swing.GetState);
		Assert.Equal("Roll", sprite.animations[sprite.CurAnimIndex].name);
		float landedX = swing.transform.position.x;
		GameHost.Wait(2f);
		Assert.Equal(0, swing.rigidbody.velocity.x);
		Assert.True(swing.transform.position.x < landedX - 20);
		Assert.Equal(30, swing.transform.position.y, 0); // on the ledge
		Assert.NotEqual("Roll", sprite.animations[sprite.CurAnimIndex].name);
	}

	[Fact]
	public void ColourChangeWhileSwingingDrops() {
		T.Level(0, 0);
		Swing swing = T.Find<Swing>();
		GameHost.Run("tap 100 300");
		GameHost.Wait(1f);
		Assert.Equal(Swing.State.SWING, swing.GetState);
		SetColor(GroundRect.GroundColor.Blue);
		Assert.Equal(Swing.State.FALL, swing.GetState);
		Assert.False(swing.GetComponent<RopeSim>().enabled);
		Assert.Null(T.Get(swing, "stuckTo"));
	}

	// Thorns call Die; falling under the level's YMIN is caught by the camera. Both restart.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DeathOrFallingOutRestartsTheLevel(bool die) {
		T.Level(0, 0);
		Swing swing = T.Find<Swing>();
		GameHost.Run("tap 100 300");
		GameHost.Wait(1f);
		Assert.Equal(2, Star.numStars);
		if (die) {
			swing.Die();
			GameHost.Step();
			Assert.Equal(Swing.State.DEAD, swing.GetState);
			Assert.True(Swing.Dead);
			Assert.True(swing.rigidbody.velocity.y > 0);
		}
		else {
			SetColor(GroundRect.GroundColor.Blue);
			swing.transform.position = new Vector3(275, -900, -5);
		}
		GameHost.Wait(3f);
		Assert.Equal("", T.Errors());
		Assert.False(swing); // the old chameleon is gone
		Swing fresh = T.Find<Swing>();
		Assert.Equal(Swing.State.STATIONARY, fresh.GetState);
		Assert.Equal(new Vector2(-150, 30), (Vector2)fresh.transform.position);
		Assert.Equal(3, Star.numStars);
		Assert.Single(Object.FindObjectsOfType(typeof(Swing)));
	}
}
