/*
 * Drives the main menu screen. It shows or hides the corner panels based on tutorial progress,
 * slides a menu panel and a free-reward button with SpringPosition tweens, and starts endless or
 * race runs. The free reward is gated by a 180-second cooldown: the end time is held in the static
 * NextFreeDTime and mirrored to PlayerPrefs as invariant-culture text, which Awake loads and
 * SetFreeTime writes. Clicking the reward button asks the native side to play a video. The
 * finished-video event then reaches OnFreeView, which grants a key and coins and restarts the
 * cooldown, and Update brings the button back once the time passes.
 */
using UnityEngine;
using System;
using System.Globalization;
using Parse;

public class MainScreen : UIBaseScreen
{
    [SerializeField]
    private Transform topLeft;
    [SerializeField]
    private Transform topRight;
    [SerializeField]
    private Transform bottomCenter;
    [SerializeField]
    private UISprite menuSpr;
    [SerializeField]
    private BoxCollider menuMask;
    [SerializeField]
    private BoxCollider viewMask;
    [SerializeField]
    private UILabel helmetNumLabel;
    [SerializeField]
    private UISprite characterTipSpr;
    [SerializeField]
    private Transform athletics;
    [SerializeField]
    private ChestButtonInFrontUI chestBtn;
    /// <summary>
    /// Hidden while the cooldown runs. It slides between local x 0 (closed) and x -100 (open),
    /// always at y -121.
    /// </summary>
    public GameObject FreeRewardBtn;
    /// <summary>
    /// True while the topLeft panel sits slid out at x 200. Show reads it to restore the position
    /// without animating.
    /// </summary>
    private bool _menuShown = false;
    private bool _viewShown = false;
    /// <summary>
    /// Static, so every instance shares one cooldown end. It stays at DateTime.MinValue until Awake
    /// runs, so IsCoolingDownOver reports true before then.
    /// </summary>
    public static DateTime NextFreeDTime = new DateTime();
    public static string NextFreeTimeStr
    {
        get
        {
            // With nothing stored, the fallback is the current time, so on first launch Awake
            // parses a moment that DateTime.Now passes at once and the reward is available
            // immediately.
            return PlayerPrefs.GetString("NextFreeTimeStr", DateTime.Now.ToString(CultureInfo.InvariantCulture));
        }
        set
        {
            PlayerPrefs.SetString("NextFreeTimeStr", value);
        }
    }
    /// <summary>
    /// False only between a finished reward video and the end of its cooldown. Update checks it so
    /// the button is restored once per cooldown rather than every frame.
    /// </summary>
    private bool _isViewEnable = true;

    void Update()
    {
        // Runs once per cooldown, because _isViewEnable stays true until the next video finishes.
        // It also snaps the button back to its closed slide position.
        if (IsCoolingDownOver() && !_isViewEnable)
        {
            _isViewEnable = true;
            FreeRewardBtn.SetActive(true);
            _viewShown = false;
            FreeRewardBtn.transform.localPosition = new Vector3(0f, -121f, 0f);
        }
    }

    public static string GetCoolingDownTime()
    {
        // Uses the Minutes and Seconds components of the remaining span. For example, 125 seconds
        // left gives 2 minutes and 5 seconds, formatted as "02:05".
        TimeSpan t = NextFreeDTime - DateTime.Now;
        return string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
    }

    public static bool IsCoolingDownOver()
    {
        // Only a strictly later current time ends the cooldown. The exact end instant still counts
        // as cooling down.
        if (DateTime.Compare(DateTime.Now, NextFreeDTime) > 0)
        {
            return true;
        }
        return false;
    }

    private void Awake()
    {
        // Reads back the text written by SetFreeTime, using the same invariant-culture format as
        // ToString, so a changed device locale still reads it.
        NextFreeDTime = DateTime.Parse(NextFreeTimeStr, CultureInfo.InvariantCulture);
    }

    void OnEnable()
    {
        if (!GameDataInfo.Instance.tutorialCompleted)
        {
            topLeft.gameObject.SetActive(false);
            topRight.gameObject.SetActive(false);
            bottomCenter.gameObject.SetActive(false);
            athletics.gameObject.SetActive(false);
        }
        else
        {
            topLeft.gameObject.SetActive(true);
            topRight.gameObject.SetActive(true);
            bottomCenter.gameObject.SetActive(true);
            athletics.gameObject.SetActive(true);
        }
        GameDataInfo.Instance.onPowerupAmountChanged += UpdatehelmLabel;
        // Removing before adding keeps one subscription even if OnEnable runs again, so a single
        // finished video grants one reward.
        RiseSdkListener.OnRewardAdEvent -= this.OnFreeView;
        RiseSdkListener.OnRewardAdEvent += this.OnFreeView;
    }

    void OnDisable()
    {
        GameDataInfo.Instance.onPowerupAmountChanged -= UpdatehelmLabel;
        RiseSdkListener.OnRewardAdEvent -= this.OnFreeView;
    }

    void OnFreeView(RiseSdk.AdEventType type, int id, string tag)
    {
        // Only a finished reward video with id 5 counts. Other ids and event types are ignored.
        if (type == RiseSdk.AdEventType.RewardAdShowFinished && id == 5)
        {
            _isViewEnable = false;
            FreeRewardBtn.SetActive(false);
            SetFreeTime();
            GameDataInfo.Instance.amountOfKeys++;
            FreeRewardManager.Instance.SetFreeRewardType(FreeRewardType.viewcoins, 300);
        }
    }
    private static System.Action ags;
    /// <summary>
    /// A click during the cooldown does nothing. Nothing is granted here either, because the reward
    /// waits for the ad event handled in OnFreeView.
    /// </summary>
    public void FreeRewardOnClick()
    {
        if (!IsCoolingDownOver())
        {
            return;
        }
        if (UIScreenController.Instance.CheckNetwork())
        {
            // The using block releases the Java class reference right after the static call that
            // asks for the video.
            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.adventure.accatrun.CatNewRun"))
            {
                javaClass.CallStatic("onShowVideo");
            }
        }
        else
        {
            UIScreenController.Instance.PushPopup("NoNetworkPopup");
        }
    }

    public void TapEndlessStartOnClick()
    {
        Game.Instance.SetGameManager(true);
        // Players who have not finished the tutorial skip the reward offer and start straight
        // away.
        if (!GameDataInfo.Instance.tutorialCompleted)
        {
            StartGame();
            return;
        }
        if (UIScreenController.Instance.CheckNetwork())
        {
            // Online players get the offer 30% of the time. Range(0, 2) with integers excludes 2,
            // so rand is 0 or 1, splitting evenly between lifebuoy and multiply. The first
            // callback shows an ad and then starts the run, while the second starts it directly.
            if (UnityEngine.Random.value < 0.3f)
            {
                int rand = UnityEngine.Random.Range(0, 2);
                FreeRewardType type = (rand == 0 ? FreeRewardType.lifebuoy : FreeRewardType.multiply);
                FreeRewardManager.Instance.SetFreeRewardType(type, 1, false, true,
                () =>
                {
                    RiseSdk.Instance.ShowAd("custom");
                    StartGame();
                },
                StartGame);
            }
            else
            {
                StartGame();
            }
        }
        else
        {
            StartGame();
        }
    }

    public void TapAthleticsStartOnClick()
    {
        // Passes false where the endless button passes true, then uses the same StartGame path.
        Game.Instance.SetGameManager(false);
        StartGame();
    }

    public void OnMenuClick()
    {
        if (!_menuShown)
        {
            // The mask collider stays enabled until the tween's onFinished calls MenuMovingEnd, so
            // it covers the panel for the whole slide.
            menuMask.enabled = true;
            SpringPosition.Begin(topLeft.gameObject, Vector3.right * 200, 10).onFinished = MenuMovingEnd;
            _menuShown = true;
            // The sprite name matches the panel state. Show sets the same pairs when it restores
            // the position.
            menuSpr.spriteName = "Talking_icon_sq";
        }
        else
        {
            menuMask.enabled = true;

            SpringPosition.Begin(topLeft.gameObject, Vector3.zero, 10).onFinished = MenuMovingEnd;
            _menuShown = false;
            menuSpr.spriteName = "Talking_icon_cd";
        }
    }

    public void OnViewClick()
    {
        if (!_viewShown)
        {
            viewMask.enabled = true;
            // Moves 100 units left of the closed position at the same y that Update and Show use.
            // ViewMovingEnd switches the mask off when the tween ends.
            SpringPosition.Begin(FreeRewardBtn, new Vector3(-100f, -121f, 0f), 10).onFinished = ViewMovingEnd;
            _viewShown = true;
        }
        else
        {
            viewMask.enabled = true;
            SpringPosition.Begin(FreeRewardBtn, new Vector3(0f, -121f, 0f), 10).onFinished = ViewMovingEnd;
            _viewShown = false;
        }
    }
    
    void ViewMovingEnd()
    {
        viewMask.enabled = false;
    }

    void MenuMovingEnd()
    {
        menuMask.enabled = false;
    }

    public static void SetFreeTime()
    {
        // Saved in memory for this session and in PlayerPrefs, so a restart keeps the remaining
        // cooldown.
        NextFreeDTime = DateTime.Now.AddSeconds(180);

        NextFreeTimeStr = NextFreeDTime.ToString(CultureInfo.InvariantCulture);
    }

    public static void StartGame()
    {
        // When there is no Game instance, or neither the endless nor the race flag is set, the
        // final branch opens EndlessGameoverUI.
        if (Game.Instance != null && Game.Instance.IsInEndlessGame)
        {
            Game.Instance.StartNewRun(false);
            UIScreenController.Instance.PushScreen("IngameUI");
            SaveMeManager.ResetSaveMeForNewRun();
        }
        else if (Game.Instance != null && Game.Instance.IsInRaceGame)
        {
            // A race run reads the platform's reachability directly and shows the no-network popup
            // instead of the search screen.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                UIScreenController.Instance.PushPopup("NoNetworkPopup");
            }
            else
            {
                UIScreenController.Instance.PushScreen("SearchingUI");
            }
        }
        else
        {
            UIScreenController.Instance.PushScreen("EndlessGameoverUI");
        }
    }

    public override void Show()
    {
        base.Show();
        // Each popup or screen below runs at most once, because its "should" flag is cleared and
        // its "has shown" flag is set together.
        if (GameDataInfo.Instance.shouldShowDailyLandingPopup && !GameDataInfo.Instance.hasShowDailyLandingPopup)
        {
            UIScreenController.Instance.QueuePopup("DailyRewardsPopup");
            GameDataInfo.Instance.shouldShowDailyLandingPopup = false;
            GameDataInfo.Instance.hasShowDailyLandingPopup = true;
        }
        if (GameDataInfo.Instance.shouldShowTaskPopup && !GameDataInfo.Instance.hasShownTaskPopup)
        {
            UIScreenController.Instance.QueuePopup("Task_Popup");
            GameDataInfo.Instance.hasShownTaskPopup = true;
            GameDataInfo.Instance.shouldShowTaskPopup = false;
            // Returning here skips the character screen, the label refresh, the panel position
            // restore, the chest button and the asset unload for this Show call.
            return;
        }
        if (GameDataInfo.Instance.shouldShowPlayerMenuPopup && !GameDataInfo.Instance.hasShownPlayerMenuPopup)
        {
            UIScreenController.Instance.PushScreen("CharacterScreen");
            GameDataInfo.Instance.hasShownPlayerMenuPopup = true;
            GameDataInfo.Instance.shouldShowPlayerMenuPopup = false;
        }
        UpdatehelmLabel();
        UpdateCharacterTip();
        if (_menuShown == true)
        {
            topLeft.localPosition = Vector3.right * 200;
            menuSpr.spriteName = "Talking_icon_sq";
        }
        else
        {
            topLeft.localPosition = Vector3.zero;
            menuSpr.spriteName = "Talking_icon_cd";
        }
        if (_viewShown)
        {
            FreeRewardBtn.transform.localPosition = new Vector3(-100f, -121f, 0f);
        }
        else
        {
            FreeRewardBtn.transform.localPosition = new Vector3(0f, -121f, 0f);
        }
        chestBtn.Show();

        // After the layout is restored, Show releases unreferenced assets and forces a garbage
        // collection on every screen show.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    void UpdatehelmLabel()
    {
        // Subscribed to onPowerupAmountChanged in OnEnable, so the helmet count follows changes
        // while the screen is enabled.
        helmetNumLabel.text = GameDataInfo.Instance.GetUpgradeAmount(PropType.helmet).ToString();
    }

    void UpdateCharacterTip()
    {
        // The tip sprite shows only while a character or theme can be unlocked.
        characterTipSpr.enabled = GameDataInfo.Instance.CanUnlockCharacterOrCTheme();
    }
}
