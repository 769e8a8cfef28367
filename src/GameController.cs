/*
 * Runs the parking-slot game loop. It reads touches to select, drag, merge, swap, delete or unlock
 * cars in slots, and to send cars to the road. It keeps coins, gems, player level, exp progress
 * and max car level in PlayerPrefs, and raises change callbacks when they are set. It runs the x2
 * speed boost by tweening Time.timeScale against a countdown in real seconds, drops bonus boxes on
 * a random timer and pays offline earnings from the saved quit time. Awake must run first: it sets
 * Instance, the z=0 plane and the camera. Start then loads slots, pays offline earnings and
 * restores the boost, in that order. Update handles input and the boost every frame, and bonus
 * boxes only once the tutorial is finished.
 */
using DG.Tweening;
using FMod;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// Game controller, 
/// Check player input and manager data update
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so whichever controller ran Awake last is the one other classes reach.
    /// </summary>
    public static GameController Instance;

    #region Object references
    /// <summary>
    /// Overlay whose alpha PlayRunningSlotNotify flashes and ResetRunningSlotNotify sets back to
    /// zero.
    /// </summary>
    [SerializeField]
    private Image RunningSlotNotify;

    /// <summary>
    /// Fill image for the remaining x2 time, set by UpdateX2Progress.
    /// </summary>
    [SerializeField]
    private Image _x2SpeedImgProgress;

    /// <summary>
    /// Lower bound in seconds for the bonus box interval. RandomTimeBonus picks between this and
    /// this plus 5, so 10 gives 10 to 15 seconds.
    /// </summary>
    [SerializeField] private float timeBonus = 10;

    /// <summary>
    /// Interval that CheckAutoBonus compares _lastTimeBonus against. It is picked once, in Start.
    /// </summary>
    [SerializeField] private float _curTimeBonus;

    #region manager
    
    /// <summary>
    /// Receives the on-road car count from InitSlot and UpdateNumCarOnRoad, and refreshes its slot
    /// limit from AddRunningSlot.
    /// </summary>
    public RunningSlotManager RunningSlotManager;
    
    #endregion

    #region LayerMask

    /// <summary>
    /// Layer for the raycasts that find the slot under the finger on touch begin, drag and release.
    /// </summary>
    [Header("LAYER MASK")]
    [SerializeField] private LayerMask _menuSlotLayer;
    /// <summary>
    /// On release, a hit on this layer deletes the selected car.
    /// </summary>
    [SerializeField] private LayerMask _trashLayer;

    #endregion

    #region UI References

    [Space]
    [Header("UI REFERENCES")]
    public RectTransform IngameRegion;
    /// <summary>
    /// Hidden in Awake and then toggled by StartGame and StopGame together with IsPlaying.
    /// </summary>
    [SerializeField] private GameObject _inGameObj;
    /// <summary>
    /// Indexed by slot. UpdateDataForSlots pairs entry i with saved car i, and GetListEmptySlots
    /// reads the first MaxParkingSlots entries, so the list needs at least that many.
    /// </summary>
    [SerializeField] public List<MenuSlotItem> _menuSlotItems;
    public TrashButton TrashButton;

    #endregion

    #region Input Buffers

    /// <summary>
    /// Scratch values for GetWorldPositionOnPlane. _xy is the z=0 plane built in Awake.
    /// </summary>
    private Ray _ray;
    private Plane _xy;
    private float _distance;
    /// <summary>
    /// World position of the first touch, or of the mouse, on the z=0 plane. It is refreshed every
    /// frame while playing.
    /// </summary>
    public Vector3 _mousePosition;
    /// <summary>
    /// Set on a touch begin that reaches a slot and is not handled right away. Drag handling runs
    /// only while it is set, and touch end clears it.
    /// </summary>
    private bool IsPress;
    /// <summary>
    /// While false, PlayerInput ignores all input.
    /// </summary>
    public static bool IsPlaying = false;

    #endregion

    #region InGameData

    /// <summary>
    /// Exp needed for the next level: 24 + PlayerExp^4.3. PlayerExp 0 needs 24; PlayerExp 2 needs
    /// 24 + 19.7 = 43.7.
    /// </summary>
    private double _targetExp;
    /// <summary>
    /// Number of unlocked slots, recomputed in UpdateDataForSlots. Bonus boxes spawn only while
    /// NumSlotHasCar is below it.
    /// </summary>
    public int CurMaxSlots = 8; //8car
    #endregion

    #region X2 Speed

    /// <summary>
    /// Set by SetX2Speed and cleared only when the wind-down tween in CheckX2Speed completes.
    /// </summary>
    public bool IsX2Speed;
    /// <summary>
    /// Scaled time at which the boost last started.
    /// </summary>
    private float StartTimeX2;
    private bool _isPausingX2 = false;

    #endregion

    /// <summary>
    /// Compared against NumRunSlotAvaible before a car may join the road. Offline earnings are paid
    /// only while it is above zero.
    /// </summary>
    [SerializeField] public int NumCarInRoad;
    /// <summary>
    /// Seconds of real time since the last bonus box. It grows in CheckAutoBonus and resets after a
    /// spawn or a deletion.
    /// </summary>
    [SerializeField] private float _lastTimeBonus;

    /// <summary>
    /// Unlocked slots holding a car or box. A box spawn raises it; a deletion or a finished merge
    /// lowers it.
    /// </summary>
    [SerializeField] public int NumSlotHasCar;

    /// <summary>
    /// Slot whose car was picked on touch begin. It is the drag source and is cleared on touch end.
    /// </summary>
    private MenuSlotItem _curSlotItem1;
    /// <summary>
    /// Slot under the finger chosen as the merge or swap target. It is cleared on touch end.
    /// </summary>
    private MenuSlotItem _curSlotItem2;
    /// <summary>
    /// Collider hit on touch begin. Drag updates run only while this is set, so taps that open a
    /// box or recall a car clear it.
    /// </summary>
    private Collider2D _curSlotItemTemp;
    private Camera _cam;
    /// <summary>
    /// Set at the end of InitSlot. Resuming from pause checks offline earnings only after this is
    /// set.
    /// </summary>
    private bool _isInited = false;

    /// <summary>
    /// Both hold the number of car definitions. MergeCar merges only cars whose level is below
    /// TotalCarOfData - 1.
    /// </summary>
    public int TotalCarIngame;
    public int TotalCarOfData;
    #endregion

    #region Tutorial Action

    /// <summary>
    /// Raised by the Init coroutine half a second after the game page becomes active.
    /// </summary>
    public static Action OnInitCompleted;

    /// <summary>
    /// Raised from the merge animation callbacks once the merged car has levelled up.
    /// </summary>
    public static Action OnMergeCompleted;

    public static Action OnSetCarToTheRoadCompleted;

    public static Action OnFirstQuickBuyCompleted;

    public static Action OnFirstX2SpeedCompleted;

    public static Action OnClickX2SpeedCompleted;
    #endregion
    /// <summary>
    /// Pending boxes. CheckUFOBonuse places them into empty slots and subtracts one per box placed;
    /// any that find no slot stay pending.
    /// </summary>
    public int UFOBonuseNumber;
    /// <summary>
    /// Time and slot of the last single tap on a car, used to detect a double tap.
    /// </summary>
    private float firstTapTime;
    private MenuSlotItem firstObjTab;
    /// <summary>
    /// Locked slot touched on begin. On release, a locked slot under the finger gets SetUnlockSlot.
    /// </summary>
    private MenuSlotItem _lockedSlotItem;

    /// <summary>
    /// When set, the next resume from pause only clears it and skips the offline earning check.
    /// </summary>
    public static bool IsShowAds;

    /// <summary>
    /// Remaining boost in real seconds. It is copied to X2TimeCountDownSave on pause, on quit and
    /// in CheckOfflineEarning.
    /// </summary>
    public float X2TimeCountDown;

    /// <summary>
    /// Saved boost time. PlayerPrefs.GetFloat returns 0 when no value is stored, so a new install
    /// starts with no boost.
    /// </summary>
    public float X2TimeCountDownSave
    {
        get
        {
            return PlayerPrefs.GetFloat("X2TimeCountDown");
        }
        set
        {
            PlayerPrefs.SetFloat("X2TimeCountDown", value);
        }

    }

	/// <summary>
	/// PlayerPrefs has no double, so coins are stored as a string and parsed back, starting at 20.
	/// Each set raises OnTotalCoinChanged with the new total.
	/// </summary>
	public double TotalCoin
    {
        get
        {
            return double.Parse(PlayerPrefs.GetString("TotalCoins", "20"));
        }
        set
        {
            PlayerPrefs.SetString("TotalCoins", value.ToString());
            if(OnTotalCoinChanged != null)
            {
                OnTotalCoinChanged(value);
            }
        }
    }

    public Action<double> OnTotalCoinChanged;

    /// <summary>
    /// Starts at 3 gems. Each set raises OnTotalGemChanged.
    /// </summary>
    public int TotalGem
    {
        get
        {
            return PlayerPrefs.GetInt("TotalGems", 3);
        }
        set
        {
            PlayerPrefs.SetInt("TotalGems", value);
            if(OnTotalGemChanged != null)
            {
                OnTotalGemChanged(value);
            }
        }
    }

    public Action<int> OnTotalGemChanged;

    /// <summary>
    /// Zero-based player level counter. AddExp raises it by one and uses it to index
    /// ExpInfors.Levels; the level-up popup shows it plus one.
    /// </summary>
    public int PlayerExp
    {
        get
        {
            return PlayerPrefs.GetInt("PlayerExp");
        }
        set
        {
            PlayerPrefs.SetInt("PlayerExp", value); if (OnPlayerExpChanged != null)
            {
                OnPlayerExpChanged(value);
            }

        }
    }

    public Action<int> OnPlayerExpChanged;

    /// <summary>
    /// Exp gathered toward _targetExp, stored as a string and starting at 0. The surplus carries
    /// over when AddExp's popup callback subtracts the target.
    /// </summary>
    public double PlayerExpProgress
    {
        get
        {
            return double.Parse(PlayerPrefs.GetString("PlayerExProgress", "0"));
        }
        set
        {
            PlayerPrefs.SetString("PlayerExProgress", value.ToString());

            if (OnPlayerExpProgressChanged != null)
            {
                OnPlayerExpProgressChanged(value);
            }
        }
    }

    public Action<double> OnPlayerExpProgressChanged;

    /// <summary>
    /// Highest zero-based car level reached. A merge that creates a new top level sets it, and
    /// bonus and box levels derive from it.
    /// </summary>
    public int MaxLevelCar
    {
        get
        {
            return PlayerPrefs.GetInt("MaxLevelCar",0);
        }
        set
        {
            PlayerPrefs.SetInt("MaxLevelCar", value);
        }
    }

    /// <summary>
    /// Local time as DateTime.ToBinary. If nothing is saved, the getter returns the current time,
    /// so the first check sees almost no elapsed time.
    /// </summary>
    public long LastTimeQuit
    {
        get
        {
            return long.Parse(PlayerPrefs.GetString("LastTimeQuit", GetDateTimeBinary().ToString()));
        }
        set
        {
            PlayerPrefs.SetString("LastTimeQuit", value.ToString());
        }
    }

    /// <summary>
    /// ToBinary keeps the DateTime kind, which DateTime.FromBinary restores in CheckOfflineEarning.
    /// </summary>
    public long GetDateTimeBinary()
    {
        return System.DateTime.Now.ToBinary();
    }

    public DateTime GetDateTime()
    {
        return DateTime.Now;
    }

    /// <summary>
    /// Only checks, never deducts. When gems fall short, it shows the not-enough-gems notice and
    /// returns false.
    /// </summary>
    public bool CheckEnoughGem(int price)
    {
        if (price <= TotalGem)
        {
            return true;
        }
        else
        {
            NotifyManager.Instance.ShowNotEnoughGemNotify();
            return false;
        }
    }

    /// <summary>
    /// Only checks, never deducts. When coins fall short, it shows the not-enough-coins notice and
    /// returns false.
    /// </summary>
    public bool CheckEnoughCoin(double price)
    {
        if (price <= TotalCoin)
        {
            return true;
        }
        else
        {
            NotifyManager.Instance.ShowNotEnoughCoinNotify();
            return false;
        }
    }

    #region Unity function

    /// <summary>
    /// Caps the frame rate at 300, keeps the screen awake and publishes Instance before any Start
    /// runs. It also builds the z=0 input plane, caches the main camera, computes the first exp
    /// target and hides the notify overlay.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = 300;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Instance = this;
        _inGameObj.SetActive(false);

        _xy = new Plane(Vector3.forward, Vector3.zero);

        _cam = Camera.main;

        UpdateTargetExp();

        // The bonus timer starts at the time since startup rather than zero.
        _lastTimeBonus = Time.time;

        ResetRunningSlotNotify();
    }

    /// <summary>
    /// Runs after InitSlot in Start, so it reads the boost time that CheckOfflineEarning already
    /// reduced, and resumes the boost only if time is left.
    /// </summary>
    private void InitData()
    {
        X2TimeCountDown = X2TimeCountDownSave;
        if(X2TimeCountDown > 0)
        {
            SetX2Speed();
        }
       
    }

    private void UpdateTargetExp()
    {
        _targetExp = 24 + System.Math.Pow(PlayerExp, 4.3f);
    }

    /// <summary>
    /// InitSlot must run first: it loads slot data, pays offline earnings and sets the road count.
    /// After that the car counts, bonus interval and boost restore are set up before the Init
    /// coroutine starts.
    /// </summary>
    void Start()
    {
        InitSlot();
        
        TotalCarIngame = GameData.Instance.CarsInfor.Cars.Count;
        TotalCarOfData = TotalCarIngame;

        RandomTimeBonus();
        InitData();
        UpdateX2Progress();
        StartCoroutine(Init());

        CheckUnlockBackground2();

        // Removed again in OnDestroy, so a destroyed controller stops receiving ad-closed events.
        RewardedAds.OnClosedAds += OnRewardedAdsClosed;
    }

    /// <summary>
    /// Only an ad watched to the end counts toward the watch-ad daily quest.
    /// </summary>
    void OnRewardedAdsClosed(bool completed)
    {
        if (completed)
        {
            GameData.Instance.CountDailyQuest(DailyQuestType.Watch_ad_once);
        }
    }

    private void OnDestroy()
    {
        RewardedAds.OnClosedAds -= OnRewardedAdsClosed;
    }

    /// <summary>
    /// Waits for the end of the first frame, then for the game page to become active, then half a
    /// second, and only then raises OnInitCompleted.
    /// </summary>
    IEnumerator Init()
    {

        yield return new WaitForEndOfFrame();

        yield return new WaitUntil(() => UiManager.Instance.GamePage.gameObject.activeInHierarchy);

        // WaitForSeconds uses scaled time, so under the 3x boost this wait is shorter in real
        // time.
        yield return new WaitForSeconds(0.5f);

        if (OnInitCompleted != null)
        {
            OnInitCompleted();
        }
    }

	/// <summary>
	/// Input and the boost countdown run every frame; automatic bonus boxes start only after the
	/// tutorial is finished.
	/// </summary>
	private void Update()
	{
		PlayerInput();
		CheckX2Speed();

		if (TutorialPage.IsFinish)
		{
			CheckAutoBonus();
		}
	}

    /// <summary>
    /// The loop count is fixed from the pending count at entry. Each pass places at most one box,
    /// so 3 pending with 1 empty slot places one box and leaves 2 pending.
    /// </summary>
    public void CheckUFOBonuse()
    {
        if(UFOBonuseNumber > 0)
        {
            for(int i = UFOBonuseNumber,j=  0; j < i; j++)
            {
                UFOBonusBox();
            }
        }
    }
  
    /// <summary>
    /// Puts a box into the first empty unlocked slot, with a car six levels below MaxLevelCar,
    /// never below 0. MaxLevelCar 9 gives level 3, counted as a level-4 buy for quests.
    /// </summary>
    private void UFOBonusBox()
    {
        List<MenuSlotItem> emptySlotItems = GetListEmptySlots();

        if (emptySlotItems.Count > 0)
        {
            int randomLevel = MaxLevelCar - 6;
            if (randomLevel < 0)
            {
                randomLevel = 0;
            }

            MenuSlotItem menuSlotItem = emptySlotItems[0];
            menuSlotItem.AddNewCar(randomLevel);
            menuSlotItem.SetHasBox(true,true);
            NumSlotHasCar++;

            GameData.Instance.CountDailyQuest(DailyQuestType.Buy_5_Vehicles);
            GameData.Instance.CountBuyLv(randomLevel + 1);
            SoundController.Instance.PlaySoundEffect(SoundController.Instance.Buy);

            UFOBonuseNumber--;
        }
    }

    public void StartGame()
    {
        _inGameObj.SetActive(true);
        IsPlaying = true;
    }

    public void StopGame()
    {
        _inGameObj.SetActive(false);
        IsPlaying = false;
    }

    /// <summary>
    /// The timer grows by real time on every call, even while all slots are full. Once a slot frees
    /// up, a box can follow at once, unless a deletion has reset the timer.
    /// </summary>
    public void CheckAutoBonus()
    {
        if (NumSlotHasCar < CurMaxSlots)
        {
            if (_lastTimeBonus >= _curTimeBonus)
            {
                if (UiManager.Instance.CanGetBonus())
                {
                    SpawnBonus();

                    _lastTimeBonus = 0;
                }
                
            }
        }

        _lastTimeBonus += Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Picks a random empty unlocked slot. It relies on the NumSlotHasCar &lt; CurMaxSlots check in
    /// CheckAutoBonus to mean the list is not empty.
    /// </summary>
    private void SpawnBonus()
    {
        List<MenuSlotItem> emptySlotItems = GetListEmptySlots();

        int randIndex = UnityEngine.Random.Range(0, emptySlotItems.Count);
        MenuSlotItem menuSlotItem = emptySlotItems[randIndex];
        menuSlotItem.SetHasBox(true, true);
        NumSlotHasCar++;

        SoundController.Instance.PlaySoundEffect(SoundController.Instance.FreeBonus);
    }

    public void ResetLastTimeBonus()
    {
        _lastTimeBonus = 0;
    }

    /// <summary>
    /// While the boost runs, this redraws the progress bar, starts the wind-down when the time
    /// reaches zero, and counts the time down without letting it go below zero.
    /// </summary>
    void CheckX2Speed()
    {

        if (IsX2Speed)
        {
            UpdateX2Progress();

            // _isPausingX2 keeps this to one 2-to-1 time-scale tween until it finishes and clears
            // IsX2Speed.
            if (X2TimeCountDown <= 0 && !_isPausingX2)
            {
                _isPausingX2 = true;
                // Eases the time scale from 2 to 1 over one second. OnComplete ends the boost,
                // hides the x2 badge and switches back to the menu music.
                DOVirtual.Float(2f, 1f, 1f, (float value) =>
                {
                    Time.timeScale = value;
                }).
                       OnComplete(() =>
                       {
                           _isPausingX2 = false;
                           IsX2Speed = false;
                           UiManager.Instance.GamePage.X2Speed.SetActive(false);
                           SoundController.Instance.PlayBackgroundMusic(SoundController.Instance.MenuBackgroundSound);
                       });
            }
            

            // Unscaled time counts the boost down in real seconds, whatever the timeScale.
            X2TimeCountDown -= Time.unscaledDeltaTime;
            if(X2TimeCountDown < 0)
            {
                X2TimeCountDown = 0;
            }
        }
    }

    private void UpdateX2Progress()
    {
        // 1800 seconds, the most x2 time, is a full progress bar. Example: 900 s left fills it half
        // way.
        _x2SpeedImgProgress.fillAmount = X2TimeCountDown / 1800f;
    }

    /// <summary>
    /// Reads only the first touch: true while it is moving. A finger resting still reports neither
    /// this nor begin or end.
    /// </summary>
    private bool CheckMouseButton()
    {
        return Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Moved;
    }

    /// <summary>
    /// True only on the frame the first touch begins.
    /// </summary>
    private bool CheckMouseButtonDown()
    {
        return Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began;
    }

    /// <summary>
    /// True only on the frame the first touch ends.
    /// </summary>
    private bool CheckMouseButtonUp()
    {
        return Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended;
    }

    /// <summary>
    /// Each touch goes through three phases. Begin picks a slot and decides the action. Move shows
    /// the drag preview and tracks the target slot. End sends the car to the road, deletes it,
    /// merges or swaps, or unlocks a slot.
    /// </summary>
    void PlayerInput()
    {
        if (IsPlaying)
        {
            _mousePosition = GetMousePosition();

            // Zeroing z keeps every raycast origin on the slot plane.
            _mousePosition.z = 0;

            if (CheckMouseButtonDown())
            {
                // The tap effect plays before the CanPlay check, so it shows even while the UI
                // blocks play.
                EffectPool.Instance.SpawnTapEffect(_mousePosition);

                if (UiManager.Instance.CanPlay() == false)
                    return;

                IsPress = true;

                //Slot input              
                _curSlotItemTemp = Physics2D.Raycast(_mousePosition + Vector3.forward * 10, Vector3.back, 100f, _menuSlotLayer).collider;

                if (_curSlotItemTemp != null)
                {
                    MenuSlotItem slotItem = _curSlotItemTemp.GetComponent<MenuSlotItem>();

                    if (slotItem != null)
                    {
                        // Checked in this order: locked slot, box or swapping slot, car on the
                        // road, filled slot. An empty unlocked slot does nothing but leaves
                        // IsPress and _curSlotItemTemp set.
                        if(slotItem.CarData.IsUnlocked == false)
                        {
                            _lockedSlotItem = slotItem;
                        }
                        else if (slotItem.IsBox || slotItem.IsSwaping)
                        {
                            // A tap opens the box. Clearing the press keeps the drag phase from
                            // running for this touch.
                            slotItem.ActiveBox();

                            _curSlotItemTemp = null;
                            IsPress = false;
                        }
                        else if (slotItem.CarData.IsOnRoad)
                        {                           
                            // A tap on a slot whose car is on the road calls the car back.
                            slotItem.SetReturnCarToTheSlot();

                            _curSlotItemTemp = null;
                            IsPress = false;
                        }
                        else if (slotItem.CarData.IsEmpty == false)
                        {
                            
                            // A second tap on the same car within 0.3 s of real time sends it
                            // straight to the road.
                            if (Time.realtimeSinceStartup - firstTapTime < 0.3f && firstObjTab == slotItem)
                            {
                                // The early return leaves the slot unselected and the trash button
                                // hidden.
                                slotItem.SetCarOnRoad();
                                return;
                            }
                            else
                            {
                                // First tap: select the car, show the trash button and remember
                                // the tap for double-tap detection.
                                _curSlotItem1 = slotItem;
                                _curSlotItem1.SetCarIsSelected();
                                TrashButton.SetActiveTrash();

                                firstObjTab = slotItem;
                                firstTapTime = Time.realtimeSinceStartup;
                            }                         
                        }                        
                    }                   
                }
            }
            else
            if (CheckMouseButton() || CheckMouseButtonDown())
            {   
                if (IsPress)
                {
                    if (_curSlotItemTemp != null)
                    {
                        if (UiManager.Instance.CanPlay() == false)
                            return;

                        if (_curSlotItem1 != null)
                        {
                            // The preview follows the finger. Running slots are highlighted while
                            // the road has room, passing whether this car flies.
                            _curSlotItem1.UpdatePreview2Position(_mousePosition);
                            if (NumCarInRoad < GameData.Instance.CarData.NumRunSlotAvaible)
                            {
                                CarRunManager.Instance.ShowAvaiableEffect(GameData.Instance.IsCarFly(_curSlotItem1.SlotIndex));
                            }
                        }

                        RaycastHit2D hits = Physics2D.Raycast(_mousePosition + Vector3.forward * 10, Vector3.back, 100f, _menuSlotLayer);

                        // Slots with IsLock set, such as a merge target mid-animation, are never
                        // chosen. Moving straight from one slot to another takes two move frames:
                        // one clears the old target and the next picks the new one.
                        if (hits.collider != null && hits.collider.GetComponent<MenuSlotItem>().IsLock == false)
                        {
                            if (_curSlotItem1 != null && hits.collider.gameObject != _curSlotItem1.gameObject && _curSlotItem2 == null)
                            {
                                _curSlotItem2 = hits.collider.GetComponent<MenuSlotItem>();
                                _curSlotItem2.SetCarIsSelected2();
                            }
                            else if (_curSlotItem2 != null && hits.collider.transform != _curSlotItem2.transform)
                            {
                                _curSlotItem2.SetCarIsDeselected2();
                                _curSlotItem2 = null;
                            }
                        }
                        else
                        {
                            // Leaving every slot drops the current target.
                            if (_curSlotItem2 != null)
                            {
                                _curSlotItem2.SetCarIsDeselected2();
                                _curSlotItem2 = null;
                            }
                        }

                    }
                }
            }
            else if (CheckMouseButtonUp())
            {
                // The position is read again so the release uses the final touch point.
                if (_curSlotItem1 != null)
                {
                    _mousePosition.z = 0;

                    _mousePosition = GetMousePosition();
                    //Ingame region
                    if (RectTransformUtility.RectangleContainsScreenPoint(IngameRegion, _mousePosition) && TutorialPage.Instance.IsFirstMerge)
                    {
                        _curSlotItem1.SetCarOnRoad();
                        CarRunManager.Instance.HideAvaiableEffect(GameData.Instance.IsCarFly(_curSlotItem1.SlotIndex));
                        TrashButton.SetDeactiveTrash();
                    }
                    else
                    {
                        // Before that step, a release inside the region shows a notice and then
                        // falls through to the trash and merge checks.
                        if(TutorialPage.Instance.IsFirstMerge == false && RectTransformUtility.RectangleContainsScreenPoint(IngameRegion, _mousePosition))
                        {
                            NotifyManager.Instance.ShowShowNotAvailableYet();
                        }

                        //Trash check
                        Collider2D trash = Physics2D.Raycast(_mousePosition + Vector3.forward * 10, Vector3.back, 100f, _trashLayer).collider;

                        // No trash under the finger: the source is deselected, and a merge or swap
                        // runs only if the target holds no box, is unlocked and is not swapping.
                        if (trash == null)
                        {
                            _curSlotItem1.SetCarIsDeselected();

                            if (_curSlotItem2 != null)
                            {
                                if (_curSlotItem2.IsBox == false && _curSlotItem2.CarData.IsUnlocked && _curSlotItem2.IsSwaping == false)
                                {
                                    MergeCar();
                                }
                            }

                            TrashButton.SetDeactiveTrash();
                            CarRunManager.Instance.HideAvaiableEffect(GameData.Instance.IsCarFly(_curSlotItem1.SlotIndex));

                        }
                        else //Delete
                        {
                            // Deleting empties and saves the slot, lowers the car count, resets
                            // the bonus timer and then places any pending UFO boxes, which may
                            // take the freed slot.
                            SoundController.Instance.PlaySoundEffect(SoundController.Instance.Trash);

                            _curSlotItem1.SetEmpty();
                            GameData.Instance.CarData.Save();

                            TrashButton.SetRemoveItem();

                            MyAnalytics.Instance.LogDeleteCar();
                            NumSlotHasCar--;

                            _lastTimeBonus = 0;

                            CarRunManager.Instance.HideAvaiableEffect(GameData.Instance.IsCarFly(_curSlotItem1.SlotIndex));

                            CheckUFOBonuse();

                        }
                    }

                    // The selection is cleared whatever the outcome.
                    _curSlotItem1 = null;
                    _curSlotItem2 = null;
                }

                // Unlocks whichever locked slot is under the finger at release, which need not be
                // the slot touched on begin.
                if(_lockedSlotItem != null)
                {
                    RaycastHit2D hits = Physics2D.Raycast(_mousePosition + Vector3.forward * 10, Vector3.back, 100f, _menuSlotLayer);


                    if (hits.collider != null && hits.collider.GetComponent<MenuSlotItem>().CarData.IsUnlocked == false)
                    {
                        hits.collider.GetComponent<MenuSlotItem>().SetUnlockSlot();

                        _curSlotItemTemp = null;
                        IsPress = false;
                    }
                    _lockedSlotItem = null;
                }
                // Ends the press for every release, including one that started on an empty slot.
                IsPress = false;
            }
        }
    }

    /// <summary>
    /// Get nearestslot exclude slot2 ( slot 1 ).
    /// </summary>
    public MenuSlotItem GetNeartestMenuSlot(MenuSlotItem curItem)
    {
        // Returns null while the dragged object is within 0.5 units of its own slot.
        float curDistance = Vector2.Distance(curItem.transform.position, curItem.SelectObject.transform.position);

        if (curDistance < 0.5)
        {
            return null;
        }

        // Slots 100 or more units from the dragged object are never picked.
        float minDistance = 100;

        MenuSlotItem outItem = null;

        for (int i = 0, imax = _menuSlotItems.Count; i < imax; i++)
        {
            MenuSlotItem slot = _menuSlotItems[i];
            if (curItem != slot)
            {
                float distance = Vector2.Distance(slot.transform.position, curItem.SelectObject.transform.position);
                if (distance < minDistance)
                {
                    outItem = slot;
                    minDistance = distance;
                }
            }
        }

        // Returns null when the nearest other slot is closer to the source slot than the drag
        // offset. With slots 1 unit apart and a drag of 1.5, this gives null.
        if (Vector2.Distance(outItem.transform.position, curItem.transform.position) < curDistance)
        {
            return null;
        }
        else
        {
            return outItem;
        }
    }

    /// <summary>
    /// Merges only when the source is below the top level, the target holds a car of the same level
    /// and that car is not on the road; every other case swaps the two slots. After either path,
    /// pending UFO boxes are placed.
    /// </summary>
    private void MergeCar()
    {
        MenuSlotItem slot1 = _curSlotItem1;
        MenuSlotItem slot2 = _curSlotItem2;

        Vector3 pos = slot2.transform.position;

        // With 30 car definitions, levels 0 to 28 can merge; a level-29 car can only swap.
        if (_curSlotItem1.CarData.Level < TotalCarOfData - 1)
        {
            if (!slot2.CarData.IsEmpty)
            {
                if (slot1.CarData.Level == slot2.CarData.Level)
                {
                    if (!slot2.CarData.IsOnRoad)
                    {
                        MyAnalytics.Instance.LogMerge();
                        slot2.SetStartLevelUp();

                        #region Max Level Set
                        // The source level, zero-based. The merged car becomes newlevel + 1, and
                        // quests count it as the 1-based level newlevel + 2.
                        int newlevel = slot1.CarData.Level;

                        GameData.Instance.CountBuyLv(newlevel + 2);//1->2

                        //Combo
                        UiManager.Instance.ComboBar.AddPoints(20f);

                        // A new top level is reached when the source level is at least
                        // MaxLevelCar. With MaxLevelCar 5, merging two level-5 cars makes level 6,
                        // sets MaxLevelCar to 6 and shows the unlock page.
                        if (newlevel >= MaxLevelCar)
                        {
                            SoundController.Instance.PlaySoundEffect(SoundController.Instance.Merge);

                            MaxLevelCar = newlevel + 1;

                            UiManager.Instance.UnlockPage.ShowMerge(newlevel, () =>
                             {
                                 slot2.SetLevelUp();

                                 AddExp(GameData.Instance.GetCarInforByLevel(newlevel).Exp);

                                 slot2 = null;

                                 GameData.Instance.CarData.Save();
                                 NumSlotHasCar--;

                                 EffectController.Instance.SpawnExpEffect(pos, ()=> { });
                                 CheckShowRate();

                                 if (OnMergeCompleted != null)
                                 {
                                     OnMergeCompleted();
                                 }

                                 //background
                                 if (MaxLevelCar >= 15 && GameData.Instance.BackgroundDatas.Datas[1].Bought == false)
                                 {
                                     UiManager.Instance.ConfigurationPage.ShowUnlockBackground(GameData.Instance.BackgroundInfors.Rows[1].Icon);
                                     GameData.Instance.BackgroundDatas.Datas[1].Bought = true;
                                     GameData.Instance.BackgroundDatas.Save();
                                     BackgroundShopGroup.IsNeedUpdate = true;
                                 }
                             });

                            MyAnalytics.Instance.LogNewCar(MaxLevelCar);
                            UiManager.Instance.GamePage.IsShopNotify = true;
                        }
                        else
                        {
                            SoundController.Instance.PlaySoundEffect(SoundController.Instance.Merge);

                            // Locking the target keeps it from being picked as a drag target until
                            // the merge animation's callback unlocks it.
                            slot2.IsLock = true;

                            UiPool.Instance.GetMergeAnimObj(
                                slot2.GetViewPosition(),
                                slot1.GetPreviewSprite(),
                                () =>
                                {
                                    slot2.IsLock = false;
                                    slot2.SetLevelUp();
                                    AddExp(GameData.Instance.GetCarInforByLevel(newlevel).Exp);
                                    slot2 = null;
                                    GameData.Instance.CarData.Save();
                                    NumSlotHasCar--;

                                    EffectController.Instance.SpawnExpEffect(pos, () => { });

                                    if (OnMergeCompleted != null)
                                    {
                                        OnMergeCompleted();
                                    }
                                }
                                );
                        }
                        #endregion

                        slot2.SetCarIsDeselected2();
                        // The source slot is emptied and the target deselected right here; the
                        // level-up and car count change happen in the callbacks above.
                        slot1.SetEmpty();

                        GameData.Instance.CountDailyQuest(DailyQuestType.Merge_5_time);
                    }                      
                    else
                    {
                        // Same level but the target car is on the road, so the two slots swap
                        // instead.
                        slot1.Swap(slot2);
                        GameData.Instance.CarData.Save();
                    }

                }
                else
                {
                    //Swap
                    slot1.Swap(slot2);
                    GameData.Instance.CarData.Save();
                }
            }
            else
            {
                //Swap
                slot1.Swap(slot2);
                GameData.Instance.CarData.Save();
            }
        }
        else
        {
            //Swap
            slot1.Swap(slot2);

            GameData.Instance.CarData.Save();
        }

        // A merge empties the source slot, so pending boxes may land there.
        CheckUFOBonuse();
    }

    /// <summary>
    /// At startup, a MaxLevelCar of 16 or more marks background 1 as bought and saves it, without
    /// showing a popup.
    /// </summary>
    void CheckUnlockBackground2()
    {
        if (MaxLevelCar >= 16 && GameData.Instance.BackgroundDatas.Datas[1].Bought == false)
        {
            GameData.Instance.BackgroundDatas.Datas[1].Bought = true;
            GameData.Instance.BackgroundDatas.Save();
        }
    }
    /// <summary>
    /// Shows the rate popup when MaxLevelCar is 11, 16 or 19, unless rating was already clicked,
    /// and then calls its yes handler right away.
    /// </summary>
    public void CheckShowRate()
    {
        if (RatePopup.IsRateClicked)
            return;

        if (MaxLevelCar == 11 || MaxLevelCar == 16 || MaxLevelCar == 19)
        {
            UiManager.Instance.RatePopup.Show();
            UiManager.Instance.RatePopup.ButtonYesClick();
        }

    }

    /// <summary>
    /// Uses the first touch if there is one, otherwise the mouse position.
    /// </summary>
    private Vector3 GetMousePosition()
    {
        if (Input.touchCount > 0)
        {
            return GetWorldPositionOnPlane(Input.touches[0].position);
        }

        return GetWorldPositionOnPlane(Input.mousePosition);
    }

    /// <summary>
    /// Reads Input.touches[0] directly, so it needs at least one active touch.
    /// </summary>
    public Vector3 GetMousePosition2()
    {
        Vector3 input = GetWorldPositionOnPlane(Input.touches[0].position);
        input.z = 0;
        return input;
    }
    /// <summary>
    /// Casts a camera ray through the screen point and returns where it meets the z=0 plane built
    /// in Awake.
    /// </summary>
    public Vector3 GetWorldPositionOnPlane(Vector3 screenPosition)
    {
        _ray = _cam.ScreenPointToRay(screenPosition);

        _xy.Raycast(_ray, out _distance);

        return _ray.GetPoint(_distance);
    }

    #endregion

    /// <summary>
    /// Slot data must load before CheckOfflineEarning so on-road cars are known. _isInited then
    /// allows offline checks on resume.
    /// </summary>
    void InitSlot()
    {
        UpdateDataForSlots();

        //Check Offline earning

        CheckOfflineEarning();

        RunningSlotManager.SetNumCarOnRoad(NumCarInRoad);

        _isInited = true;

    }

    /// <summary>
    /// Binds slot i to saved car i and hides locked slots. The final LINQ counts replace the
    /// running tally, counting only unlocked slots that hold a car.
    /// </summary>
    void UpdateDataForSlots()
    {
        List<CarData> carDatas = GameData.Instance.CarData.Cars;

        for (int i = 0, imax = carDatas.Count; i < imax; i++)
        {
            _menuSlotItems[i].SlotIndex = i;
            _menuSlotItems[i].UpdateInfor(carDatas[i]);
            if (!carDatas[i].IsEmpty)
            {
                NumSlotHasCar++;
            }

            _menuSlotItems[i].gameObject.SetActive(carDatas[i].IsUnlocked);
        }

        // Counts only unlocked slots that hold a car.
        NumSlotHasCar = carDatas.Count(s => s.IsUnlocked == true && s.IsEmpty == false);

        CurMaxSlots = carDatas.Count(s => s.IsUnlocked == true);

        UpdateNextAvaibleUnlockSlot();
    }

    /// <summary>
    /// NumSlotAvaible also serves as the index of the next slot to buy; with 6 unlocked slots, slot
    /// 6 shows its buy state.
    /// </summary>
    public void UpdateNextAvaibleUnlockSlot()
    {
        int unlockSlotId = GameData.Instance.CarData.NumSlotAvaible;
        // At the slot limit there is no next slot to offer for purchase.
        if (unlockSlotId < GameDefine.MaxParkingSlots)
        {
            _menuSlotItems[unlockSlotId].SetBuyState();
        }
    }

    /// <summary>
    /// Scans in index order, so UFOBonusBox always fills the lowest empty slot.
    /// </summary>
    public List<MenuSlotItem> GetListEmptySlots()
    {
        List<MenuSlotItem> emptySlots = new List<MenuSlotItem>();

        // The slot list is assumed to hold at least MaxParkingSlots entries.
        for (int i = 0; i < GameDefine.MaxParkingSlots; i++)
        {
            MenuSlotItem slotItem = _menuSlotItems[i];
            if (slotItem.CarData.IsEmpty && slotItem.CarData.IsUnlocked)
            {
                emptySlots.Add(slotItem);
            }
        }

        return emptySlots;
    }

    public int GetNewCarLevel()
    {
        return ButtonQuickBuy.currentLevel;
    }

    /// <summary>
    /// Bonus cars are seven levels below MaxLevelCar, never below 0; MaxLevelCar 10 gives level 3.
    /// </summary>
    public int GetNewCarLevelBonus()
    {
        int newCarLevel = MaxLevelCar - 7;
        if (newCarLevel < 0)
        {
            newCarLevel = 0;
        }

        return newCarLevel;
    }

    #region X2 Speed
    /// <summary>
    /// Once the first-buy tutorial step is done, this opens the x2 page and starts the boost when
    /// the page calls back; before that it shows a notice.
    /// </summary>
    public void X2Speed()
    {
        if (TutorialPage.Instance.IsFirstBuy)
        {
            UiManager.Instance.X2SpeedPage.ShowX2SpeedPage(() =>
              {
                  SetX2Speed();
              });
        }
        else
        {
            NotifyManager.Instance.ShowShowNotAvailableYet();
        }
    }

    /// <summary>
    /// Raises the time scale from 1 to 3 over half a second. It does not set X2TimeCountDown, so
    /// with no time left the next CheckX2Speed starts the wind-down at once.
    /// </summary>
    public void SetX2Speed()
    {
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.ButtonPress);
        SoundController.Instance.PlayBackgroundMusic(SoundController.Instance.InGameBackgroundSound);

        IsX2Speed = true;
        _isPausingX2 = false;
        StartTimeX2 = Time.time;

        DOVirtual.Float(1f, 3f, 0.5f, (float value) =>
        {
            Time.timeScale = value;
        });

        UiManager.Instance.GamePage.X2Speed.SetActive(true);
    }
    #endregion

    /// <summary>
    /// Adds exp, and at most one level per call. Gold is the top car price times GoldRewardPercent
    /// / 100: price 1000 at 50% gives 500. After the popup, the progress drops by the target, gems
    /// are added and eight coin effects add 62.5 each.
    /// </summary>
    private void AddExp(int exp)
    {
        PlayerExpProgress += exp;

        if (PlayerExpProgress >= _targetExp)
        {
            ExpInfor expInfor = GameData.Instance.ExpInfors.Levels[PlayerExp];

            int numGem = expInfor.GemReward;
            
            PlayerExp++;
            if(MyAnalytics.Instance != null)
            {
                MyAnalytics.Instance.LogPlayerLevel(PlayerExp);
            }
            int playerLevelGUI = PlayerExp + 1;

            double maxPriceOfCar = GameData.Instance.GetMaxPriceOfCar();

            double gold = maxPriceOfCar * expInfor.GoldRewardPercent * 0.01;

            UiManager.Instance.LevelUpPopup.ShowLevelUp(playerLevelGUI, gold, numGem, () =>
            {
                PlayerExpProgress -= _targetExp;
                UpdateTargetExp();
                UiManager.Instance.GamePage.SetRunToFullExpProgressBar();//UpdateProcessLevelBar

                UiManager.Instance.GamePage.ShowLevelUpEffect();
                TotalGem += numGem;

                double subPrice = gold / 8d;
                for(int i = 0; i < 8; i++)
                {
                    EffectController.Instance.SpawnCoinEffect2(transform.position, () => { TotalCoin += subPrice; });
                }

            });

            SoundController.Instance.PlaySoundEffect(SoundController.Instance.LevelUp);
        }
    }

    /// <summary>
    /// Can exceed 1 while the level-up popup is open, because the progress is reduced only in its
    /// callback.
    /// </summary>
    public double GetExpProcessPercent()
    {
        return PlayerExpProgress / _targetExp;
    }

    /// <summary>
    /// Pausing saves the quit time and boost. Resuming either skips one check after an ad or, once
    /// slots are loaded, pays offline earnings.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveSomeThingOnPause();
        }
        else
        {
            Debug.Log("Application Run");

            if (IsShowAds)
            {
                IsShowAds = false;
                return;
            }

            if (_isInited)
            {
                CheckOfflineEarning();
            }
        }


    }

    private void OnApplicationQuit()
    {
        SaveSomeThingOnPause();
    }

    /// <summary>
    /// While the offline earning page is open, the earlier quit time is kept rather than
    /// overwritten. The boost time is saved either way.
    /// </summary>
    private void SaveSomeThingOnPause()
    {
        Debug.Log("Application Pause");

        if (UiManager.Instance.OfflineEarningPage.gameObject.activeInHierarchy == false)
        {
            LastTimeQuit = GetDateTime().ToBinary();
        }

        X2TimeCountDownSave = X2TimeCountDown;
    }

    /// <summary>
    /// Income time is capped at 43200 seconds. Above 20 seconds, each on-road car pays its income
    /// once per full 15 seconds: 100 s gives 6 units, so income 5 gives 30. The boost is reduced by
    /// the uncapped elapsed time, floored at 0 and saved.
    /// </summary>
    public void CheckOfflineEarning()
    {
        DateTime lastTime = DateTime.FromBinary(LastTimeQuit);

        DateTime now = GetDateTime();

        var totalTime = now.Subtract(lastTime);

        double totalSecond = totalTime.TotalSeconds;

        if (totalSecond >= 43200d)
        {
            totalSecond = 43200d;
        }

        if (totalSecond > 20)
        {
            int effectNum = (int)(totalSecond / 15);

            if (NumCarInRoad > 0)
            {
                double totalPrice = 0;

                foreach (var slot in _menuSlotItems)
                {
                    if (slot.CarData.IsOnRoad)
                    {
                        totalPrice += GameData.Instance.GetCarInforByLevel(slot.CarData.Level).InCome * effectNum;
                    }
                }

                UiManager.Instance.OfflineEarningPage.ShowOfflineEarningPage(totalPrice);
            }
        }

        X2TimeCountDown = X2TimeCountDownSave - (float)totalTime.TotalSeconds;
        if(X2TimeCountDown < 0)
        {
            X2TimeCountDown = 0;
        }
        X2TimeCountDownSave = X2TimeCountDown;
    }

    /// <summary>
    /// Income of one 15-second unit from every on-road car.
    /// </summary>
    public double GetTotalIncome()
    {
        double totalPrice = 0;

        foreach (var slot in _menuSlotItems)
        {
            if (slot.CarData.IsOnRoad)
            {
                totalPrice += GameData.Instance.GetCarInforByLevel(slot.CarData.Level).InCome;
            }
        }

        return totalPrice;
    }

    /// <summary>
    /// Integer division counts only full 15-second units: 44 seconds gives 2.
    /// </summary>
    public double GetInComeValue(int totalsecond)
    {
        int timeEffect = totalsecond / 15;

        double totalPrice = 0;

        foreach (var slot in _menuSlotItems)
        {
            if (slot.CarData.IsOnRoad)
            {
                totalPrice += GameData.Instance.GetCarInforByLevel(slot.CarData.Level).InCome * timeEffect;
            }
        }

        return totalPrice;
    }

    public void SaveLastTime()
    {
        LastTimeQuit = GetDateTime().ToBinary();
    }

    /// <summary>
    /// Logs the first bought running slot when the count reaches 3 and counts the driver-slot
    /// mission from num - 3, so 4 slots counts 1.
    /// </summary>
    public void AddRunningSlot()
    {
        GameData.Instance.CarData.NumRunSlotAvaible++;
        RunningSlotManager.UpdateMaxRunningSlot();

        if (GameData.Instance.CarData.NumRunSlotAvaible == 3)
        {
            if (MyAnalytics.Instance != null)
            {
                MyAnalytics.Instance.LogBuyFirstRunningSlot();
            }
        }

        int num = GameData.Instance.CarData.NumRunSlotAvaible;
        if (num >= 3)
        {
            GameData.Instance.CountDriverSlotUnlockMission(num - 3);
        }
    }

    public void UpdateNumCarOnRoad()
    {
        RunningSlotManager.SetNumCarOnRoad(NumCarInRoad);
    }

    /// <summary>
    /// False once the cars on the road fill every available running slot.
    /// </summary>
    public bool CheckCanAddCarToRunningSlot()
    {
        if (NumCarInRoad >= GameData.Instance.CarData.NumRunSlotAvaible)
        {
            return false;
        }

        return true;
    }

    void RandomTimeBonus()
    {
        _curTimeBonus = UnityEngine.Random.Range(timeBonus, timeBonus + 5);
    }

    /// <summary>
    /// DOKill stops any earlier flash. Six yoyo loops of 0.1 s between alpha 0 and 0.5 give three
    /// flashes that end at alpha 0 and ignore timeScale.
    /// </summary>
    public void PlayRunningSlotNotify()
    {
        Color curColor = RunningSlotNotify.color;
        Color newColor = RunningSlotNotify.color;

        curColor.a = 0;
        newColor.a = 0.5f;

        RunningSlotNotify.color = curColor;
        RunningSlotNotify.DOKill();
        RunningSlotNotify.DOColor(newColor, 0.1f).SetLoops(6, LoopType.Yoyo).SetUpdate(true);
    }

    public void ResetRunningSlotNotify()
    {
        Color curColor = RunningSlotNotify.color;

        curColor.a = 0;
        RunningSlotNotify.color = curColor;
    }

    /// <summary>
    /// Flashes the next buyable slot only while the slot limit has not been reached.
    /// </summary>
    public void NotifyQuickBuy()
    {
        if (GameData.Instance.CarData.NumSlotAvaible < GameDefine.MaxParkingSlots)
            _menuSlotItems[GameData.Instance.CarData.NumSlotAvaible].PlayPlusNotifyNotify();
    }
}
