/*
 * Runs the endless-mode game flow. StartNewGame subscribes to the enemies' catch event and to the
 * character's stumble and critical-hit events, and TopMenu unsubscribes them. Intro plays the
 * camera pan and field-of-view change and then switches the game to Running. The character's
 * stumble and critical-hit events are passed on to game.CharacterState.HandleCriticalHit. This
 * class's own HandleCriticalHit either uses up an active helmet, sends a tutorial run back to a
 * checkpoint, or ends the run. Ending the run chains SwitchToDieStateWhenGrounded into
 * DieSequence, which either queues a save-me popup (left to Revive or SkipRevive) or returns to
 * the top menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndlessManager : BaseGameManager
{
    public delegate void OnGameOverDelegate(GameStats gameStats);
    public delegate void OnHeadstartInputDelegate();

    /// <summary>
    /// Filled lazily by Instance on first access.
    /// </summary>
    private static EndlessManager _instance;

    /// <summary>
    /// Set only by the game-over branch of HandleCriticalHit and cleared by Intro and Revive. While
    /// set, Megaheadstart does nothing.
    /// </summary>
    private bool isDead;
    public AudioClipInfo DieSound;
    private bool canRevive = false;

    public float reviveWaitTime  = 3f;
    public float backToCheckpointDelayTime  = .7f;
    public float backToCheckpointZoomTime = 1f;
    /// <summary>
    /// Seconds DieSequence waits, counted from its own start, before moving on. It is 2 by default,
    /// becomes reviveWaitTime when enemies catch the player, and is reset to 2 by Intro and Revive.
    /// </summary>
    private float waitTimeBeforeScreen = 2;
    /// <summary>
    /// Keeps a second BackToCheckPointSequence from starting while one is still running.
    /// </summary>
    private bool goingBackToCheckpoint;

    private GameStats stats;

    [HideInInspector]
    public BasePlayer.CriticalHitType hitType;
    [HideInInspector]
    public bool isReadyForSlideinPowerups = false; // True IF game is ready for slidein powerups. The idea is not to have the slide ins appear on the tutorial run, where the player does not have any powerups

    public event OnHeadstartInputDelegate OnHeadstartInput;
    /// <summary>
    /// A plain delegate field rather than an event, so outside code can also assign or invoke it.
    /// HandleCriticalHit calls it with the shared stats when a run ends.
    /// </summary>
    public OnGameOverDelegate OnGameOver;

    /// <summary>
    /// Searches the scene with FindObjectOfType when no instance is cached, or when Unity reports
    /// the cached object as destroyed.
    /// </summary>
    public static EndlessManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(EndlessManager)) as EndlessManager;
            }
            return _instance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        stats = GameStats.Instance;
    }

    /// <summary>
    /// Must stay paired with RemoveEvents. Calling StartNewGame twice without TopMenu in between
    /// would subscribe every handler twice.
    /// </summary>
    private void CombineEvents()
    {
        enemies.OnCatchPlayer += OnCatchPlayer;
        character.OnStumble += OnStumble;
        character.OnCriticalHit += OnCriticalHit;
    }

    private void RemoveEvents()
    {
        enemies.OnCatchPlayer -= OnCatchPlayer;
        character.OnStumble -= OnStumble;
        character.OnCriticalHit -= OnCriticalHit;
    }

    public override IEnumerator TopMenu()
    {
        SoundManager.Instance.SetLoopState(LoopType.ingame);
        SoundManager.Instance.BackgroundSoundChange(true);
        RemoveEvents();
        yield return null;
    }

    public override void StartNewGame()
    {
        SoundManager.Instance.SetLoopState(LoopType.endlessStart);
        SoundManager.Instance.BackgroundSoundChange(false);
        CombineEvents();
    }

    public override IEnumerator Intro()
    {
        SoundManager.Instance.SetLoopState(LoopType.ingame);
        SoundManager.Instance.BackgroundSoundChange(false);
        Game.Instance.topMenu.StopPlayIdleRummagesAnimation();

        isDead = false;
        waitTimeBeforeScreen = 2;

        character.CharacterPickupParticleSystem.CoinEFX.transform.localPosition = PickupParticles.coinEfxOffset;

        track.Restart();

        enemies.ShowEnemies(true);
        enemies.PlayIntro();

        SpawnUpgradeManager.Instance.Restart();
        track.LayTrackPieces(0f);

        characterCamera.transform.parent.GetComponent<Animation>()["startPan"].speed = 1.2f;
        characterCamera.transform.parent.GetComponent<Animation>().CrossFade("startPan", 0.2f);
        // The tween here only serves as a timer lasting as long as the introRun clip. The loop
        // steps it once per frame.
        IEnumerator cameraMovement = myTween.To(characterAnimation.GetComponent<Animation>()["introRun"].length, null);
        float time = Time.time;
        float fov_start = characterCamera.GetComponent<Camera>().fieldOfView;
        // Target FOV is the Running state's cameraFOV divided by the camera's aspect. For example,
        // 100 at an aspect of 1.6 gives 62.5.
        float fov_end = game.Running.cameraFOV / characterCamera.GetComponent<Camera>().aspect;
        while (cameraMovement.MoveNext())
        {
            // The lerp factor grows at 0.75 per second, so it reaches the target after about 1.33
            // s. If the intro clip is shorter, the assignment after the loop snaps the FOV to the
            // target.
            characterCamera.GetComponent<Camera>().fieldOfView = Mathf.Lerp(fov_start, fov_end, (Time.time - time) * 0.75f);
            yield return null;
        }
        
        characterCamera.GetComponent<Camera>().fieldOfView = fov_end;
        enemies.enabled=true;

        if (track.IsRunningOnTutorialTrack)
        {
            enemies.ResetCatchUp();
        }

        // Slide-in powerups stay off on the tutorial track and on for any other track.
        if (track.IsRunningOnTutorialTrack)
        {
            isReadyForSlideinPowerups = false;
        }  else
        {        
            isReadyForSlideinPowerups = true;
        }

        // Stats are reset just before Running begins, so the new run counts from zero.
        game.stats.Reset();
        game.ChangeState(game.Running);
        yield return null;
    }

    /// <summary>
    /// Sets the Flypack state up as a headsprint head start, switches to it, and then notifies
    /// OnHeadstartInput listeners.
    /// </summary>
    public void Megaheadstart()
    {
        if (isDead)
        {
            return;
        }
        game.Flypack.headStart = true;
        game.Flypack.powerType = PropType.headsprint;
        game.ChangeState(game.Flypack);
        if (OnHeadstartInput != null)
        {
            OnHeadstartInput();
        }
    }

    private IEnumerator StumbleDeathSequence()
    {
        // After a 0.2 s delay, the stumble plays only if the player is still in game and is
        // neither flying nor spring jumping.
        yield return new WaitForSeconds(.2f);
        
        if (!game.IsInFlypackMode &&
            game.IsInGame.Value &&
            !game.IsInSpringJumpMode)
        {
            characterAnimation.CrossFade("stumble", 0.2f);
            if (game.CharacterState != null)
            {
                game.CharacterState.HandleCriticalHit(true);
            }
        }
    }

    public void OnStumble(BasePlayer.StumbleType stumbleType, BasePlayer.StumbleHorizontalHit horizontalHit, BasePlayer.StumbleVerticalHit verticalHit, string colliderName)
    {
        // Only acts while the character reports stumbling. It drops speed to the minimum at once
        // and leaves the stumble animation and critical hit to the delayed sequence.
        if (character.IsStumbling && game.CharacterState != null)
        {
            character.speed.currentSpeed = character.speed.speed.min;

            StartCoroutine(StumbleDeathSequence());
        }
    }

    public void OnCriticalHit(BasePlayer.CriticalHitType type)
    {
        if (game.CharacterState != null)
        {
            hitType = type;

            SoundManager.Instance.PlayAudioClip(DieSound);
            // Passes false only for FallIntoWater; every other hit type passes true.
            game.CharacterState.HandleCriticalHit(type != BasePlayer.CriticalHitType.FallIntoWater);
        }
    }

    private void OnCatchPlayer(string currentCharacterCaught, float catchUpTime, float waitTime)
    {
        // Being caught lengthens DieSequence's wait to reviveWaitTime, 3 s by default.
        waitTimeBeforeScreen = reviveWaitTime;
    }

    public override IEnumerator DelayGameOverScreen()
    {
        yield return null;
        UIScreenController.Instance.EndlessGameOverTriggered();
    }

    public override void HandleCriticalHit()
    {
        // An active helmet absorbs the hit. It restarts and quiets the enemies, ends any stumble
        // and removes the hover-helm powerup, so the run goes on.
        if (game.attachment.IsActive(game.attachment.Helmet) )
        {
            enemies.Restart(true);
            game.attachment.Helmet.Stop = CharacterAttachment.StopFlag.VUSQ;
            enemies.MuteProximityLoop();
            enemies.ResetCatchUp();
            if (character.IsStumbling)
            {
                character.StopStumble();
            }
            GameStats.Instance.RemoveHoverHelmPowerup();


        } else if (track.IsRunningOnTutorialTrack) {
            if(!goingBackToCheckpoint) {
                StartCoroutine(BackToCheckPointSequence());
            }
        } else {
            // Game-over branch: it marks the run as revivable and dead and pauses powerups before
            // the death sequence starts.
            canRevive = true;
            stats.PAUSEPOWERUPS = true;
            isDead = true;
            MovingTrain.ActivateAutoPilot();
            enemies.enabled = false;
            // The enemy reaction is chosen by which character death animation is playing:
            // death_moving gives the train sequence, intoWater gives the water sequence, and
            // anything else is a catch at the character's offset from its track x.
            if (enemies.isShowing) {
                if(characterAnimation["death_moving"].enabled) {
                    enemies.HitByTrainSequence();
                } else if(characterAnimation["intoWater"].enabled) {
                    enemies.FallIntoWater();
                } else {
                    enemies.CatchPlayer(character.x - character.GetTrackX());
                }
            }
            
            // Duration is stored before OnGameOver is invoked, so listeners see the final run
            // length.
            stats.duration = GetDuration();
            if (OnGameOver != null)
            {
                OnGameOver(stats);
            }
            // Stops coroutines started on this manager, such as a pending StumbleDeathSequence,
            // before the grounding coroutine is handed to ChangeState.
            StopAllCoroutines();
            game.ChangeState(null, SwitchToDieStateWhenGrounded());
        }
    }

	/// <summary>
	/// Clears the game state, waits backToCheckpointDelayTime, and then moves the character back
	/// only if it is still in game. With the defaults the sequence takes 0.7 + 1 = 1.7 s.
	/// </summary>
	IEnumerator BackToCheckPointSequence() {
		goingBackToCheckpoint = true;
		game.ChangeState(null);
		yield return new WaitForSeconds(backToCheckpointDelayTime);
		if(game.IsInGame.Value) {
			character.SetBackToCheckPoint(backToCheckpointZoomTime);
			yield return new WaitForSeconds(backToCheckpointZoomTime);
		}
		goingBackToCheckpoint = false;
	}

    public IEnumerator SwitchToDieStateWhenGrounded()
    {
        // Falling is capped at 2 s, so a character that never lands still reaches DieSequence.
        var time = Time.time + 2f;
        // For any hit except a water fall, gravity is applied every frame until the character is
        // grounded. A water fall simply waits 0.5 s.
        if (hitType != BasePlayer.CriticalHitType.FallIntoWater)
        {
            while (Time.time < time && !character.characterController.isGrounded)
            {
                character.MoveWithGravity();
                yield return null;
            }
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }

        game.ChangeState(null, DieSequence());
    }

    private IEnumerator DieSequence()
    {
        // Both deadlines are taken at the start. With the default 2 s, a tap can cut the wait
        // short anywhere between 0.5 s and 2 s.
        var wait = Time.time + waitTimeBeforeScreen;

        var skipTime = Time.time + 0.5f;

        while (Time.time < skipTime)
        {
            yield return null;
        }

        //checking task progress
        TasksManager.Instance.PlayerDidThis(TaskTarget.TimeDeath, Mathf.FloorToInt(GetDuration()), -1);

        // The save-me popup is offered only while fewer than 5 keys have been used this run and
        // the popup is enabled.
        bool isShowHelpMe = SaveMeManager._numberOfUsedKeysInCurrentRun < 5 && SaveMeManager.IsSaveMePopupEnabled();
        if (isShowHelpMe)
        {
            UIScreenController.Instance.QueuePopup("SaveMePopup");
        }

        // A released mouse button, or a first touch that ends or is cancelled, ends the wait
        // early.
        while (Time.time < wait )
        {
            if (Input.GetMouseButtonUp(0))
            {
                break;
            }
            if (Input.touchCount > 0)
            {
                Touch touch = Input.touches[0];
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    break;
                }
            }
            yield return null;
        }

        // When the popup was shown, this sequence ends here, and the run continues through Revive
        // or SkipRevive.
        if (!isShowHelpMe)
        {
            game.ChangeState(null, game.TopMenu());
            StartCoroutine("DelayGameOverScreen");
            canRevive = false;
            UM_OnRunDuration();
        } 
    }

    #region UMENG

    /// <summary>
    /// Sorts the run duration into buckets with inclusive upper bounds. For example, 45 s reports
    /// "RunDuration &lt;= 60" and 200 s reports "&gt; 180".
    /// </summary>
    public void UM_OnRunDuration()
    {
        float runDuration = GetDuration();
        //单局跑道时间 RunDuration
        if (runDuration <= 30)
        {
            RiseSdk.Instance.UM_onEvent("SingleRunTime", "RunDuration <= 30");
        }
        else if (runDuration <= 60)
        {
            RiseSdk.Instance.UM_onEvent("SingleRunTime", "RunDuration <= 60");
        }
        else if (runDuration <= 120)
        {
            RiseSdk.Instance.UM_onEvent("SingleRunTime", "RunDuration <= 120");
        }
        else if (runDuration <= 180)
        {
            RiseSdk.Instance.UM_onEvent("SingleRunTime", "RunDuration <= 180");
        }
        else if (runDuration > 180)
        {
            RiseSdk.Instance.UM_onEvent("SingleRunTime", "RunDuration > 180");
        }
    }
    #endregion

    /// <summary>
    /// Undoes the game-over branch of HandleCriticalHit: it resets enemies, ends any stumble,
    /// resumes powerups, stops pending death coroutines, returns to Running and restores the
    /// default wait.
    /// </summary>
    public void Revive()
    {
        game.ResetEnemy();
        if (character.IsStumbling) {
            character.StopStumble();
        }
        stats.PAUSEPOWERUPS = false;
        game.IsInGame.Value = true;
        StopAllCoroutines();
        game.ChangeState(game.Running);
        canRevive = false;
        isDead = false;
        waitTimeBeforeScreen = 2;
    }

    /// <summary>
    /// After a 0.1 s pause, ends the run the same way DieSequence does when no popup was shown.
    /// </summary>
    public IEnumerator SkipRevive()
    {
        canRevive = false;
        yield return new WaitForSeconds(0.1f);
        game.ChangeState(null, game.TopMenu());
        StartCoroutine("DelayGameOverScreen");
        UM_OnRunDuration();
    }

    public override bool IsDead()
    {
        return isDead;
    }
}
