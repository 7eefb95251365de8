using UnityEngine;

/// <summary>
/// The in-level prefabs: every piece a level file names ("LevelPieces/...") and the prefabs the
/// level scripts load or take in public fields, each built with just the components, children
/// and settings the scripts read.
/// </summary>
public static class LevelPieces
{
	// Layers and tags as the scripts test them.
	const int GROUND = 8, FLOWERS = 9, HARMFUL = 10, PLAYER = 11, PAINT = 13, UI = 14;

	static readonly GroundRect.GroundColor[] colors = {
		GroundRect.GroundColor.Green, GroundRect.GroundColor.Red, GroundRect.GroundColor.Blue,
		GroundRect.GroundColor.Yellow, GroundRect.GroundColor.Magenta
	};

	static readonly AnchorPoint.AnchorType[] anchorTypes = {
		AnchorPoint.AnchorType.SWING, AnchorPoint.AnchorType.LOTUS, AnchorPoint.AnchorType.FLING,
		AnchorPoint.AnchorType.HELICOPTER, AnchorPoint.AnchorType.PLUIS, AnchorPoint.AnchorType.OLD
	};

	public static void Register()
	{
		Engine.RegisterPrefab("LevelPieces/Camera", BuildCamera);
		Engine.RegisterPrefab("LevelPieces/Chameleon", BuildChameleon);
		Engine.RegisterPrefab("LevelPieces/Bug", BuildBug);
		Engine.RegisterPrefab("LevelPieces/Star", BuildStar);
		Engine.RegisterPrefab("LevelPieces/Steel", () => SpriteObject("Steel", 100, 20));
		Engine.RegisterPrefab("LevelPieces/Thorn", () => BuildThorn("Thorn", 0));
		Engine.RegisterPrefab("LevelPieces/ThornBot", () => BuildThorn("ThornBot", -10));
		Engine.RegisterPrefab("LevelPieces/ThornTop", () => BuildThorn("ThornTop", 10));
		Engine.RegisterPrefab("LevelPieces/Grass", () => SpriteObject("Grass", 146, 40));
		Engine.RegisterPrefab("LevelPieces/BigBush", () => BuildBush("BigBush", 188, 120));
		Engine.RegisterPrefab("LevelPieces/SmallBush", () => BuildBush("SmallBush", 94, 60));
		Engine.RegisterPrefab("LevelPieces/Cloud", BuildCloud);
		Engine.RegisterPrefab("LevelPieces/TutorialArrow", BuildTutorialArrow);
		Engine.RegisterPrefab("LevelPieces/Text", BuildText);
		Engine.RegisterPrefab("LevelPieces/Hint", BuildHint);
		Engine.RegisterPrefab("LevelPieces/SwingBall", BuildSwingBall);
		Engine.RegisterPrefab("LevelPieces/Parralax", BuildParralax);

		// Colour and flower type are not in the level line, so they are in the piece name, e.g.
		// GroundGreen, PaintRed, FlowerLotusBlue.
		foreach(GroundRect.GroundColor c in colors)
		{
			GroundRect.GroundColor color = c;
			Engine.RegisterPrefab("LevelPieces/Ground" + color, () => BuildGround(color));
			Engine.RegisterPrefab("LevelPieces/Paint" + color, () => BuildPaint(color));
			foreach(AnchorPoint.AnchorType t in anchorTypes)
			{
				AnchorPoint.AnchorType type = t;
				Engine.RegisterPrefab("LevelPieces/Flower" + TypeName(type) + color, () => BuildFlower(type, color));
			}
		}

		Engine.RegisterPrefab("Prefabs/ChamCursor", BuildChamCursor);
		Engine.RegisterPrefab("Prefabs/Arrows", BuildArrows);
		Engine.RegisterPrefab("Prefabs/WalkCursor", () => SpriteObject("WalkCursor", 48, 48));
		foreach(string p in new string[] { "Land", "Dust", "Doorn", "Petals" })
		{
			string particle = p;
			Engine.RegisterPrefab("Prefabs/Particles/" + particle, () => BuildParticle(particle));
		}
	}

	/// <summary>
	/// SWING gives "Swing", HELICOPTER "Helicopter".
	/// </summary>
	public static string TypeName(AnchorPoint.AnchorType type)
	{
		string n = type.ToString();
		return n.Substring(0, 1) + n.Substring(1).ToLower();
	}

	#region helpers
	static GameObject Child(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	static Material NewMaterial(string name)
	{
		Material mat = new Material(Shader.Find("Sprite"));
		mat.name = name;
		return mat;
	}

	/// <summary>
	/// A still sprite of the given size with its renderer.
	/// </summary>
	static Sprite AddSprite(GameObject go, float width, float height)
	{
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial(go.name);
		Sprite sprite = go.AddComponent<Sprite>();
		sprite.SetSize(width, height);
		return sprite;
	}

	static GameObject SpriteObject(string name, float width, float height)
	{
		GameObject go = new GameObject(name);
		AddSprite(go, width, height);
		return go;
	}

	/// <summary>
	/// An animated sprite; the animation order gives the indices the scripts test.
	/// </summary>
	static PackedSprite AddPackedSprite(GameObject go, float width, float height, params UVAnimation[] animations)
	{
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial(go.name);
		PackedSprite sprite = go.AddComponent<PackedSprite>();
		sprite.SetSize(width, height);
		sprite.animations = animations;
		sprite.defaultAnim = 0;
		sprite.playAnimOnStart = true;
		return sprite;
	}

	/// <summary>
	/// A non-looping animation hands back to the default one when it ends, unless hold is set.
	/// </summary>
	static UVAnimation Anim(string name, int frames, bool loop, bool hold = false, float fps = 30)
	{
		UVAnimation anim = new UVAnimation();
		anim.name = name;
		anim.frameCount = frames;
		anim.loop = loop;
		anim.holdLastFrame = hold;
		anim.framerate = fps;
		return anim;
	}

	static BoxCollider AddBox(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static SphereCollider AddSphere(GameObject go, float radius, bool trigger)
	{
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.isTrigger = trigger;
		return sphere;
	}

	/// <summary>
	/// A line mesh (tongue, bug slime): bottom corners on the root, top corners on the tip, which
	/// starts one unit up so the tip direction is known at length zero.
	/// </summary>
	static void SetLineCorners(RenderableLine line, float halfWidth)
	{
		GameObject go = line.gameObject;
		line.botLeft = Child("BotLeft", go, new Vector3(-halfWidth, 0, 0)).transform;
		line.botRight = Child("BotRight", go, new Vector3(halfWidth, 0, 0)).transform;
		GameObject tip = Child("Tip", go, Vector3.up);
		line.Tip = tip.transform;
		line.topLeft = Child("TopLeft", tip, new Vector3(-halfWidth, 0, 0)).transform;
		line.topRight = Child("TopRight", tip, new Vector3(halfWidth, 0, 0)).transform;
		line.GetComponent<MeshRenderer>().sharedMaterial = NewMaterial(go.name);
	}

	static GameObject BuildParticle(string name)
	{
		GameObject go = new GameObject(name + "Particle");
		go.AddComponent<ParticleSystem>();
		go.AddComponent<ParticleSystemRenderer>().sharedMaterial = NewMaterial(name);
		return go;
	}

	static ParticleSystem LoadParticle(string name)
	{
		return (Resources.Load("Prefabs/Particles/" + name) as GameObject).GetComponent<ParticleSystem>();
	}
	#endregion

	#region player
	static GameObject BuildChameleon()
	{
		GameObject root = new GameObject("Chameleon");
		// Swing applies the gravity itself.
		root.AddComponent<Rigidbody>().useGravity = false;
		root.AddComponent<AudioSource>();

		// The body sprite comes first: Swing and Chameleon take the first PackedSprite and Renderer
		// below the root. Indices 0 (Idle), 2, 8 (Fall) and 12 (Roll) are tested by Swing; Lick
		// and Lowshot show the tongue on frame 10, Airshot on frame 3.
		GameObject body = Child("Sprite", root, Vector3.zero);
		PackedSprite sprite = AddPackedSprite(body, 128, 128,
			Anim("Idle", 8, true, false, 12),
			Anim("Walk", 8, true),
			Anim("Squint", 6, false),
			Anim("Lick", 14, false),
			Anim("Lowshot", 14, false),
			Anim("Airshot", 6, false),
			Anim("Hang", 4, true),
			Anim("Jump", 6, false, true),
			Anim("Fall", 4, true),
			Anim("Land", 6, false),
			Anim("LandNoHop", 4, false),
			Anim("Curious", 12, false, false, 24),
			Anim("Roll", 8, false, true),
			Anim("Munchin", 12, false));
		// Chameleon reads the texture's pixels on older graphics devices.
		body.renderer.sharedMaterial.SetTexture("_MainTex", new Texture2D(1, 1));

		GameObject tongueObject = Child("Tongue", root, new Vector3(0, 10, -1));
		Tongue tongue = tongueObject.AddComponent<Tongue>();
		SetLineCorners(tongue, 6);

		// The player's collider sits on a child: Thorn looks up Swing on the collider's parent.
		GameObject hitBox = Child("Collider", root, Vector3.zero);
		hitBox.layer = PLAYER;
		hitBox.tag = "Player";
		AddBox(hitBox, new Vector3(60, 60, 60), false);

		GameObject trailObject = Child("Trail", root, Vector3.zero);
		trailObject.AddComponent<MeshFilter>();
		trailObject.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial("Trail");
		TronTrail trail = trailObject.AddComponent<TronTrail>();
		trail.alwaysUp = true;
		trail.startHeight = 30;
		trail.endHeight = 2;
		trail.time = 0.5f;
		trail.minDistance = 5;

		ParticleSystem walkParticle = Child("WalkParticle", root, new Vector3(-30, -25, 0)).AddComponent<ParticleSystem>();
		ParticleSystem rollParticle = Child("RollParticle", root, new Vector3(-30, -25, 0)).AddComponent<ParticleSystem>();
		AudioSource voice = Child("Voice", root, Vector3.zero).AddComponent<AudioSource>();

		root.AddComponent<Chameleon>();
		Swing swing = root.AddComponent<Swing>();
		swing.trail = trail;
		swing.voice = voice;
		swing.walkParticle = walkParticle;
		swing.rollParticle = rollParticle;
		swing.LandParticle = LoadParticle("Land");
		swing.DustParticle = LoadParticle("Dust");
		swing.DoornParticle = LoadParticle("Doorn");
		swing.walkObject = Resources.Load("Prefabs/WalkCursor");

		// The rope pulls the tongue root to RADIUS (160) from the anchor. It stays off until Swing
		// enables it on a flower.
		RopeSim rope = root.AddComponent<RopeSim>();
		rope.myTransform = tongueObject.transform;
		rope.maxDistance = 160;
		rope.enabled = false;
		return root;
	}

	static GameObject BuildCamera()
	{
		GameObject root = new GameObject("Camera");
		root.tag = "MainCamera";
		Camera cam = root.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 384;
		root.AddComponent<CameraFollow>();
		root.AddComponent<CameraScale>();

		// CameraFollow shows the cloud only in the mystic theme; it drifts across the view.
		GameObject cloud = Child("Cloud", root, new Vector3(0, 250, 400));
		AddSprite(cloud, 256, 128);
		cloud.AddComponent<ScrollAround>().moveSpeed = 10;

		// The sky CameraFollow looks up among the camera's children, far behind: a view-sized sprite
		// that ScaleWithCameraSky keeps covering the view as the camera zooms.
		GameObject sky = Child("Sky", root, new Vector3(0, 0, 900));
		AddSprite(sky, 1024, 768);
		sky.AddComponent<ScaleWithCameraSky>();
		return root;
	}

	static GameObject BuildChamCursor()
	{
		GameObject root = new GameObject("ChamCursor");
		ChamCursor cursor = root.AddComponent<ChamCursor>();

		GameObject tongueCursor = Child("TongueCursor", root, Vector3.zero);
		TongueCursor spinner = tongueCursor.AddComponent<TongueCursor>();
		spinner.sprite1 = Child("Sprite1", tongueCursor, Vector3.zero).transform;
		spinner.sprite2 = Child("Sprite2", tongueCursor, Vector3.zero).transform;
		spinner.sprite3 = Child("Sprite3", tongueCursor, Vector3.zero).transform;
		foreach(Transform t in new Transform[] { spinner.sprite1, spinner.sprite2, spinner.sprite3 })
			AddSprite(t.gameObject, 32, 32);

		cursor.TongueObject = tongueCursor;
		cursor.NoAction = Child("NoAction", root, Vector3.zero);
		AddSprite(cursor.NoAction, 64, 64);
		cursor.Walk = Child("Walk", root, Vector3.zero);
		AddSprite(cursor.Walk, 64, 64);
		cursor.Launch = Child("Launch", root, Vector3.zero);
		AddSprite(cursor.Launch, 64, 64);
		return root;
	}

	/// <summary>
	/// The level overview's edge arrows, pinned to the UI camera's screen edges.
	/// </summary>
	static GameObject BuildArrows()
	{
		GameObject root = new GameObject("Arrows");
		root.layer = UI;
		string[] names = { "LeftArrow", "RightArrow", "TopArrow", "BottomArrow" };
		AttachToCamera.Attachment[] sides = { AttachToCamera.Attachment.LEFT, AttachToCamera.Attachment.RIGHT,
			AttachToCamera.Attachment.TOP, AttachToCamera.Attachment.BOTTOM };
		for(int i = 0; i < names.Length; i++)
		{
			GameObject arrow = Child(names[i], root, Vector3.zero);
			arrow.layer = UI;
			AddSprite(arrow, 64, 64);
			arrow.AddComponent<AttachToCamera>().side = sides[i];
		}
		return root;
	}
	#endregion

	#region pieces
	static GameObject BuildGround(GroundRect.GroundColor color)
	{
		GameObject root = new GameObject("Ground");
		root.layer = GROUND;
		// One unit of scale is 100 world units; GroundRect bakes the scale into mesh and collider.
		AddBox(root, new Vector3(100, 100, 100), false);
		GroundRect ground = root.AddComponent<GroundRect>();
		root.renderer.sharedMaterial = NewMaterial("Ground");
		ground.color = color;
		ground.Grass = Resources.Load("LevelPieces/Grass");
		ground.BigBrush = Resources.Load("LevelPieces/BigBush");
		ground.SmallBrush = Resources.Load("LevelPieces/SmallBush");
		// The edge strips and corners that GroundRect builds and places; the strips draw the ground's material.
		ground.left = Edge("Left", root);
		ground.bottom = Edge("Bottom", root);
		ground.right = Edge("Right", root);
		ground.leftCorner = Child("LeftCorner", root, Vector3.zero);
		AddSprite(ground.leftCorner, 64, 64);
		ground.rightCorner = Child("RightCorner", root, Vector3.zero);
		AddSprite(ground.rightCorner, 64, 64);
		return root;
	}

	static GameObject Edge(string name, GameObject ground)
	{
		GameObject go = Child(name, ground, Vector3.zero);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().sharedMaterial = ground.renderer.sharedMaterial;
		return go;
	}

	static GameObject BuildFlower(AnchorPoint.AnchorType type, GroundRect.GroundColor color)
	{
		GameObject root = new GameObject("Flower" + TypeName(type));
		root.layer = FLOWERS;
		// CameraFollow takes every collider on the flower layer as a SphereCollider.
		AddSphere(root, 50, false);
		AnchorPoint anchor = root.AddComponent<AnchorPoint>();
		anchor.type = type;
		anchor.color = color;
		anchor.particleResource = Resources.Load("Prefabs/Particles/Petals");

		anchor.Flower = Child("Flower", root, Vector3.zero);
		AddSprite(anchor.Flower, 100, 100);
		Animation anim = anchor.Flower.AddComponent<Animation>();
		anim.playAutomatically = false;
		AddClip(anim, "Open", 0.3f);
		AddClip(anim, "OpenIdle", 0.1f);
		AddClip(anim, "Close", 0.3f);
		AddClip(anim, "CloseIdle", 0.1f);

		// Colour overlays, one shown by AnchorPoint.
		anchor.Red = Overlay("Red", root);
		anchor.Blue = Overlay("Blue", root);
		anchor.Yellow = Overlay("Yellow", root);
		anchor.Green = Overlay("Green", root);
		anchor.Purple = Overlay("Purple", root);

		if(type == AnchorPoint.AnchorType.FLING)
		{
			anchor.Cannon = Child("Cannon", root, Vector3.zero);
			AddSprite(anchor.Cannon, 100, 100);
		}
		if(type == AnchorPoint.AnchorType.HELICOPTER)
		{
			anchor.Flying = Child("Flying", root, Vector3.zero);
			AddSprite(anchor.Flying, 100, 100);
		}
		return root;
	}

	static GameObject Overlay(string name, GameObject root)
	{
		GameObject go = Child(name, root, -Vector3.forward);
		AddSprite(go, 100, 100);
		return go;
	}

	static void AddClip(Animation anim, string name, float length)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		anim.AddClip(clip, name);
	}

	static GameObject BuildPaint(GroundRect.GroundColor color)
	{
		GameObject root = new GameObject("Paint");
		root.layer = PAINT;
		AddSphere(root, 40, false);
		AddSprite(root, 64, 64);
		root.AddComponent<Paint>().color = color;
		// The paint blob spins half a turn a second; nothing else turns it.
		root.AddComponent<Rotate>();
		return root;
	}

	static GameObject BuildStar()
	{
		GameObject root = new GameObject("Star");
		AddSphere(root, 40, true);
		AddPackedSprite(root, 64, 64, Anim("Spin", 8, true, false, 24));
		root.AddComponent<AudioSource>();
		root.AddComponent<Star>();
		return root;
	}

	/// <summary>
	/// The bug, tagged "Bug" and kept off the flower and paint layers, which the tongue raycast
	/// reads as anchors or paint. Sprite animations: 0 Idle, 1 Shine, 2 Hang, 3 Hang_Shine.
	/// </summary>
	static GameObject BuildBug()
	{
		GameObject root = new GameObject("Bug");
		root.tag = "Bug";
		// Pull moves it by velocity, with no gravity.
		root.AddComponent<Rigidbody>().useGravity = false;
		AddSphere(root, 35, false);
		BugSpawn bug = root.AddComponent<BugSpawn>();

		GameObject body = Child("Sprite", root, Vector3.zero);
		AddPackedSprite(body, 80, 80,
			Anim("Idle", 8, true, false, 24),
			Anim("Shine", 8, false, false, 24),
			Anim("Hang", 8, true, false, 24),
			Anim("Hang_Shine", 8, false, false, 24));

		GameObject slime = Child("Slime", root, Vector3.zero);
		SetLineCorners(slime.AddComponent<RenderableLine>(), 4);

		GameObject slimeBase = Child("SlimeBase", root, Vector3.zero);
		AddSprite(slimeBase, 32, 32);
		bug.slimeBaseSprite = slimeBase.transform;
		return root;
	}

	/// <summary>
	/// A row of thorns; touching it kills. offsetY moves the hit box toward the points.
	/// </summary>
	static GameObject BuildThorn(string name, float offsetY)
	{
		GameObject root = new GameObject(name);
		root.layer = HARMFUL;
		AddSprite(root, 100, 50);
		AddBox(root, new Vector3(90, 40, 100), true).center = new Vector3(0, offsetY, 0);
		root.AddComponent<Thorn>();
		return root;
	}

	static GameObject BuildBush(string name, float width, float height)
	{
		GameObject root = SpriteObject(name, width, height);
		root.AddComponent<FixBushes>();
		return root;
	}

	static GameObject BuildCloud()
	{
		GameObject root = SpriteObject("Cloud", 256, 128);
		root.AddComponent<ScrollAround>().randomMoveSpeed = true;
		return root;
	}

	static GameObject BuildTutorialArrow()
	{
		GameObject root = SpriteObject("TutorialArrow", 64, 64);
		root.AddComponent<TutorialArrow>();
		return root;
	}

	static GameObject BuildText()
	{
		GameObject root = new GameObject("Text");
		root.AddComponent<TextSprite>();
		// A tutorial text: shown for a while, then faded out.
		root.AddComponent<FadeTextsprite>();
		return root;
	}

	/// <summary>
	/// A hint sprite shown (or hidden) once the player enters the trigger box; the level line sets
	/// the box. The sprite and its FadeSprite sit on the root, where EnableOnTrigger and FadeSprite
	/// look them up, so a hint shown on entry fades.
	/// </summary>
	static GameObject BuildHint()
	{
		GameObject root = new GameObject("Hint");
		AddBox(root, new Vector3(200, 200, 200), true);
		root.AddComponent<EnableOnTrigger>();
		AddSprite(root, 128, 64);
		root.AddComponent<FadeSprite>();
		return root;
	}

	/// <summary>
	/// A ball swinging under the child "Anchor", which the level line offsets.
	/// </summary>
	static GameObject BuildSwingBall()
	{
		GameObject root = new GameObject("SwingBall");
		SwingBall swingBall = root.AddComponent<SwingBall>();
		swingBall.root = root.transform;
		Child("Anchor", root, Vector3.up * 150);
		GameObject ball = Child("Ball", root, Vector3.zero);
		AddSprite(ball, 64, 64);
		ball.AddComponent<SwingFromAnchor>();
		return root;
	}

	static GameObject BuildParralax()
	{
		GameObject root = SpriteObject("Parralax", 512, 256);
		root.AddComponent<Parralax>();
		return root;
	}
	#endregion
}
