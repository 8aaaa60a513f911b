/*
 * Runs one stage of a timed grab game from the hand object this component sits on. Start reads the
 * stage number and a reload flag from PlayerPrefs and switches on that stage's hazards: moving
 * spikes, a swinging chest lid, timed barrel and spinner spawns, saws and a final hinged object.
 * Update turns a touch release into a grab that freezes the hazards, raises the hand, then lowers
 * it with HandDone as the tween callback to score the grab. OnTriggerEnter cuts the cycle short
 * with damage taken from the health slider, and DamageDone re-arms it. The flags state,
 * handRelease, doneFlag, damageFlag and isSafe decide which step runs next, and a clear runs
 * StageClear, FlarePrepare and FlareDone in turn.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Charactor : MonoBehaviour
{
	/// <summary>
	/// Read from PlayerPrefs "Stage" in Start; it picks the hazard setup and forms every per-stage
	/// key and sprite name, e.g. "Item5" and "item5" for stage 5.
	/// </summary>
	private int stage;
	[NonSerialized]
	public static bool touchRelease;
	/// <summary>
	/// Master gate for Update. It is true only when PlayerPrefs "reload" is 1 at Start, and it goes
	/// false on a clear or a game over, after which Update does nothing.
	/// </summary>
	private bool state;
	/// <summary>
	/// True from the touch release that starts a grab until 0.5 s into HandDone, so a second
	/// release cannot start an overlapping grab.
	/// </summary>
	private bool handRelease;
	/// <summary>
	/// Seconds the hand has spent rising in the current grab; the return move starts once it passes
	/// 0.4. HandDone and DamageDone reset it.
	/// </summary>
	private float timer;
	/// <summary>
	/// Set when the return tween is launched so Update does not relaunch it every frame; it is
	/// cleared together with handRelease at the end of HandDone.
	/// </summary>
	private bool doneFlag;
	public GameObject coins;
	public AudioClip coinAudio;
	public AudioClip damageAudio;
	public AudioClip itemAudio;
	public AudioClip itemPickelAudio;
	public AudioClip itemEpicAudio;
	public AudioClip chestHitAudio;
	public AudioClip orbGetAudio;
	public AudioClip orbApearAudio;
	public AudioClip gameOverAudio;
	public AudioClip barrelAudio;
	public AudioClip clearAudio;
	/// <summary>
	/// Count of safe grabs, kept as a float and compared with clearCount. It also names the next
	/// coin texture: after the 3rd grab "Coin4" is loaded.
	/// </summary>
	private float getCount;
	public GameObject coin;
	private Texture coinTexture;
	public GameObject leftPincho;
	public GameObject rightPincho;
	/// <summary>
	/// Set by a hazard or barrel hit. While it is true, Update skips spawning and input, and
	/// DamageDone clears it.
	/// </summary>
	private bool damageFlag;
	public ParticleSystem bloodParticle;
	public GameObject stageLabelObj;
	public UILabel stageLabel;
	/// <summary>
	/// Safe grabs needed to finish the coin phase; Start sets it to 12.
	/// </summary>
	private float clearCount;
	public GameObject sliderObj;
	/// <summary>
	/// Health bar: sliderValue starts at 1 and each hit subtracts from it, with zero or below
	/// ending the run. FlareDone also turns the value left into the item drop chance.
	/// </summary>
	private UISlider slider;
	private int collectCount;
	public GameObject orb;
	/// <summary>
	/// True once the orb is out; from then on a safe grab clears the stage instead of counting a
	/// coin.
	/// </summary>
	private bool isFinal;
	public GameObject clearPanel;
	public GameObject clearParticle;
	public GameObject flarePanelObj;
	public GameObject itemSpriteObj;
	public GameObject handMesh;
	public UILabel clearLabel;
	public GameObject gameOverPanel;
	public GameObject gameOverMenuButton;
	public GameObject gameOverRetryButton;
	/// <summary>
	/// Outcome of the current grab. It is reset to true when a grab starts and set false by a
	/// hazard hit or a closed chest, and HandDone reads it to score.
	/// </summary>
	private bool isSafe = true;
	public GameObject[] spikes;
	public GameObject chestTopObj;
	public GameObject chestBottomObj;
	private Rigidbody chestTopRigidbody;
	private HingeJoint chestTopHingeJoint;
	private bool isChest;
	/// <summary>
	/// Playback speed for the "Up Down" animations, chosen in Start and restored after each freeze.
	/// On stages 12 and 13 none of Start's branches sets it, so it stays 0.
	/// </summary>
	private float pinchoSpeed;
	public GameObject barrel;
	private bool goBarrel;
	/// <summary>
	/// Countdown in seconds to the next barrel. It starts at 5, so the first barrel comes about 5 s
	/// in, and each spawn refills it.
	/// </summary>
	private float barrelTimer;
	private float barrelMaxTime;
	private bool isBarrelStage;
	public GameObject spinning;
	private bool goSpinning;
	/// <summary>
	/// Countdown to the next spinner, starting at 7 s and refilled the same way as barrelTimer.
	/// </summary>
	private float spinningTimer;
	private float spinningMaxTime;
	private bool isSpinningStage;
	public GameObject saw;
	private bool isSawStage;
	private bool isSaw2;
	private GameObject sawClone;
	public GameObject itemBase;
	public GameObject scoreLabelObj;
	private UILabel scoreLabel;
	public GameObject collectionPanelObj;
	public GameObject menuButton;
	public UILabel menuButtonLabel;
	public GameObject nextStageButton;
	public UILabel nextStageButtonLabel;
	public UILabel retryButtonLabel;
	public UILabel gameOverMenuButtonLabel;
	public UILabel collectionLabel;
	/// <summary>
	/// Seconds counted while Update runs; StageClear rounds it and compares it with the stored best
	/// time.
	/// </summary>
	private float gameTimer;
	public GameObject finalObj;
	public Rigidbody finalObjRigidbody;
	public Rigidbody finalObjRigidbody2;
	public Texture goldPlate;
	public Texture goldRims;
	public GameObject recommendButton;
	/// <summary>
	/// True when PlayerPrefs already marked this stage as cleared before this run; on Japanese
	/// systems it swaps the next-stage button for the recommend button.
	/// </summary>
	private bool isCleared;

	public virtual IEnumerator Start()
	{
		orb.SetActive(false);
		clearPanel.SetActive(false);
		clearParticle.SetActive(false);
		flarePanelObj.SetActive(false);
		gameOverPanel.SetActive(false);
		scoreLabel = (UILabel)scoreLabelObj.GetComponent("UILabel");
		scoreLabelObj.SetActive(false);
		saw.SetActive(false);
		finalObj.SetActive(false);
		recommendButton.SetActive(false);
		handRelease = false;
		timer = 0f;
		coins.SetActive(false);
		doneFlag = false;
		getCount = 0f;
		damageFlag = false;
		isFinal = false;
		isChest = false;
		goBarrel = false;
		barrelTimer = 5f;
		isBarrelStage = false;
		spinningTimer = 7f;
		isSpinningStage = false;
		gameTimer = 0f;
		isSawStage = false;
		isSaw2 = false;
		isCleared = false;
		state = false;
		// Without the reload flag the coroutine stops here. state stays false, so Update is inert,
		// and slider, stage, the chest components and the stage setup below are never filled in.
		if (PlayerPrefs.GetInt("reload", 0) == 1)
		{
			state = true;
		}
		else
		{
			stageLabel.text = string.Empty;
			sliderObj.SetActive(false);
			yield break;
		}
		slider = (UISlider)sliderObj.GetComponent("UISlider");
		slider.sliderValue = 1f;
		stage = PlayerPrefs.GetInt("Stage", 0);
		stageLabel = (UILabel)stageLabelObj.GetComponent("UILabel");
		// The comparison is against the enum name of the system language; on any other language
		// only the stage label is set and the button labels keep their scene text.
		if (Application.systemLanguage.ToString() == "Japanese")
		{
			menuButtonLabel.text = "メニュー";
			nextStageButtonLabel.text = "次のステージ";
			retryButtonLabel.text = "リトライ";
			gameOverMenuButtonLabel.text = "メニュー";
			stageLabel.text = "ステージ : " + stage;
			collectionLabel.text = "コレクション";
			UILabel recommendButtonLabel = (UILabel)recommendButton.transform.FindChild("Label").GetComponent("UILabel");
			recommendButtonLabel.text = "おすすめアプリ";
		}
		else
		{
			stageLabel.text = "Stage : " + stage;
		}
		clearCount = 12f;
		chestTopRigidbody = (Rigidbody)chestTopObj.GetComponent("Rigidbody");
		chestTopHingeJoint = (HingeJoint)chestTopObj.GetComponent("HingeJoint");
		// Puts spikes 0 and 2 at x -0.4 and spikes 1 and 3 at x 0.4, so each pingPong tween below
		// sweeps its spike from its own side to the opposite one and back.
		Vector3 spikePosition = spikes[0].transform.position;
		spikePosition.x = -0.4f;
		spikes[0].transform.position = spikePosition;
		spikePosition = spikes[1].transform.position;
		spikePosition.x = 0.4f;
		spikes[1].transform.position = spikePosition;
		spikePosition = spikes[2].transform.position;
		spikePosition.x = -0.4f;
		spikes[2].transform.position = spikePosition;
		spikePosition = spikes[3].transform.position;
		spikePosition.x = 0.4f;
		spikes[3].transform.position = spikePosition;
		// Stage table. The chest lid is on for 3, 5, 7, 9, 11, 14 and 16, two spikes for 4 and 5,
		// and all four spikes for 6 to 11. Barrels come on 8 to 11 and 15, spinners on 10, 11 and
		// 15, and saws on 12 to 15, doubled on 13 to 15. Stage 1 leaves the spikes as the scene
		// set them, while stage 2 and any number not listed switch all four off.
		if (stage == 1)
		{
		}
		else if (stage == 3)
		{
			isChest = true;
		}
		else if (stage == 4)
		{
			spikes[0].SetActive(true);
			spikes[1].SetActive(true);
			// The two spikes get different loop times, 2.4 s and 2.2 s, so their positions drift
			// apart on each pass instead of moving in step.
			iTween.MoveTo(spikes[0], iTween.Hash("x", 0.4f, "time", 2.4f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[1], iTween.Hash("x", -0.4f, "time", 2.2f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
		}
		else if (stage == 5)
		{
			isChest = true;
			spikes[0].SetActive(true);
			spikes[1].SetActive(true);
			iTween.MoveTo(spikes[0], iTween.Hash("x", 0.4f, "time", 2.4f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[1], iTween.Hash("x", -0.4f, "time", 2.2f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
		}
		else if (stage == 6)
		{
			spikes[0].SetActive(true);
			spikes[1].SetActive(true);
			spikes[2].SetActive(true);
			spikes[3].SetActive(true);
			iTween.MoveTo(spikes[0], iTween.Hash("x", 0.4f, "time", 2.4f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[1], iTween.Hash("x", -0.4f, "time", 2.2f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[2], iTween.Hash("x", 0.4f, "time", 2.3f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[3], iTween.Hash("x", -0.4f, "time", 2.5f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
		}
		else if (stage == 7)
		{
			isChest = true;
			spikes[0].SetActive(true);
			spikes[1].SetActive(true);
			spikes[2].SetActive(true);
			spikes[3].SetActive(true);
			iTween.MoveTo(spikes[0], iTween.Hash("x", 0.4f, "time", 2.4f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[1], iTween.Hash("x", -0.4f, "time", 2.2f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[2], iTween.Hash("x", 0.4f, "time", 2.3f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[3], iTween.Hash("x", -0.4f, "time", 2.7f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
		}
		else if (stage == 8)
		{
			isBarrelStage = true;
			goBarrel = true;
			// A barrel arrives about 5 s in, then the next one every 9 to 10 s on this stage.
			barrelMaxTime = 10f;
			spikes[0].SetActive(true);
			spikes[1].SetActive(true);
			spikes[2].SetActive(true);
			spikes[3].SetActive(true);
			iTween.MoveTo(spikes[0], iTween.Hash("x", 0.4f, "time", 2.4f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[1], iTween.Hash("x", -0.4f, "time", 2.2f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[2], iTween.Hash("x", 0.4f, "time", 2.3f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[3], iTween.Hash("x", -0.4f, "time", 2.7f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
		}
		else if (stage == 9)
		{
			isChest = true;
			isBarrelStage = true;
			goBarrel = true;
			barrelMaxTime = 8f;
			spikes[0].SetActive(true);
			spikes[1].SetActive(true);
			spikes[2].SetActive(true);
			spikes[3].SetActive(true);
			iTween.MoveTo(spikes[0], iTween.Hash("x", 0.4f, "time", 2.4f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[1], iTween.Hash("x", -0.4f, "time", 2.2f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[2], iTween.Hash("x", 0.4f, "time", 2.3f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[3], iTween.Hash("x", -0.4f, "time", 2.7f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
		}
		else if (stage == 10)
		{
			isBarrelStage = true;
			goBarrel = true;
			isSpinningStage = true;
			goSpinning = true;
			barrelMaxTime = 8f;
			spinningMaxTime = 10f;
			spikes[0].SetActive(true);
			spikes[1].SetActive(true);
			spikes[2].SetActive(true);
			spikes[3].SetActive(true);
			iTween.MoveTo(spikes[0], iTween.Hash("x", 0.4f, "time", 2.4f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[1], iTween.Hash("x", -0.4f, "time", 2.2f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[2], iTween.Hash("x", 0.4f, "time", 2.3f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[3], iTween.Hash("x", -0.4f, "time", 2.7f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
		}
		else if (stage == 11)
		{
			isChest = true;
			isBarrelStage = true;
			goBarrel = true;
			isSpinningStage = true;
			goSpinning = true;
			barrelMaxTime = 8f;
			spinningMaxTime = 10f;
			spikes[0].SetActive(true);
			spikes[1].SetActive(true);
			spikes[2].SetActive(true);
			spikes[3].SetActive(true);
			iTween.MoveTo(spikes[0], iTween.Hash("x", 0.4f, "time", 2.4f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[1], iTween.Hash("x", -0.4f, "time", 2.2f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[2], iTween.Hash("x", 0.4f, "time", 2.3f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
			iTween.MoveTo(spikes[3], iTween.Hash("x", -0.4f, "time", 2.7f, "islocal", true, "loopType", "pingPong", "easetype", "linear"));
		}
		else if (stage == 12)
		{
			isSawStage = true;
			// The single saw on stage 12 is raised to local y 0.58 before its sweep starts below.
			Vector3 sawPosition = saw.transform.localPosition;
			sawPosition.y = 0.58f;
			saw.transform.localPosition = sawPosition;
		}
		else if (stage == 13)
		{
			isSawStage = true;
			isSaw2 = true;
		}
		else if (stage == 14)
		{
			isChest = true;
			isSawStage = true;
			isSaw2 = true;
		}
		else if (stage == 15)
		{
			isBarrelStage = true;
			goBarrel = true;
			isSpinningStage = true;
			goSpinning = true;
			barrelMaxTime = 8f;
			spinningMaxTime = 10f;
			isSawStage = true;
			isSaw2 = true;
		}
		else if (stage == 16)
		{
			// Stage 16 uses the gold textures on both chest parts, shows the final hinged object
			// and hides both pinchos.
			chestTopObj.renderer.materials[0].mainTexture = goldPlate;
			chestTopObj.renderer.materials[1].mainTexture = goldRims;
			chestBottomObj.renderer.materials[0].mainTexture = goldPlate;
			chestBottomObj.renderer.materials[1].mainTexture = goldRims;
			isChest = true;
			finalObj.SetActive(true);
			leftPincho.SetActive(false);
			rightPincho.SetActive(false);
		}
		else
		{
			spikes[0].SetActive(false);
			spikes[1].SetActive(false);
			spikes[2].SetActive(false);
			spikes[3].SetActive(false);
		}
		// Chest stages drop kinematic on the lid so the hinge physics can swing it; Update then
		// keeps the swing going.
		if (isChest)
		{
			chestTopRigidbody.isKinematic = false;
		}
		// Two saws move in opposite directions. The clone starts at x -0.47 heading to 0.47 over
		// 2.2 s, while the original heads to -0.47 over 2 s, so they cross at different points on
		// each pass.
		if (isSaw2)
		{
			sawClone = (GameObject)UnityEngine.Object.Instantiate(saw, new Vector3(-0.47f, 0.72f, -0.18f), saw.transform.rotation);
			sawClone.SetActive(true);
			iTween.MoveTo(sawClone, iTween.Hash("x", 0.47f, "time", 2.2f, "loopType", "pingpong", "islocal", true, "easetype", "linear"));
			iTween.MoveTo(saw, iTween.Hash("x", -0.47f, "time", 2f, "loopType", "pingpong", "islocal", true, "easetype", "linear"));
		}
		else if (isSawStage)
		{
			iTween.MoveTo(saw, iTween.Hash("x", -0.47f, "time", 1f, "loopType", "pingpong", "islocal", true, "easetype", "linear"));
		}
		// Stages 14 and 15 run the pinchos at speed 1.5, and the other stages above 3 without saws
		// run them at 0.8, with the right pincho starting 0.1 s before the left. Stages 1 to 3
		// start both together at 3, 4 and 4. Stages 12 and 13 never start them.
		if (stage == 14 || stage == 15)
		{
			pinchoSpeed = 1.5f;
			rightPincho.animation["Up Down"].speed = pinchoSpeed;
			rightPincho.animation.Play();
			yield return new WaitForSeconds(0.1f);
			leftPincho.animation["Up Down"].speed = pinchoSpeed;
			leftPincho.animation.Play();
		}
		else if (stage > 3 && !isSawStage)
		{
			pinchoSpeed = 0.8f;
			rightPincho.animation["Up Down"].speed = pinchoSpeed;
			rightPincho.animation.Play();
			yield return new WaitForSeconds(0.1f);
			leftPincho.animation["Up Down"].speed = pinchoSpeed;
			leftPincho.animation.Play();
		}
		else if (!isSawStage)
		{
			if (stage == 1)
			{
				pinchoSpeed = 3f;
			}
			else if (stage == 2)
			{
				pinchoSpeed = 4f;
			}
			else if (stage == 3)
			{
				pinchoSpeed = 4f;
			}
			leftPincho.animation["Up Down"].speed = pinchoSpeed;
			rightPincho.animation["Up Down"].speed = pinchoSpeed;
			leftPincho.animation.Play();
			rightPincho.animation.Play();
		}
		coinTexture = coin.renderer.material.mainTexture;
	}

	public virtual void Update()
	{
		if (!state)
		{
			return;
		}
		gameTimer += Time.deltaTime;
		// rotation.x is the quaternion component, not degrees. When it passes below -0.122 or
		// above 0.3 the hinge axis is flipped, so the lid keeps swinging back and forth between
		// those two limits. Kinematic is set on and back off around the axis change.
		if (isChest)
		{
			if (chestTopObj.transform.rotation.x < -0.122f)
			{
				chestTopRigidbody.isKinematic = true;
				Vector3 axis = chestTopHingeJoint.axis;
				axis.x = 1f;
				chestTopHingeJoint.axis = axis;
				chestTopRigidbody.isKinematic = false;
			}
			else if (chestTopObj.transform.rotation.x > 0.3f)
			{
				chestTopRigidbody.isKinematic = true;
				Vector3 axis = chestTopHingeJoint.axis;
				axis.x = -1f;
				chestTopHingeJoint.axis = axis;
				chestTopRigidbody.isKinematic = false;
			}
		}
		// While knocked back and still above rest height -0.32, the grab state is cleared so a
		// fresh grab can follow. At or below rest with damageFlag still set, the frame returns
		// early, so spawning and input wait for DamageDone.
		if (damageFlag && gameObject.transform.localPosition.y > -0.32f)
		{
			handRelease = false;
		}
		else
		{
			if (damageFlag)
			{
				return;
			}
			if (isBarrelStage && goBarrel)
			{
				if (barrelTimer <= 0f)
				{
					// The int Range(1, 3) gives 1 or 2, so a barrel drops at x 0.45 or -0.45 with
					// even odds. The next wait is drawn between barrelMaxTime - 1 and
					// barrelMaxTime, e.g. 7 to 8 s on stage 9.
					int side = UnityEngine.Random.Range(1, 3);
					float barrelX;
					if (side == 1)
					{
						barrelX = 0.45f;
					}
					else
					{
						barrelX = -0.45f;
					}
					UnityEngine.Object.Instantiate(barrel, new Vector3(barrelX, 0.9f, -0.56f), Quaternion.identity);
					barrelTimer = UnityEngine.Random.Range(barrelMaxTime - 1f, barrelMaxTime);
				}
				else
				{
					barrelTimer -= Time.deltaTime;
				}
			}
			if (isSpinningStage && goSpinning)
			{
				if (spinningTimer <= 0f)
				{
					// Spinners use the same side choice and refill rule as barrels but spawn at z
					// -0.43 with a slight tilt around z.
					int side = UnityEngine.Random.Range(1, 3);
					float spinningX;
					if (side == 1)
					{
						spinningX = 0.45f;
					}
					else
					{
						spinningX = -0.45f;
					}
					UnityEngine.Object.Instantiate(spinning, new Vector3(spinningX, 0.9f, -0.43f), Quaternion.Euler(0f, 0f, -0.53f));
					spinningTimer = UnityEngine.Random.Range(spinningMaxTime - 1f, spinningMaxTime);
				}
				else
				{
					spinningTimer -= Time.deltaTime;
				}
			}
			// A grab starts only when none is running, a mouse-up happened this frame and the
			// first touch lies between 100 and 800 pixels high. Everything is frozen: animation
			// speeds go to 0, the spike and saw tweens pause, the barrel and spinner statics go to
			// 1 and the final object turns kinematic. The hand then rises to local y 0.45 over 0.8
			// s.
			if (!handRelease && Input.GetMouseButtonUp(0) && Input.touchCount > 0 && Input.GetTouch(0).position.y < 800f && Input.GetTouch(0).position.y > 100f)
			{
				isSafe = true;
				handRelease = true;
				leftPincho.animation["Up Down"].speed = 0f;
				rightPincho.animation["Up Down"].speed = 0f;
				iTween.Pause(spikes[0]);
				iTween.Pause(spikes[1]);
				iTween.Pause(spikes[2]);
				iTween.Pause(spikes[3]);
				iTween.MoveTo(gameObject, iTween.Hash("y", 0.45f, "time", 0.8f, "islocal", true));
				if (isBarrelStage)
				{
					BreakableObject.state = 1;
				}
				if (isSpinningStage)
				{
					Spinning.state = 1;
				}
				if (isSawStage)
				{
					iTween.Pause(saw);
				}
				if (isSaw2)
				{
					iTween.Pause(sawClone);
				}
				if (stage == 16)
				{
					finalObjRigidbody.isKinematic = true;
					finalObjRigidbody2.isKinematic = true;
				}
			}
			else if (handRelease && !doneFlag)
			{
				// Once 0.4 s have passed since the rise began, the hand is sent back to rest, and
				// that tween's completion runs HandDone.
				if (timer > 0.4f)
				{
					doneFlag = true;
					iTween.MoveTo(gameObject, iTween.Hash("y", -0.32f, "time", 1f, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "HandDone"));
					// && binds tighter than ||, so coins are paid when the stage has no chest, or
					// when the lid's local rotation x is below -0.1, in both cases only before the
					// orb is out. Otherwise the orb is taken if it is out, and otherwise the grab
					// struck a closed lid.
					if (isChest && (chestTopObj.transform.localRotation.x < -0.1f && !isFinal) || !isChest && !isFinal)
					{
						audio.clip = coinAudio;
						audio.Play();
						coins.SetActive(true);
					}
					else if (isFinal)
					{
						audio.clip = orbGetAudio;
						audio.Play();
						iTween.MoveTo(orb, iTween.Hash("y", 0.12f, "time", 1f, "islocal", true));
					}
					else if (isChest)
					{
						// A closed lid costs 0.1 health and marks the grab unsafe. A game over
						// here shows the panel with its buttons left as they are and no
						// GameOverDone callback.
						isSafe = false;
						audio.clip = chestHitAudio;
						audio.Play();
						iTween.ShakePosition(Camera.mainCamera.gameObject, iTween.Hash("x", 0.01f, "y", 0.01f, "delay", 0.1f, "time", 0.3f, "oncompletetarget", gameObject, "oncomplete", "DamageDone"));
						slider.sliderValue -= 0.1f;
						if (slider.sliderValue <= 0f)
						{
							BGM.audioPause(true);
							state = false;
							audio.clip = gameOverAudio;
							audio.Play();
							gameOverPanel.SetActive(true);
							iTween.ScaleTo(gameOverPanel, iTween.Hash("y", 1f, "x", 1f, "time", 0.5f));
						}
					}
				}
				else
				{
					timer += Time.deltaTime;
				}
			}
		}
	}

	/// <summary>
	/// Called when the return tween ends. It unfreezes every hazard and sets the barrel and spinner
	/// statics to 2, then scores the grab from isSafe and isFinal. It waits 0.5 s before the next
	/// grab may start.
	/// </summary>
	public virtual IEnumerator HandDone()
	{
		leftPincho.animation["Up Down"].speed = pinchoSpeed;
		rightPincho.animation["Up Down"].speed = pinchoSpeed;
		iTween.Resume(spikes[0]);
		iTween.Resume(spikes[1]);
		iTween.Resume(spikes[2]);
		iTween.Resume(spikes[3]);
		if (isBarrelStage)
		{
			BreakableObject.state = 2;
		}
		if (isSpinningStage)
		{
			Spinning.state = 2;
		}
		if (isSawStage)
		{
			iTween.Resume(saw);
		}
		if (isSaw2)
		{
			iTween.Resume(sawClone);
		}
		if (stage == 16)
		{
			// Negating the hinge axis y makes each final object swing the other way once it leaves
			// kinematic, so every grab reverses its motion. OnTriggerEnter does the same on a hit.
			Vector3 finalAxis = finalObjRigidbody.hingeJoint.axis;
			finalAxis.y = finalAxis.y * -1f;
			finalObjRigidbody.hingeJoint.axis = finalAxis;
			finalObjRigidbody.isKinematic = false;
			Vector3 finalAxis2 = finalObjRigidbody2.hingeJoint.axis;
			finalAxis2.y = finalAxis2.y * -1f;
			finalObjRigidbody2.hingeJoint.axis = finalAxis2;
			finalObjRigidbody2.isKinematic = false;
		}
		timer = 0f;
		if (!isFinal)
		{
			if (isSafe)
			{
				getCount += 1f;
				// Up to the 11th coin the next numbered coin texture is loaded, e.g. getCount 1
				// loads "Coin2". At 12 the coin is hidden.
				if (getCount < 12f)
				{
					coin.renderer.material.mainTexture = (Texture)Resources.Load("Coin" + (getCount + 1f));
				}
				else
				{
					coin.SetActive(false);
				}
				coins.SetActive(false);
				// Both values hold whole numbers, so the float equality is exact; the branch fires
				// once, on the 12th safe grab.
				if (getCount == clearCount)
				{
					// If this stage's item is already owned, the orb round is skipped and the
					// stage clears at once. Otherwise the orb appears and one more safe grab is
					// needed.
					if (PlayerPrefs.GetInt("Item" + stage, 0) > 0)
					{
						state = false;
						gameObject.collider.enabled = false;
						handMesh.SetActive(false);
						itemBase.SetActive(false);
						menuButton.SetActive(false);
						nextStageButton.SetActive(false);
						clearPanel.SetActive(true);
						StartCoroutine(StageClear());
					}
					else
					{
						audio.clip = orbApearAudio;
						audio.Play();
						orb.SetActive(true);
						isFinal = true;
					}
				}
			}
		}
		else if (isSafe)
		{
			state = false;
			gameObject.collider.enabled = false;
			handMesh.SetActive(false);
			orb.SetActive(false);
			menuButton.SetActive(false);
			nextStageButton.SetActive(false);
			clearPanel.SetActive(true);
			StartCoroutine(StageClear());
		}
		else
		{
			// An unsafe grab in the orb round puts the orb back at local y 0.91 so it can be
			// grabbed again.
			Vector3 orbPosition = orb.transform.localPosition;
			orbPosition.y = 0.91f;
			orb.transform.localPosition = orbPosition;
		}
		yield return new WaitForSeconds(0.5f);
		doneFlag = false;
		handRelease = false;
	}

	/// <summary>
	/// Marks the stage as cleared, records whether it had been cleared before, and waits for the
	/// current clip to end before showing the time. If this stage's item is not owned yet, it plays
	/// the flare animation that leads to the item roll; otherwise it shows the menu straight away.
	/// </summary>
	public virtual IEnumerator StageClear()
	{
		BGM.audioPause(true);
		if (PlayerPrefs.GetInt("StageClear" + stage, 0) > 0)
		{
			isCleared = true;
		}
		else
		{
			PlayerPrefs.SetInt("StageClear" + stage, 1);
		}
		if (Application.systemLanguage.ToString() == "Japanese")
		{
			clearLabel.text = "ステージ " + stage + " クリア!";
		}
		else
		{
			clearLabel.text = "Stage " + stage + " Clear!";
		}
		while (audio.isPlaying)
		{
			yield return null;
		}
		// Rounds to hundredths, e.g. 23.456 becomes 23.46.
		gameTimer = Mathf.Round(gameTimer * 100f) / 100f;
		string highscoreText;
		float highscore = PlayerPrefs.GetFloat("TimeStage" + stage, 0f);
		if (Application.systemLanguage.ToString() == "Japanese")
		{
			// A stored 0 means no best time yet. The lower time wins: a stored 20 against 23.46 is
			// kept, while 25 is replaced by 23.46, and a tie rewrites the same value.
			if (highscore != 0f && highscore < gameTimer)
			{
				highscoreText = "ハイスコア\n" + highscore + "秒";
			}
			else
			{
				PlayerPrefs.SetFloat("TimeStage" + stage, gameTimer);
				highscoreText = "ハイスコア\n" + gameTimer + "秒";
			}
			scoreLabel.text = "クリア時間\n\n" + gameTimer + "秒\n\n\n" + highscoreText;
		}
		else
		{
			if (highscore != 0f && highscore < gameTimer)
			{
				highscoreText = "Highscore" + highscore + "sec";
			}
			else
			{
				PlayerPrefs.SetFloat("TimeStage" + stage, gameTimer);
				highscoreText = "Highscore" + gameTimer + "sec";
			}
			scoreLabel.text = "Clear time\n\n" + gameTimer + "sec\n\n\n" + highscoreText;
		}
		Ranking.SendScore(stage, gameTimer);
		if (PlayerPrefs.GetInt("Item" + stage, 0) == 0)
		{
			flarePanelObj.SetActive(true);
			audio.clip = itemAudio;
			audio.Play();
			// The flare spins to z 270 over 2 s and grows to 1.6 over 1.5 s; the scale tween's
			// completion calls FlarePrepare.
			iTween.RotateTo(flarePanelObj, iTween.Hash("z", 270, "time", 2f));
			iTween.ScaleTo(flarePanelObj, iTween.Hash("y", 1.6f, "x", 1.6f, "time", 1.5f, "oncompletetarget", gameObject, "oncomplete", "FlarePrepare"));
		}
		else
		{
			audio.clip = clearAudio;
			audio.Play();
			scoreLabelObj.SetActive(true);
			menuButton.SetActive(true);
			nextStageButton.SetActive(false);
			if (Application.systemLanguage.ToString() == "Japanese" && isCleared)
			{
				recommendButton.SetActive(true);
			}
		}
	}

	public virtual void FlarePrepare()
	{
		// Shrinks the flare to 0.01 over 0.5 s, then hands over to FlareDone.
		iTween.ScaleTo(flarePanelObj, iTween.Hash("y", 0.01f, "x", 0.01f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FlareDone"));
	}

	/// <summary>
	/// Rolls for this stage's item against the health left. The int Range(0, 10) gives 0 to 9, and
	/// (int) truncates the health, so 0.75 health gives life 7 and rolls 0 to 6 win. Full health
	/// always wins and health below 0.1 never does. On a win the item is stored and the collection
	/// panel slides in; on a loss the result shrinks away and the exit buttons appear.
	/// </summary>
	public virtual IEnumerator FlareDone()
	{
		flarePanelObj.SetActive(false);
		UISprite itemSprite = (UISprite)itemSpriteObj.GetComponent("UISprite");
		int roll = UnityEngine.Random.Range(0, 10);
		int life = (int)(slider.sliderValue * 10f);
		if (roll < life)
		{
			PlayerPrefs.SetInt("Item" + stage, 1);
			audio.clip = itemEpicAudio;
			itemSprite.spriteName = "item" + stage;
			clearParticle.SetActive(true);
		}
		else
		{
			audio.clip = itemPickelAudio;
			itemSprite.spriteName = "item0";
		}
		audio.Play();
		itemSpriteObj.SetActive(true);
		while (audio.isPlaying)
		{
			yield return null;
		}
		if (roll < life)
		{
			// The collection is updated only after the win clip finishes, so the item sprite and
			// particles stay up for its length.
			Collection.SetItem(stage);
			itemSpriteObj.SetActive(false);
			itemBase.SetActive(false);
			clearParticle.SetActive(false);
			iTween.MoveTo(collectionPanelObj, iTween.Hash("y", 0, "delay", 0.1f));
		}
		else
		{
			menuButton.SetActive(true);
			if (Application.systemLanguage.ToString() == "Japanese" && isCleared)
			{
				recommendButton.SetActive(true);
				nextStageButton.SetActive(false);
			}
			else
			{
				nextStageButton.SetActive(true);
			}
			iTween.ScaleTo(itemSpriteObj, iTween.Hash("y", 0, "x", 0, "time", 0.5f));
			iTween.ScaleTo(itemBase, iTween.Hash("y", 0, "x", 0, "time", 0.5f));
		}
		scoreLabelObj.SetActive(true);
		// Writes out every PlayerPrefs change made since the clear, including the clear mark and
		// best time from StageClear.
		PlayerPrefs.Save();
	}

	public virtual void CloseCollection()
	{
		// Slides the collection panel back up to y 2.5 and shows the exit buttons. Stage 16 never
		// gets a next-stage button here.
		iTween.MoveTo(collectionPanelObj, iTween.Hash("y", 2.5f, "delay", 0.1f));
		menuButton.SetActive(true);
		if (Application.systemLanguage.ToString() == "Japanese" && isCleared)
		{
			recommendButton.SetActive(true);
			nextStageButton.SetActive(false);
		}
		else if (stage != 16)
		{
			nextStageButton.SetActive(true);
		}
	}

	public virtual void OnTriggerEnter(Collider coll)
	{
		// Only the first hazard hit counts until DamageDone clears damageFlag; later contacts in
		// that window are ignored.
		if (coll.tag == "Pincho" || coll.tag == "Spikes" || coll.tag == "Spinning" || coll.tag == "Saw" || coll.tag == "FinalObj")
		{
			if (!damageFlag)
			{
				// A saw whose local x lies between -0.07 and 0.048 does no harm.
				if (coll.tag == "Saw" && coll.transform.localPosition.x >= -0.07f && coll.transform.localPosition.x <= 0.048f)
				{
					return;
				}
				isSafe = false;
				damageFlag = true;
				audio.clip = damageAudio;
				audio.Play();
				// A hit ends any grab in progress by unfreezing everything the grab froze. The
				// barrel and spinner statics go to 2 whatever the stage.
				leftPincho.animation["Up Down"].speed = pinchoSpeed;
				rightPincho.animation["Up Down"].speed = pinchoSpeed;
				iTween.Resume(spikes[0]);
				iTween.Resume(spikes[1]);
				iTween.Resume(spikes[2]);
				iTween.Resume(spikes[3]);
				BreakableObject.state = 2;
				Spinning.state = 2;
				if (isSawStage)
				{
					iTween.Resume(saw);
				}
				if (isSaw2)
				{
					iTween.Resume(sawClone);
				}
				if (stage == 16)
				{
					Vector3 finalAxis = finalObjRigidbody.hingeJoint.axis;
					finalAxis.y = finalAxis.y * -1f;
					finalObjRigidbody.hingeJoint.axis = finalAxis;
					finalObjRigidbody.isKinematic = false;
					Vector3 finalAxis2 = finalObjRigidbody2.hingeJoint.axis;
					finalAxis2.y = finalAxis2.y * -1f;
					finalObjRigidbody2.hingeJoint.axis = finalAxis2;
					finalObjRigidbody2.isKinematic = false;
				}
				// Damage follows the collider: the object named "pinchos" or the final object
				// costs 0.3, spikes 0.2 and a saw 0.5. Other matches such as spinners cost 0. From
				// full health, two saw hits reach 0 and end the run.
				float damage = 0f;
				if (coll.name == "pinchos" || coll.tag == "FinalObj")
				{
					damage = 0.3f;
				}
				else if (coll.tag == "Spikes")
				{
					damage = 0.2f;
				}
				else if (coll.tag == "Saw")
				{
					damage = 0.5f;
				}
				slider.sliderValue -= damage;
				if (slider.sliderValue <= 0f)
				{
					if (Application.systemLanguage.ToString() == "Japanese")
					{
						EasyWebview.ShowIconAd("GameOvericonBanner1");
						EasyWebview.ShowIconAd("GameOvericonBanner2");
					}
					BGM.audioPause(true);
					state = false;
					audio.clip = gameOverAudio;
					audio.Play();
					gameOverPanel.SetActive(true);
					// The game-over buttons stay hidden until the panel has scaled in and
					// GameOverDone has waited out the game-over clip.
					gameOverMenuButton.SetActive(false);
					gameOverRetryButton.SetActive(false);
					iTween.ScaleTo(gameOverPanel, iTween.Hash("y", 1f, "x", 1f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "GameOverDone"));
				}
				bloodParticle.Play();
				if (coins.activeSelf)
				{
					coins.SetActive(false);
				}
				// The camera shake's completion calls DamageDone, while the hand falls back to
				// rest height over 1 s.
				iTween.ShakePosition(Camera.mainCamera.gameObject, iTween.Hash("x", 0.01f, "y", 0.01f, "delay", 0.1f, "time", 0.3f, "oncompletetarget", gameObject, "oncomplete", "DamageDone"));
				iTween.MoveTo(gameObject, iTween.Hash("y", -0.32f, "time", 1f, "islocal", true));
			}
		}
		else if (coll.tag == "Barrel")
		{
			// A barrel knocks the hand back without costing health and without checking
			// damageFlag. Here the fall tween's completion calls DamageDone instead of a camera
			// shake.
			isSafe = false;
			damageFlag = true;
			audio.clip = barrelAudio;
			audio.Play();
			iTween.MoveTo(gameObject, iTween.Hash("y", -0.32f, "time", 1f, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "DamageDone"));
			leftPincho.animation["Up Down"].speed = pinchoSpeed;
			rightPincho.animation["Up Down"].speed = pinchoSpeed;
			iTween.Resume(spikes[0]);
			iTween.Resume(spikes[1]);
			iTween.Resume(spikes[2]);
			iTween.Resume(spikes[3]);
			if (isSawStage)
			{
				iTween.Resume(saw);
			}
			if (isSaw2)
			{
				iTween.Resume(sawClone);
			}
			BreakableObject.state = 2;
			Spinning.state = 2;
		}
	}

	/// <summary>
	/// Runs after the game-over panel finishes scaling; it waits for the game-over clip to stop
	/// before showing the menu and retry buttons.
	/// </summary>
	public virtual IEnumerator GameOverDone()
	{
		while (audio.isPlaying)
		{
			yield return null;
		}
		gameOverMenuButton.SetActive(true);
		gameOverRetryButton.SetActive(true);
	}

	/// <summary>
	/// Re-arms the grab cycle after a hit by clearing damageFlag and the rise timer.
	/// </summary>
	public virtual void DamageDone()
	{
		damageFlag = false;
		timer = 0f;
	}
}
