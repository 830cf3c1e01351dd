/*
 * Central Unity controller for a runner game: Awake caches the scene singletons, and Update steps
 * a single hand-driven IEnumerator (currentThread) once per frame. ChangeState swaps that
 * enumerator among the top-menu sequence, the run intro and character states such as Flypack or
 * SpringJump. Touch input goes through HandleControls and AnalyzeSwipe into swipes or taps for the
 * current CharacterState. Reward-ad and payment callbacks from RiseSdkListener credit coins, keys
 * or revives. gameManager points at either the endless or the race manager, and every IsIn… query
 * compares against it by reference, so SetGameManager or GameIntro must set it before a run
 * starts.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using UnityEngine;

public class Game : MonoBehaviour
{
	/// <summary>
	/// Input thresholds. distanceMin is a world-space length, because AnalyzeSwipe projects both
	/// touch points to a depth of 2 before measuring. doubleTapDuration is the most seconds allowed
	/// between two taps in HandleTap.
	/// </summary>
	[System.Serializable]
	public class SwipeInfo
	{
		public float distanceMin = 0.1f;
		public float doubleTapDuration = 0.3f;
	}

	public SwipeInfo swipe;

	/// <summary>
	/// Holds either endlessManager or raceManager. IsInEndlessGame, IsInRaceGame, HitType and
	/// isReadyForSlideinPowerups all decide by reference equality with these two fields.
	/// </summary>
	public BaseGameManager		gameManager;
	EndlessManager				endlessManager;
	RaceManager					raceManager;
	TopRunManager				topRunManager;
	
	[HideInInspector]
	public CharacterAttachmentCollection
								attachment;
	
#pragma warning disable 0169
	[OptionalField]//not required by save, MUST NEVER SAVE Game.Instance!!!
	public Character			character;
#pragma warning restore 0169
#pragma warning disable 0169
	[OptionalField]//not required by save, MUST NEVER SAVE Game.Instance!!!
	public Track				track;
#pragma warning restore 0169

#pragma warning disable 0169
	[OptionalField]
	public Running				running;
#pragma warning restore 0169
	
	[HideInInspector]
	public GameStats			stats;

	[HideInInspector]
	public TopMenuAnimations	topMenu;

	public CarSpawner[] carSpawners;

	/// <summary>
	/// Divisor from track z to displayed meters in UpdateMeters, e.g. z = 850 with the default 8
	/// gives 106.
	/// </summary>
	public float distancePerMeter = 8f;
	/// <summary>
	/// Set true by StartNewRun and false by TopMenu. Update polls HandleControls only while this is
	/// false.
	/// </summary>
	public Variable<bool> IsInGame = new Variable<bool>(false);
	public Variable<bool> IsInTopMenu = new Variable<bool>(false);

	public delegate void OnPauseChangeDelegate(bool pause);

	/// <summary>
	/// Called by TriggerPause with the new pause state after Time.timeScale has changed.
	/// </summary>
	public OnPauseChangeDelegate OnPauseChange = null;

	public delegate void OnStageMenuSequenceDelegate();

	public OnStageMenuSequenceDelegate OnStageMenuSequence = null;

	public delegate void OnTopMenuDelegate();

	public OnTopMenuDelegate OnTopMenu = null;

	public delegate void OnIntroRunDelegate();

	public OnIntroRunDelegate OnIntroRun = null;

	[HideInInspector]
	public bool					awakeDone = false;
	/// <summary>
	/// While true, HandleControls returns at once, so touches are ignored.
	/// </summary>
	private bool				_paused = false;
	public static bool			IsTestChar = false;
	public static int			preCharacter;
	public static int			preCharacterSkin;
	Animation					characterAnimation;
	CharacterCamera				characterCamera;
	Transform					characterCameraTransform;
	public static CharacterController
								characterController;
	CharacterRendering			characterRendering;
	CharacterState				characterState;
	/// <summary>
	/// Time of the previous tap. Starting at 0.5 with the default 0.3 window, a first tap before
	/// Time.time 0.8 already counts as the second half of a double tap.
	/// </summary>
	float						lastTapTime = 0.5f;

    /// <summary>
    /// HandleTap refuses a double tap while this is set and clears it on every tap.
    /// </summary>
    [HideInInspector]
    public bool wasButtonClicked;

    /// <summary>
    /// Progress through the Up, Down, Left, Right swipe sequence in HandleSwipe.
    /// </summary>
    SwipeDir					lastDir = SwipeDir.None;
	
	/// <summary>
	/// Swipe started by the current touch. It is nulled as soon as a direction is recognised, so
	/// one touch yields at most one swipe.
	/// </summary>
	Swipe						currentSwipe;
	/// <summary>
	/// Stepped manually by Update instead of through StartCoroutine. Each MoveNext advances it by
	/// one yield, and replacing it through ChangeState abandons the old sequence.
	/// </summary>
	IEnumerator					currentThread;
	FollowingGuard				enemies;
	static Game					instance;
	
	private Flypack flypack;

	public static Action OnGameStarted = null;
	public static Action OnMenuScreenShown = null;


	private SpringJump springJump;

	/// <summary>
	/// Resolves the singletons in dependency order: the character is initialised before its
	/// rendering is read, and the top-menu animator is found under the track and disabled. The
	/// weekly rank string is set before the highscore hook is subscribed. awakeDone is set last so
	/// that other objects can test whether these references exist.
	/// </summary>
	void Awake()
	{
		this.character = Character.Instance;
		this.character.Initialize();
		this.characterRendering = CharacterRendering.Instance;
		this.characterAnimation = this.characterRendering.characterAnimation;
		this.track = Track.Instance;
		this.topMenu = track.GetComponentInChildren<TopMenuAnimations>();
		this.topMenu.enabled = false;

		this.characterCamera = CharacterCamera.Instance;
		this.characterCameraTransform = this.characterCamera.transform;

		this.running = Running.Instance;
		this.flypack = Flypack.Instance;
		this.springJump = SpringJump.Instance;

		this.enemies = FollowingGuard.Instance;
		this.enemies.Initialize();
		attachment = new CharacterAttachmentCollection();

		this.endlessManager = EndlessManager.Instance;
		this.raceManager = RaceManager.Instance;

		this.stats = GameStats.Instance;

		DateManager.SetRankWeekString(0, false);
		UpdateMedals.UpdateUserInfo();
		this.topRunManager = TopRunManager.Instance;
		this.endlessManager.OnGameOver += PushHighscore;
		
		this.awakeDone = true;


	}
	
	/// <summary>
	/// Only the first step of GameIntro runs here. That step calls ChangeState with TopMenu(), so
	/// Update goes on to step TopMenu and never resumes GameIntro.
	/// </summary>
	void Start()
	{
		track.Restart();
		
		this.currentThread = GameIntro();
		this.currentThread.MoveNext();

	}

    /// <summary>
    /// Removing before adding keeps a single subscription if the component is enabled more than
    /// once.
    /// </summary>
    void OnEnable()
    {
        RiseSdkListener.OnRewardAdEvent -= OnFreeReward;
        RiseSdkListener.OnRewardAdEvent += OnFreeReward;
        RiseSdkListener.OnPaymentEvent -= PayResult;
        RiseSdkListener.OnPaymentEvent += PayResult;
    }

    void OnDisable()
    {
        RiseSdkListener.OnRewardAdEvent -= OnFreeReward;
        RiseSdkListener.OnPaymentEvent -= PayResult;
    }

    /// <summary>
    /// Acts only on completed reward ads. Id 0 grants 300 of the viewcoins reward, id 1 grants 2 of
    /// viewkeys, and id 2 revives the run and logs the ad as the revive source. Any other id is
    /// ignored.
    /// </summary>
    public void OnFreeReward(RiseSdk.AdEventType type, int id, string tag)
    {
        if (type == RiseSdk.AdEventType.REWARD_COMPLETED)
        {
            if (id == 0)
            {
                FreeRewardManager.Instance.SetFreeRewardType(FreeRewardType.viewcoins, 300);
            }
            else if (id == 1)
            {
                FreeRewardManager.Instance.SetFreeRewardType(FreeRewardType.viewkeys, 2);
            }
            else if (id == 2)
            {
                SaveMeButton.ReviveGameSuc();
                RiseSdk.Instance.UM_onEvent("ReviveGameNum", "UseADS");
            }
        }
    }

    /// <summary>
    /// Overload for callers without a tag; it forwards with "Default".
    /// </summary>
    public void OnFreeReward(RiseSdk.AdEventType type, int id)
    {
        OnFreeReward(type, id, "Default");
    }

    /// <summary>
    /// Subscribed to EndlessManager.OnGameOver in Awake. A run that only ties the weekly best is
    /// not pushed, because the comparison is strict.
    /// </summary>
    public void PushHighscore(GameStats gameStats)
    {
        if (gameStats.meters > GameDataInfo.Instance.weeklyHighestScore)
        {
            this.topRunManager.PushScore("Highscore", gameStats.meters, string.Empty, string.Empty, DateManager.RankWeekString);
        }
    }

    /// <summary>
    /// On success, bill ids 0–4 add coins and ids 5–8 add keys, and each reports the matching price
    /// through UM_pay. Unknown ids change nothing. Only id 5 is tied to revive: it completes a
    /// revive bought from the in-game screen on success and skips that revive on failure.
    /// </summary>
    public void PayResult(RiseSdk.PaymentResult result, int billId)
    {
        if (result == RiseSdk.PaymentResult.SUCCESS)
        {
            switch (billId)
            {
                case 0:
                    GameDataInfo.Instance.amountOfCoins += 7500; 
                    RiseSdk.Instance.UM_pay(0.99, "7500Coins", 1, 0.99);
                    break;
                case 1:
                    GameDataInfo.Instance.amountOfCoins += 18000; 
                    RiseSdk.Instance.UM_pay(1.99, "18000Coins", 1, 1.99);
                    break;
                case 2:
                    GameDataInfo.Instance.amountOfCoins += 30000; 
                    RiseSdk.Instance.UM_pay(2.99, "30000Coins", 1, 2.99);
                    break;
                case 3:
                    GameDataInfo.Instance.amountOfCoins += 45000; 
                    RiseSdk.Instance.UM_pay(4.99, "45000Coins", 1, 4.99);
                    break;
                case 4:
                    GameDataInfo.Instance.amountOfCoins += 100000; 
                    RiseSdk.Instance.UM_pay(9.99, "100000Coins", 1, 9.99);
                    break;
                case 5:
                    GameDataInfo.Instance.amountOfKeys += 10;
                    var isIngameMenu = UIScreenController.Instance.GetTopScreenName().Equals("IngameUI");

                    if (isIngameMenu && SaveMeManager.IS_PURCHASE_MADE_FROM_INGAME)
                    {
                        SaveMeManager.SendReviveIfPurchaseSucceeded();
                    }
                    RiseSdk.Instance.UM_pay(0.99, "10Gems", 1, 0.99);

                    break;
                case 6:
                    GameDataInfo.Instance.amountOfKeys += 25; 
                    RiseSdk.Instance.UM_pay(1.99, "25Gems", 1, 1.99);
                    break;
                case 7:
                    GameDataInfo.Instance.amountOfKeys += 80; 
                    RiseSdk.Instance.UM_pay(5.99, "80Gems", 1, 5.99);
                    break;
                case 8:
                    GameDataInfo.Instance.amountOfKeys += 300; 
                    RiseSdk.Instance.UM_pay(19.99, "300Gems", 1, 19.99);
                    break;
            }
        }
        else
        {
            if (billId == 5 && UIScreenController.Instance.GetTopScreenName().Equals("IngameUI") && SaveMeManager.IS_PURCHASE_MADE_FROM_INGAME)
            {
                SaveMeManager.SkipReviveIfPurchaseFailed();
            }
        }
    }

    /// <summary>
    /// Order per frame: speed, then the current thread, then attachments (only while a character
    /// state exists), then menu input and powerup timers. Time.deltaTime is scaled, so the timers
    /// stop while TriggerPause holds timeScale at 0.
    /// </summary>
    void Update()
	{

		this.character.speed.OnUpdate();
		
		currentThread.MoveNext();

		if (this.characterState != null)
		{
			attachment.Update();
		}

		if (!IsInGame.Value)
		{
			HandleControls();
		}

		stats.UpdatePowerupTimes(Time.deltaTime);

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
        {
			RiseSdk.Instance.OnExit();
        }
	}

	/// <summary>
	/// Passing null clears the state but keeps the running thread, since Begin is only called on a
	/// non-null state.
	/// </summary>
	public void ChangeState(CharacterState state)
	{
		characterState = state;

		if(state != null)
			currentThread = state.Begin();
	}
	
	/// <summary>
	/// Sets state and thread independently. StartNewRun uses it with a null state and the Intro
	/// sequence.
	/// </summary>
	public void ChangeState(CharacterState state, IEnumerator thread)
	{
		characterState = state;

		currentThread = thread;
	}

	public void SetGameManager(bool isInEndless)
	{
		if (isInEndless)
		{
			gameManager = this.endlessManager;
		}
		else
		{
			gameManager = this.raceManager;
		}
	}

	/// <summary>
	/// Reads only the first touch. A swipe is analysed on Moved, Ended and Canceled, and once
	/// recognised it is sent to the character state and, outside a run, to HandleSwipe. If a touch
	/// ends with no recognised direction, it is analysed again, yields None and becomes a tap, but
	/// only when a character state exists.
	/// </summary>
	public void HandleControls()
	{
		if (_paused)
			return;


		if (Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];

			if (touch.phase == TouchPhase.Began)
			{
				currentSwipe = new Swipe();
				
				currentSwipe.start = touch.position;
				currentSwipe.startTime = Time.time;
			}
	
			if (touch.phase == TouchPhase.Ended ||
				touch.phase == TouchPhase.Canceled ||
				touch.phase == TouchPhase.Moved)
			{
				if (currentSwipe != null)
				{
					currentSwipe.endTime = Time.time;
					currentSwipe.end = touch.position;
					
					SwipeDir dir = AnalyzeSwipe(currentSwipe);
					
					if (dir != SwipeDir.None)
					{
						if (characterState != null)
						{
							characterState.HandleSwipe(dir);	
						}
	
						if (!IsInGame.Value)
						{
							HandleSwipe(dir);
						}
					
						currentSwipe = null;
					}
				}
			}

			if (touch.phase == TouchPhase.Ended)
			{
				if (currentSwipe != null)
				{
					currentSwipe.endTime = Time.time;
					currentSwipe.end = touch.position;

					SwipeDir dir = AnalyzeSwipe(currentSwipe);
					
					if (dir == SwipeDir.None)
					{
						// player touched screen but didn't move
						if (characterState != null)
						{
							HandleTap();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Keyboard shortcuts. During a run: N gives a mega headstart in endless mode, D and M add
	/// double-coins and magnet powerups and count the pickups, X stops all attachments, and the
	/// arrows and F12 stand in for swipes and double tap. Outside a run, Q toggles DebugData.
	/// </summary>
	void HandleDebugControls()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			Debug.Break();
		}

		if (IsInGame.Value)
		{
			if (Input.GetKeyUp(KeyCode.N) && IsInEndlessGame)
			{
                endlessManager.Megaheadstart();

                	
			}
			
			if (Input.GetKeyDown(KeyCode.D))
			{
				stats.doubleCoinsPickups++;
			
				attachment.Add(attachment.DoubleCoins);
			}

			if (Input.GetKeyDown(KeyCode.M))
			{
				stats.coinMagnetsPickups++;
			
				attachment.Add(attachment.CoinMagnet);
			}

			if (Input.GetKeyDown(KeyCode.X))
			{
				attachment.SetAllStop();
			}
			
			if (this.characterState)
			{
				if (Input.GetKeyDown(KeyCode.UpArrow))
				{
					this.characterState.HandleSwipe(SwipeDir.Up);
				}
		
				if (Input.GetKeyDown(KeyCode.DownArrow))
				{
					this.characterState.HandleSwipe(SwipeDir.Down);
				}
		
				if (Input.GetKeyDown(KeyCode.LeftArrow))
				{
					this.characterState.HandleSwipe(SwipeDir.Left);
				}
		
				if (Input.GetKeyDown(KeyCode.RightArrow))
				{
					this.characterState.HandleSwipe(SwipeDir.Right);
				}
				
				if (Input.GetKeyDown(KeyCode.F12))
				{
					this.characterState.HandleDoubleTap();
				}
			}
		}
		else if (Input.GetKeyDown(KeyCode.Q))
		{
			DebugData debugData = GameObject.FindObjectOfType<DebugData>();

			if (debugData != null)
			{
				debugData.enabled = !debugData.enabled;
			}
		}
	}
	
	/// <returns>True if the tap was a double tap, otherwise false</returns>
	bool HandleTap()
	{
		bool isDoubleTap = false;

		if (Time.time < lastTapTime + swipe.doubleTapDuration)
		{
			if (characterState != null && !wasButtonClicked)
			{
				characterState.HandleDoubleTap();

				if (!IsInGame.Value)
				{
					HandleDoubleTap();
				}

				isDoubleTap = true;
			}
		}

		wasButtonClicked = false;
		lastTapTime = Time.time;

		return isDoubleTap;
	}

	/// <summary>
	/// The length check uses world points at a depth of 2, while the direction uses the raw screen
	/// delta. The parameter shadows the swipe field, so the threshold is read through this.swipe.
	/// </summary>
	SwipeDir AnalyzeSwipe(Swipe swipe)
	{
		//normalize distance
		Vector3 screenPos = Camera.main.ScreenToWorldPoint(new Vector3(swipe.start.x, swipe.start.y, 2.0f));
		Vector3 endScreenPos = Camera.main.ScreenToWorldPoint(new Vector3(swipe.end.x, swipe.end.y, 2.0f));
		float _dis = Vector3.Distance(endScreenPos, screenPos);

		if (_dis < this.swipe.distanceMin)
			return SwipeDir.None;

		// Picks the axis with the largest positive dot product. For a delta of (30, -50), Down
		// scores 50 against Right's 30. Ties keep the earlier axis because the comparison is
		// strict, so (40, 40) gives Up.
		Vector3 dir = swipe.end - swipe.start;
		
		SwipeDir result = SwipeDir.None;
		float highestDot = 0.0f;
		
		float dot = Vector3.Dot(dir, Vector3.up);

		if (dot > highestDot)
		{
			highestDot = dot;
			result = SwipeDir.Up;
		}
		
		dot = Vector3.Dot(dir, Vector3.down);
		
		if (dot > highestDot)
		{
			highestDot = dot;
			result = SwipeDir.Down;
		}
		
		dot = Vector3.Dot(dir, Vector3.left);
		
		if (dot > highestDot)
		{
			highestDot = dot;
			result = SwipeDir.Left;
		}
		
		dot = Vector3.Dot(dir, Vector3.right);
		
		if (dot > highestDot)
		{
			highestDot = dot;
			result = SwipeDir.Right;
		}
		return result;	
	}

	/// <summary>
	/// A swipe that does not continue the sequence leaves lastDir unchanged instead of resetting
	/// it. After Up, a Left swipe keeps Up, and a later Down still advances. Reaching Right toggles
	/// DebugData and starts over.
	/// </summary>
	void HandleSwipe(SwipeDir dir)
	{
			if ((lastDir == SwipeDir.None && dir == SwipeDir.Up)    ||
				(lastDir == SwipeDir.Up   && dir == SwipeDir.Down)  ||
				(lastDir == SwipeDir.Down && dir == SwipeDir.Left)  ||
				(lastDir == SwipeDir.Left && dir == SwipeDir.Right))
			{
				lastDir = dir;
			}
			
			if (lastDir == SwipeDir.Right)
			{
				DebugData debugData = GameObject.FindObjectOfType<DebugData>();
				
				if (debugData != null)
				{
					debugData.enabled = !debugData.enabled;
				}
				
				lastDir = SwipeDir.None;
			}
	}

	void HandleDoubleTap()
	{
	}


	/// <summary>
	/// Resets the world before staging the menu. Attachments are told to stop immediately and then
	/// updated, so the stop takes effect before the menu appears. The manager's TopMenu is
	/// forwarded one step per frame, and whatever it yields is replaced by null. OnMenuScreenShown
	/// fires only after that sequence finishes.
	/// </summary>
	public IEnumerator TopMenu()
	{
        IsInGame.Value = false;
		IsInTopMenu.Value = true;
		enemies.MuteProximityLoop();
		track.DeactivateTrackPieces();

		attachment.SetAllToStopImmediately();
		attachment.Update();
		
		GameStats.Instance.ClearPowerups();
		
		this.flypack.coinsManager.ReleaseCoins();
		
		RaceManager.Instance.ClearOtherCharacter();

		StageMenuSequence();

		topMenu.StartPlayIdleRummagesAnimation();

		IEnumerator co = gameManager.TopMenu();
		
		while (co.MoveNext())
		{
			yield return null;
		}

        if(OnMenuScreenShown!=null)
        {
            OnMenuScreenShown();
        }

		yield return null;
	}

	
	/// <summary>
	/// Parks the guard at the origin through enemies[0], which must exist, and starts the ambient
	/// car traffic. The character is placed 0.68 up, and the camera rig's menuIdle clip is played
	/// at speed 0, freezing it on one pose.
	/// </summary>
	void StageMenuSequence()
	{
		enemies.ShowEnemies(false);
		enemies.transform.localPosition = Vector3.zero;
		enemies.enemies[0].localPosition = Vector3.zero;
		enemies.StopAllCoroutines();
		enemies.enabled = false;

		//start car spawners
		if (carSpawners != null)
		{
			for (int i = 0; i < carSpawners.Length; i++)
            {
                carSpawners[i].StartSpawn();                
			}
		}
		TrafficSystem.Instance.SetActive();

		character.StopAllCoroutines();
		character.Restart();
		
//		This controls blob shadow!
		CharacterModel model = character.characterModel;
		model.meshBlobShadow.enabled = true;

		character.transform.position = Vector3.up * 0.68f;
		characterAnimation = model.characterAnimation;

        Transform cameraParent = characterCamera.transform.parent;
        Animation camAnimation = cameraParent.GetComponent<Animation>();
        camAnimation.Play("menuIdle");
        camAnimation["menuIdle"].speed = 0.0f;
		

		characterCamera.enabled = false;
		// Field of view scales inversely with aspect: 16:9 landscape (1.78) gives about 24.2
		// degrees, and 9:16 portrait (0.5625) gives about 76.4.
		characterCamera.Camera.fieldOfView = 43.0f / characterCamera.Camera.aspect;
       
		// The follow camera is disabled above, so this fixed offset and 21.5-degree pitch hold
		// until a run moves the camera again.
		characterCameraTransform.localPosition = character.transform.position + Running.cameraOffset;
		characterCameraTransform.localRotation = Quaternion.Euler(21.5f, 0.0f, 0.0f);

		if (OnStageMenuSequence!=null)
			OnStageMenuSequence();

		Helmet.Instance.ShowInMenu();
		
		GameStats.Instance.ClearPowerups();
		stats.PAUSEPOWERUPS = false;
	}

    /// <summary>
    /// The manager is started before the Intro thread replaces TopMenu. With a null character
    /// state, Update skips attachment updates until a state is set.
    /// </summary>
    public void StartNewRun(bool duel)
	{
        SaveMeManager.IS_PURCHASE_RUNNING_INGAME = false;

        IsInTopMenu.Value = false;
		IsInGame.Value = true;
		
		gameManager.StartNewGame();
		ChangeState(null, Intro());

		if(OnGameStarted!=null)
		{
			OnGameStarted();
		}

        RiseSdk.Instance.UM_onEvent("PlayGameNum");
	}

	/// <summary>
	/// Defaults to endless mode before the first menu.
	/// </summary>
	IEnumerator GameIntro()
	{
		if (UIScreenController.isInstanced)
		{
			UIScreenController.Instance.ShowMainMenu();
		}
		
		gameManager = this.endlessManager;


		ChangeState(null, TopMenu());
		yield return null;
	}
	

	/// <summary>
	/// Mirrors StageMenuSequence in reverse: it stops attachments, spawners and traffic, then
	/// stamps the manager's start time before the manager's own intro is forwarded frame by frame.
	/// </summary>
	public IEnumerator Intro()
	{
		attachment.SetAllStop();
		attachment.Update();
		
		enemies.MuteProximityLoop();
		//stop car spawners
		if (carSpawners != null)
		{
			for (int i = 0; i < carSpawners.Length; i++)
			{
				carSpawners[i].EndSpawn();
                
			}
		}

		TrafficSystem.Instance.SetDisactive();

		gameManager.startTime = Time.time;

		InitAssets.Instance.PrepareRun(1f);

        if (OnIntroRun != null)
        {
            OnIntroRun();                                                
        }
		
		character.Restart();

		IEnumerator co = gameManager.Intro();
		while (co.MoveNext())
		{
			yield return null;
		}
	}

	/// <summary>
	/// Lays pieces ahead of the character's current z, using the endless layout or the selected
	/// race's layout.
	/// </summary>
	public void LayTrackChunks()
	{
		if (IsInEndlessGame)
		{
			track.LayTrackPieces(character.z);
		}
		else
		{
			track.LayRacePieces(Record.Instance.CurrentRaceIndex, character.z);
		}

	}


	/// <summary>
	/// Re-enables the guard that StageMenuSequence disabled and returns it, hidden, to its starting
	/// position.
	/// </summary>
	public void ResetEnemy()
	{
		enemies.enabled = true;
		enemies.MuteProximityLoop();
		enemies.ResetCatchUp();
		enemies.ResetModelRootPosition();
		enemies.ShowEnemies(false);
	}

	/// <summary>
	/// The flypack is configured as a plain pickup (no headstart) before ChangeState calls its
	/// Begin, so Begin sees these values.
	/// </summary>
	public void StartFlypack()
	{
		flypack.headStart = false;
		flypack.powerType = PropType.flypack;
		
		ChangeState(Flypack);
	}

	/// <summary>
	/// The static flag is set before Begin runs for the same reason.
	/// </summary>
	public void StartSpringJump(bool willShowPickup)
	{
		SpringJump.WillShowPickup = willShowPickup;
		ChangeState(SpringJump);
	}
	

	public void StartTopMenu()
	{
		ChangeState(null, TopMenu());
	}

	/// <summary>
	/// Pausing only blocks touches and freezes scaled time. Update keeps stepping the current
	/// thread.
	/// </summary>
	public void TriggerPause(bool pauseGame)
	{
		_paused = pauseGame;

	if(pauseGame)
{
			Time.timeScale = 0;		
}
        else
        {
			Time.timeScale = 1;		
		}
		
		
		if (OnPauseChange != null)
			OnPauseChange(_paused);

	}
	
	/// <summary>
	/// For example, z = 850 with the default divisor gives 106.25, stored as 106.
	/// </summary>
	public void UpdateMeters()
	{
		stats.meters = Mathf.RoundToInt(character.z / distancePerMeter);
	}
	
	//-----------------------------------
	//---------Getter Setter-------------
	//-----------------------------------
	
	public Character Character
	{
		get
		{
			return character;
		}
	}
	
	/// <summary>
	/// Searches the scene on first use and caches the result in the static field.
	/// </summary>
	public static CharacterController Charactercontroller
    {

        get {
            if(characterController == null)
                characterController = GameObject.FindObjectOfType(typeof(CharacterController)) as CharacterController ;
            return characterController;
        }
    }

	public CharacterState CharacterState
	{
		get {
			return characterState;
		}
	}

	/// <summary>
	/// Only the endless manager supplies a hit type; race mode always reports None.
	/// </summary>
	public BasePlayer.CriticalHitType HitType
    {
        get
        {
            if (gameManager == endlessManager)
            {
                return endlessManager.hitType;
            }

            return BasePlayer.CriticalHitType.None;
        }
    }

	public float CurrentSpeed
	{
		get { return character.speed.currentSpeed; }
		set { character.speed.currentSpeed = value; }
	}

    /// <summary>
    /// Delegates to whichever manager is current, so gameManager must already be set.
    /// </summary>
    public bool IsDead => gameManager.IsDead();
    
	public EndlessManager EndlessManager
	{
		get
		{
			return endlessManager;
		}
	}

	public RaceManager RaceManager
	{
		get
		{
			return raceManager;
		}
	}

	/// <summary>
	/// instance is assigned only here, so the first access performs a scene search.
	/// </summary>
	public static Game Instance
	{
		get
		{
			if (instance == null)
				instance = Utils.FindObject<Game>();
			
			return instance;
		}
	}

	public bool IsInEndlessGame
	{
		get
		{
			return gameManager == endlessManager;
		}
	}

	public bool IsInRaceGame
	{
		get
		{
			return gameManager == raceManager;
		}
	}
	

	
	public bool IsInFlypackMode
	{
		get
		{
			return characterState == Flypack;
		}
	}
	public bool IsInSpringJumpMode
	{
		get
		{
			return characterState == SpringJump;
		}
	}
	public bool isPaused
	{
		get
		{
			return _paused;
		}
	}
	
	public Flypack Flypack
	{
		get
		{
			return flypack;
		}
	}
	
	public CharacterAttachmentCollection	Attachment
	{
		get
		{
			return attachment;
		}
	}
	
	
	/// <summary>
	/// Current speed as a multiple of the minimum, e.g. 22.5 against a minimum of 15 gives 1.5.
	/// </summary>
	public float NormalizedGameSpeed
	{
		get { return CurrentSpeed / character.speed.speed.min; }
	}
	public float CurrentLevelSpeed
	{
		get { return character.speed.currentLevelSpeed; }
	}

	/// <summary>
	/// Always false in race mode, where the setter has no effect.
	/// </summary>
	public bool isReadyForSlideinPowerups
	{
		get
		{
			return gameManager == endlessManager && endlessManager.isReadyForSlideinPowerups;
		}
		set
		{
			if (gameManager == endlessManager)
				endlessManager.isReadyForSlideinPowerups = value;
		}
	}
	public SpringJump SpringJump
	{
		get
		{
			return springJump;
		}
	}
	
	public Running Running
	{
		get { return running; }
	}
}
