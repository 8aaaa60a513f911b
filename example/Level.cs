// Level 0, as the engine would load it from the game's scene: a real object for every public field
// of the scripts, with blank placeholders for art and sound.
using System.Linq;
using UnityEngine;

public static class Level
{
	/// <summary>
	/// The new object is registered with Engine.objects by its constructor and placed at (x, y, 0)
	/// relative to parent; with no parent it is a root, and roots are what Engine clears before
	/// each rebuild.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = null)
	{
		var made = new GameObject(name);
		made.transform.parent = parent?.transform;
		made.transform.localPosition = new Vector3(x, y, 0);
		// A null tag keeps the constructor's "Untagged".
		made.tag = tag ?? made.tag;
		return made;
	}

	/// <summary>
	/// A MonoBehaviour joins Engine.scripts when attached, so the order of Add calls is the order
	/// in which scripts get Awake, Start and Update.
	/// </summary>
	static T Add<T>(GameObject target) where T : Component => (T)target.AddComponent(typeof(T));

	static UILabel Label(string name, GameObject parent, string text = "")
	{
		var label = Add<UILabel>(Make(name, parent));
		label.text = text;
		return label;
	}

	/// <summary>
	/// The clip carries only a name and keeps AudioClip's default length.
	/// </summary>
	static AudioClip Clip(string name) => new AudioClip { name = name };

	/// <summary>
	/// A root at (x, 0) holds the Animation, and its child "pinchos" 0.1 higher holds the collider
	/// and the "Pincho" tag.
	/// </summary>
	static GameObject Pincho(string name, float x)
	{
		var pincho = Make(name, null, x, 0);
		Add<Animation>(pincho);
		Add<Collider>(Make("pinchos", pincho, 0, 0.1f, "Pincho"));
		return pincho;
	}

	static GameObject Breakable(string name, GameObject parent, string tag, Transform fragments, ParticleSystem particles, bool click)
	{
		// The object sits 0.7 below its parent, or at world y -0.7 as a root, and carries a
		// collider, a rigidbody and a child named "object" besides its BreakableObject.
		var breakable = Make(name, parent, 0, -0.7f, tag);
		Add<Collider>(breakable);
		Add<Rigidbody>(breakable);
		Make("object", breakable);
		var script = Add<BreakableObject>(breakable);
		script.fragments = fragments;
		script.breakParticles = particles;
		script.mouseClickDestroy = click;
		script.waitForRemoveRigid = 1.5f;
		return breakable;
	}

	/// <summary>
	/// Engine.Load runs this once at start and again on every level reload, after removing the
	/// previous roots not kept by DontDestroyOnLoad, so it must build the whole level each time.
	/// </summary>
	public static void Build()
	{
		Add<Camera>(Make("Main Camera", tag: "MainCamera"));
		var bgm = Add<BGM>(Make("BGM"));
		bgm.mainBgm = Clip("BGM1");
		bgm.mainBgm2 = Clip("BGM2");
		bgm.mainBgm3 = Clip("BGM3");

		// Prefabs never run themselves: they live under an inactive root.
		var prefabs = Make("Prefabs");
		// Children of Prefabs are inactive in hierarchy, so Engine never wakes or updates their
		// scripts and Engine.Find prefers an active object of the same name; an Instantiate copy
		// is a root taking the child's own active flag, which is true, so copies do run.
		prefabs.SetActive(false);
		var fragments = Make("Fragments", prefabs);
		var pieces = Make("fragments", fragments);
		// The four pieces, each with a Rigidbody and a Collider, sit under Fragments/fragments,
		// and each breakable gets the Fragments transform.
		for (int i = 1; i <= 4; i++)
		{
			var piece = Make("Piece" + i, pieces);
			Add<Rigidbody>(piece);
			Add<Collider>(piece);
		}
		var particles = Add<ParticleSystem>(Make("BreakParticles", prefabs));
		var barrel = Breakable("Barrel", prefabs, "Barrel", fragments.transform, particles, false);
		var spinning = Make("Spinning", prefabs, 0, 0, "Spinning");
		Add<Collider>(spinning);
		Add<Spinning>(spinning);
		// This second, clickable Crate under Prefabs is what the respawner below gets as replace.
		var cratePrefab = Breakable("Crate", prefabs, "Untagged", fragments.transform, particles, true);

		// The hand is made before the menu, so its Start runs first.
		var handObj = Make("Hand", null, 0, -0.32f);
		Add<Collider>(handObj);
		Add<AudioSource>(handObj);
		var hand = Add<Charactor>(handObj);
		var menu = Add<MenuController>(Make("Menu"));

		var floor = Make("Floor", null, 0, -0.9f);
		Add<AudioSource>(floor).clip = Clip("Pain");
		Add<Floor>(floor);
		var coin = Make("Coin", null, 0, 0.5f);
		// Renderer.material is the first of its two materials, so Coin1 goes on slot 0.
		Add<Renderer>(coin).material.mainTexture = new Texture { name = "Coin1" };
		var spikes = Make("Spikes", null, 0, 0.1f);
		var chest = Make("Chest", null, 0, 0.5f);
		var chestTop = Make("ChestTop", chest, 0, 0.05f);
		Add<Renderer>(chestTop);
		// Being kinematic, the top is neither moved nor turned by its HingeJoint in Engine.Step
		// until some script clears isKinematic.
		Add<Rigidbody>(chestTop).isKinematic = true;
		Add<HingeJoint>(chestTop);
		var chestBottom = Make("ChestBottom", chest);
		Add<Renderer>(chestBottom);
		var saw = Make("Saw", null, 0, 0.72f, "Saw");
		Add<Collider>(saw);
		Add<BuzzSawBladeRotator>(Make("Blade", saw));
		// Order matters here: entries 4 and 5 are the two pinchos, which the hand picks out by
		// index just below.
		menu.gameSceneObjects = new[] { floor, coin, spikes, chest, Pincho("LeftPincho", -0.5f), Pincho("RightPincho", 0.5f), saw };

		hand.coin = coin;
		hand.leftPincho = menu.gameSceneObjects[4];
		hand.rightPincho = menu.gameSceneObjects[5];
		hand.saw = saw;
		hand.chestTopObj = chestTop;
		hand.chestBottomObj = chestBottom;
		// The four spikes sit under Spikes at local y 0.1 to 0.4; as Spikes is at y 0.1, Spike1 is
		// at world y 0.2 and Spike4 at 0.5.
		hand.spikes = Enumerable.Range(1, 4).Select(i => Make("Spike" + i, spikes, 0, i * 0.1f, "Spikes")).ToArray();
		foreach (var spike in hand.spikes)
		{
			Add<Collider>(spike);
			// Each spike starts inactive, with its collider already attached.
			spike.SetActive(false);
		}
		hand.barrel = barrel;
		hand.spinning = spinning;
		hand.handMesh = Make("HandMesh", handObj);
		hand.coins = Make("Coins", null, 0, 0.5f);
		hand.orb = Make("Orb", null, 0, 0.91f);
		hand.bloodParticle = Add<ParticleSystem>(Make("BloodParticle", handObj));
		var finalObj = Make("FinalObj", null, 0, 0.3f);
		hand.finalObj = finalObj;
		hand.finalObjRigidbody = Add<Rigidbody>(Make("FinalObj1", finalObj, -0.3f, 0, "FinalObj"));
		hand.finalObjRigidbody2 = Add<Rigidbody>(Make("FinalObj2", finalObj, 0.3f, 0, "FinalObj"));
		foreach (var body in new[] { hand.finalObjRigidbody, hand.finalObjRigidbody2 })
		{
			Add<Collider>(body.gameObject);
			// Both bodies are non-kinematic with an upward hinge axis, so every Engine.Step turns
			// them 3 degrees about y (90 degrees a second × 1/30 s).
			Add<HingeJoint>(body.gameObject).axis = Vector3.up;
		}
		hand.goldPlate = new Texture { name = "GoldPlate" };
		hand.goldRims = new Texture { name = "GoldRims" };
		hand.coinAudio = Clip("Coin");
		hand.damageAudio = Clip("Damage");
		hand.itemAudio = Clip("Item");
		hand.itemPickelAudio = Clip("ItemPickel");
		hand.itemEpicAudio = Clip("ItemEpic");
		hand.chestHitAudio = Clip("ChestHit");
		hand.orbGetAudio = Clip("OrbGet");
		hand.orbApearAudio = Clip("OrbApear");
		hand.gameOverAudio = Clip("GameOver");
		hand.barrelAudio = Clip("Barrel");
		hand.clearAudio = Clip("Clear");

		// The interface.
		var ui = Make("UI");
		menu.bg = Make("Background", ui);
		menu.title = Make("Title", ui, 0, 250);
		menu.title_en = Make("TitleEn", ui, 0, 250);
		var mainMenu = menu.mainMenuButtons = Make("MainMenuButtons", ui);
		menu.playButtonLabel = Label("PlayLabel", Make("PlayButton", mainMenu, 0, 0), "Stage Select");
		menu.collectionLabel = Label("CollectionLabel", Make("CollectionButton", mainMenu, 0, -80), "Collection");
		menu.gamecenterLabel = Label("RankingLabel", Make("RankingButton", mainMenu, 0, -160), "Ranking");
		menu.moreGamesButton = Make("MoreGamesButton", mainMenu, -100, -240);
		menu.moraGamesLabel = Label("MoreGamesLabel", menu.moreGamesButton, "More Games");
		menu.recommendButton = Make("RecommendButton", mainMenu, 100, -240);
		menu.recommendLabel = Label("RecommendLabel", menu.recommendButton, "Recommended");
		var stageButtons = menu.stageButtons = Make("StageButtons", ui, 1.5f, 0);
		// There are sixteen stage and score labels but fifteen locks: stage 1 has none, so locks[i
		// - 1] belongs to stage i + 1.
		menu.stageLabel = new UILabel[16];
		menu.highScoreLabel = new UILabel[16];
		menu.locks = new GameObject[15];
		for (int i = 0; i < 16; i++)
		{
			// The buttons form a 4 × 4 grid: (i % 4 − 1.5) × 100 gives x of −150, −50, 50 and 150,
			// and integer i / 4 sets rows at y 200, 100, 0 and −100, so stage 6 (i = 5) lands at
			// (−50, 100).
			var button = Make("Stage" + (i + 1) + "Button", stageButtons, (i % 4 - 1.5f) * 100, 200 - i / 4 * 100);
			menu.stageLabel[i] = Label("Stage" + (i + 1) + "Label", button);
			menu.highScoreLabel[i] = Label("Stage" + (i + 1) + "Score", button);
			if (i > 0)
				menu.locks[i - 1] = Make("Lock" + (i + 1), button);
		}
		menu.backButtonLabel = Label("BackLabel", Make("BackButton", stageButtons, 0, -250), "Back");
		// The menu button and its label are single objects shared by the menu and the hand.
		menu.menuButton = hand.menuButton = Make("MenuButton", ui, 180, 360);
		menu.menuLabel = hand.menuButtonLabel = Label("MenuLabel", menu.menuButton, "Menu");
		menu.lifeLabel = Label("LifeLabel", ui, "Life").gameObject;
		hand.sliderObj = Make("LifeSlider", ui, 0, 350);
		Add<UISlider>(hand.sliderObj);
		hand.stageLabel = Label("StageLabel", ui);
		hand.stageLabelObj = hand.stageLabel.gameObject;

		var clearPanel = hand.clearPanel = Make("ClearPanel", ui);
		hand.clearLabel = Label("ClearLabel", clearPanel);
		hand.scoreLabelObj = Label("ScoreLabel", clearPanel).gameObject;
		hand.nextStageButton = Make("NextStageButton", clearPanel, 0, -200);
		hand.nextStageButtonLabel = Label("NextStageLabel", hand.nextStageButton, "Next Stage");
		hand.recommendButton = Make("ClearRecommendButton", clearPanel, 0, -280);
		Label("Label", hand.recommendButton, "Recommended");
		hand.itemBase = Make("ItemBase", clearPanel);
		hand.itemSpriteObj = Make("ItemSprite", clearPanel);
		Add<UISprite>(hand.itemSpriteObj);
		hand.clearParticle = Make("ClearParticle", clearPanel);
		hand.flarePanelObj = Make("FlarePanel", clearPanel);

		var gameOverPanel = hand.gameOverPanel = Make("GameOverPanel", ui);
		gameOverPanel.transform.localScale = new Vector3(0, 0, 1);
		hand.gameOverMenuButton = Make("GameOverMenuButton", gameOverPanel, -100, -100);
		hand.gameOverMenuButtonLabel = Label("GameOverMenuLabel", hand.gameOverMenuButton, "Menu");
		hand.gameOverRetryButton = Make("GameOverRetryButton", gameOverPanel, 100, -100);
		hand.retryButtonLabel = Label("RetryLabel", hand.gameOverRetryButton, "Retry");

		// The collection panel waits above the screen until it slides in.
		var collection = menu.collectionPanelObj = hand.collectionPanelObj = Make("CollectionPanel", null, 0, 2.5f);
		// The collection panel is one object shared by the menu and the hand, and its Collection
		// gets an empty pickels array.
		Add<Collection>(collection).pickels = new GameObject[0];
		for (int i = 1; i <= 16; i++)
			Add<UISprite>(Make("Sprite (item" + i + ")", collection, (i - 1) % 4 * 0.25f - 0.375f, 0.5f - (i - 1) / 4 * 0.25f)).spriteName = "item" + i;
		hand.collectionLabel = Label("CollectionTitle", collection, "Collection");
		menu.collectionCloseLabel = Label("CollectionCloseLabel", Make("CloseButton", collection, 0, -0.6f), "Close");

		Add<ScreenScaler>(Make("ScreenScaler")).scaleObj = new[] { mainMenu.transform, stageButtons.transform };
		Add<rollingBall>(Make("Ball", null, 0, -0.6f)).gameObject.AddComponent(typeof(Rigidbody));
		var crate = Breakable("Crate", null, "Untagged", fragments.transform, particles, true);
		var respawner = Add<respawner>(Make("Respawner"));
		// This Crate is an active root, so Engine.Find("Crate") returns it rather than the
		// inactive prefab of the same name.
		respawner.target = crate.transform;
		respawner.replace = cratePrefab.transform;
	}
}
