/*
 * Drives one parking slot in the merge menu: its car image, level label, return marker, plus
 * button and gift box. UpdateInfor and UpdateAffterSwap redraw the slot from CarData. A drag
 * borrows a floating preview from SelectObjectController; Update lerps it toward _targetPosition
 * and hands it back to the pool once it settles. Swap exchanges car data with another slot and
 * animates ghost previews crossing over. SetCarOnRoad and SetReturnCarToTheSlot move the car to
 * and from CarRunManager. The box and unlock methods handle gift boxes and buying new slots. Many
 * of these steps save GameData.Instance.CarData after changing this slot's data.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuSlotItem : MonoBehaviour
{
    #region Model
    public Image PlusNotify;
    public bool IsLock;
    public int SlotIndex;
    [SerializeField] private Text _txtLevel;
    [SerializeField] private GameObject _objLevel;
    [SerializeField] private Image _imgView;

    /// <summary>
    /// The pooled drag preview this slot currently owns, or null. Each place that sets it to null
    /// first returns the preview through RemoveSelectObject.
    /// </summary>
    [HideInInspector] public SelectObject SelectObject;
    [SerializeField] private GameObject _returnObj;
    /// <summary>
    /// The pooled box transform while the slot holds an unopened box. It is cleared when the shake
    /// in ActiveBox finishes.
    /// </summary>
    [HideInInspector] public Transform BoxObj;

    public GameObject SlotBg;
    public GameObject ObjPlus;
    public RunSlot RunSlot;
    #endregion

    #region Private variable
    /// <summary>
    /// Where Update pulls the preview. It is set to the slot image on select and deselect, and to
    /// whatever position is passed to UpdatePreview2Position.
    /// </summary>
    private Vector3 _targetPosition;
    /// <summary>
    /// IsDragging makes Update follow _targetPosition. IsMoving makes Update bring the preview home
    /// and release it on arrival. Every method here that sets one of them true sets the other
    /// false.
    /// </summary>
    public bool IsMoving;
    public bool IsDragging;
    public bool IsBox;
    /// <summary>
    /// True from the start of Swap until the first ghost lands.
    /// </summary>
    public bool IsSwaping;
    private bool _isLock;
    #endregion

    #region Data
    public CarData CarData;

    #endregion
    #region Methods
    /// <summary>
    /// Hides the plus hint by zeroing its alpha, leaving it ready for PlayPlusNotifyNotify.
    /// </summary>
    private void Awake()
    {
        ResetPlusNotifyNotify();
    }
    /// <summary>
    /// Re-enabling drops any drag or return state, but a preview already held in SelectObject is
    /// kept.
    /// </summary>
    private void OnEnable()
    {
        IsMoving = false;
        IsDragging = false;
        _isLock = false;
    }
    /// <summary>
    /// Labels count levels from 1, so a stored level of 0 displays as 1.
    /// </summary>
    private void UpdateTextLevel()
    {
        _txtLevel.text = (CarData.Level + 1).ToString();
        _objLevel.SetActive(true);
    }
    /// <summary>
    /// Redraws the slot from saved data. A car marked as on the road is re-added to its saved run
    /// slot. An empty slot shows only its background. Any other car shows its sprite and level. In
    /// the branch for cars not on the road, the return marker ends up hidden.
    /// </summary>
    public void UpdateInfor(CarData carData)
    {
        CarData = carData;
        if (CarData.IsOnRoad)
        {
            UpdateSpriteFollowCarLevel();
            SetCarToRoad2();
            UpdateTextLevel();
        }
        else
        {
            if (CarData.IsEmpty)
            {
                SetEmptyState();
            }
            else
            {
                UpdateSpriteFollowCarLevel();
                UpdateTextLevel();
            }
            if (carData.IsOnRoad)
            {
                _returnObj.SetActive(true);
            }
            else
            {
                _returnObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Starts a drag. It tints the image and releases any preview still held from an earlier drag.
    /// It then takes a fresh pooled preview, places it on the image and gives it the image's
    /// sprite, after which Update moves it toward _targetPosition.
    /// </summary>
    public void SetCarIsSelected()
    {
        if (_isLock)
        {
            _isLock = true;
        }
        _imgView.color = GameDefine.SelectedColor1;
        IsDragging = true;
        IsMoving = false;

        if (SelectObject != null)
        {
            SelectObjectController.Instance.RemoveSelectObject(SelectObject.Trans);
        }

        SelectObject = SelectObjectController.Instance.GetSelectObject().GetComponent<SelectObject>();
        SelectObject.transform.position = _imgView.transform.position;
        _targetPosition = _imgView.transform.position;

        SelectObject.SetSprite(_imgView.sprite);
    }
    /// <summary>
    /// Only tints the image. Road cars keep their road colour, and no preview is taken.
    /// </summary>
    public void SetCarIsSelected2()
    {
        if (!CarData.IsOnRoad)
        {
            _imgView.color = GameDefine.SelectedColor1;
        }
    }
    /// <summary>
    /// Acts only while a drag is active and the car is not on the road. The preview heads back to
    /// the image, and Update returns it to the pool when it arrives.
    /// </summary>
    public void SetCarIsDeselected()
    {
        if (CarData.IsOnRoad)
        {
            return;
        }
        if (IsDragging)
        {
            _imgView.color = GameDefine.DeselectColor1;
            _targetPosition = _imgView.transform.position;
            IsDragging = false;
            IsMoving = true;

        }
    }
    public void SetCarIsDeselected2()
    {
        if (CarData.IsOnRoad)
        {
            return;
        }
        _imgView.color = GameDefine.DeselectColor1;
    }
    /// <summary>
    /// Each frame moves 20 × deltaTime of the remaining gap, which is about a third at 60 fps. Both
    /// branches read SelectObject, so neither flag may be true unless a preview is held.
    /// </summary>
    private void Update()
    {
        if (IsDragging)
        {
            SelectObject.Trans.position = Vector3.Lerp(SelectObject.Trans.position, _targetPosition, Time.deltaTime * 20f);
        }
        else if (IsMoving)
        {
            SelectObject.Trans.position = Vector3.Lerp(SelectObject.Trans.position, _targetPosition, Time.deltaTime * 20f);
            // Within 0.05 units the return counts as finished. The preview goes back to the pool
            // and the slot forgets it.
            if (Vector2.Distance(SelectObject.Trans.position, _targetPosition) < 0.05f)
            {
                IsMoving = false;
                SelectObjectController.Instance.RemoveSelectObject(SelectObject.Trans);
                SelectObject = null;
                _isLock = false;
            }
        }
    }

    public Vector3 GetViewPosition()
    {
        return _imgView.transform.position;
    }

    public void SetViewColor(Color color)
    {
        _imgView.color = color;
    }

    public void UpdatePreview2Position(Vector3 position)
    {
        _targetPosition = position;
    }

    /// <summary>
    /// Releases any held preview first so it is not left floating, then marks the data empty and
    /// draws the empty look.
    /// </summary>
    public void SetEmpty()
    {
        if (SelectObject != null)
        {
            SelectObjectController.Instance.RemoveSelectObject(SelectObject.Trans);
            IsDragging = false;
            IsMoving = false;
            SelectObject = null;
            _objLevel.SetActive(false);
        }
        CarData.IsEmpty = true;
        SetEmptyState();
    }
    /// <summary>
    /// Changes the visuals only; CarData is left untouched.
    /// </summary>
    public void SetEmptyState()
    {
        _imgView.enabled = false;
        IsDragging = false;
        IsMoving = false;
        _txtLevel.text = string.Empty;
        _objLevel.SetActive(false);
        SlotBg.SetActive(true);
    }

    /// <summary>
    /// Like SetEmptyState, but it also shows the plus button and activates the slot's GameObject.
    /// </summary>
    public void SetBuyState()
    {
        _imgView.enabled = false;
        IsDragging = false;
        IsMoving = false;
        SlotBg.SetActive(true);
        ObjPlus.SetActive(true);
        gameObject.SetActive(true);
        _txtLevel.text = string.Empty;
        _objLevel.SetActive(false);
    }




    /// <summary>
    /// Raises the level by one and shows the new sprite at zero scale, so it stays hidden until
    /// SetLevelUp plays the grow-in. The new level must be a valid index into Cars.
    /// </summary>
    public void SetStartLevelUp()
    {
        _imgView.transform.localScale = Vector3.zero;
        CarData.Level++;
        _imgView.sprite = GameData.Instance.CarsInfor.Cars[CarData.Level].Sprite;
        GameHelper.SetSizeFollowHeight(_imgView, GameDefine.Height);
        UpdateTextLevel();
    }
    /// <summary>
    /// Spawns a merge light effect at this slot's centre, then grows in the sprite that
    /// SetStartLevelUp prepared.
    /// </summary>
    public void SetLevelUp()
    {
        UiPool.Instance.GetMergeEffectLight(this.transform).localPosition = Vector3.zero;
        ShowCarAnim();
    }
    public Sprite GetPreviewSprite()
    {
        return _imgView.sprite;
    }

    /// <summary>
    /// Requires this slot to hold a preview in SelectObject. It exchanges level, slot index, the
    /// empty flag and the on-road flag with slotItem. It moves slotItem's run slot here, redraws
    /// both slots, and then flies the ghosts.
    /// </summary>
    public void Swap(MenuSlotItem slotItem)
    {
        IsSwaping = true;

        // Both ghosts are taken and placed at the drop point before the data swap, so each still
        // shows its slot's old car. ghost1 carries this slot's old car over to slotItem.
        SelectObject ghost1 = SelectObjectController.Instance.GetSelectObject().GetComponent<SelectObject>();
        ghost1.transform.position = SelectObject.Trans.position;
        ghost1.SetSprite(GetPreviewSprite());

        SelectObject ghost2 = null;
        if (!slotItem.CarData.IsEmpty)
        {
            ghost2 = SelectObjectController.Instance.GetSelectObject().GetComponent<SelectObject>();

            ghost2.transform.position = SelectObject.Trans.position;

            ghost2.SetSprite(slotItem.GetPreviewSprite());
        }



        // Swaps four fields one by one; for example, levels 3 and 5 become 5 and 3. Other fields
        // such as IsUnlocked stay with their slot.
        int temp = CarData.Level;
        CarData.Level = slotItem.CarData.Level;
        slotItem.CarData.Level = temp;

        temp = CarData.SlotIndex;
        CarData.SlotIndex = slotItem.CarData.SlotIndex;
        slotItem.CarData.SlotIndex = temp;

        bool tempIsEmpty = CarData.IsEmpty;
        CarData.IsEmpty = slotItem.CarData.IsEmpty;
        slotItem.CarData.IsEmpty = tempIsEmpty;

        bool tempIsOnRoad = CarData.IsOnRoad;
        CarData.IsOnRoad = slotItem.CarData.IsOnRoad;
        slotItem.CarData.IsOnRoad = tempIsOnRoad;

        // The run slot follows the car that moved here, and it is repointed to this menu slot.
        RunSlot = slotItem.RunSlot;
        if (RunSlot != null)
        {
            RunSlot.MenuSlot = this;
        }
        // This is the dragged slot, whose car is never on the road (a tap on a road car brings it
        // back), so only slotItem's run slot can move and slotItem is left with none.
        slotItem.RunSlot = null;
        // UpdateAffterSwap releases each slot's held preview through ResetMove. This is why the
        // ghost positions were read from SelectObject beforehand.
        UpdateAffterSwap();
        slotItem.UpdateAffterSwap();


        // Both images stay tinted while the ghosts fly and turn white when they land, except that
        // a road car in this slot keeps its road tint.
        if (!CarData.IsOnRoad)
        {
            SetViewColor(GameDefine.SelectedColor1);
        }

        slotItem.SetViewColor(GameDefine.SelectedColor1);
        if (ghost2 != null)
        {
            // ghost2 exists only if slotItem had a car. SetUpdate(true) runs both tweens on
            // unscaled time, so they finish even at timeScale 0.
            ghost2.Trans.DOMove(GetViewPosition(),0.2f).OnComplete(() =>
            {
                SelectObjectController.Instance.RemoveSelectObject(ghost2.Trans);
                if(!CarData.IsOnRoad){
                SetViewColor(Color.white);

                }
                
            }).SetUpdate(true);
            
        }

        ghost1.Trans.DOMove(slotItem.GetViewPosition(), 0.2f).OnComplete(() =>
        {
            SelectObjectController.Instance.RemoveSelectObject(ghost1.Trans);
            
            slotItem.SetViewColor(Color.white);

            IsSwaping = false;
        }).SetUpdate(true);
    }

    /// <summary>
    /// Redraws the slot from CarData alone. Road cars get the return marker and road tint; empty
    /// slots show only the background; other cars show their sprite, label and deselected tint. It
    /// ends by releasing any held preview.
    /// </summary>
    public void UpdateAffterSwap()
    {
        if (CarData.IsOnRoad)
        {
            _returnObj.SetActive(true);
            _imgView.color = GameDefine.SelectedColor2;
        }
        else
        {
            _returnObj.SetActive(false);
            _imgView.color = GameDefine.DeselectColor1;
        }

        if (CarData.IsEmpty)
        {
            _imgView.enabled = false;
            SlotBg.SetActive(true);
            _objLevel.SetActive(false);
        }
        else
        {
            _imgView.enabled = true;
            UpdateSpriteFollowCarLevel();
            // Returns early for road cars, so the road tint set above survives.
            SetCarIsDeselected2();
            UpdateTextLevel();
        }
        ResetMove();
    }
    private void ResetMove()
    {
        if (SelectObject != null)
        {
            SelectObjectController.Instance.RemoveSelectObject(SelectObject.Trans);
            SelectObject = null;
            IsMoving = false;
            IsDragging = false;
        }
    }

    /// <summary>
    /// Uses Level directly as an index into Cars, then sizes the image to GameDefine.Height.
    /// </summary>
    private void UpdateSpriteFollowCarLevel()
    {
        _imgView.sprite = GameData.Instance.CarsInfor.Cars[CarData.Level].Sprite;
        GameHelper.SetSizeFollowHeight(_imgView, GameDefine.Height);
    }
    /// <summary>
    /// Fills the slot with a car of the given level and plays the grow-in, without saving.
    /// </summary>
    public void AddNewCar(int level)
    {
        CarData.IsEmpty = false;
        CarData.Level = level;
        UpdateAffterSwap();
        ShowCarAnim();
    }
    /// <summary>
    /// Grows the image from zero with an overshoot ease over 0.3 s on unscaled time.
    /// </summary>
    private void ShowCarAnim()
    {
        _imgView.transform.localScale = Vector2.zero;
        _imgView.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
    }
    /// <summary>
    /// Asks CarRunManager for a free run slot. On success it marks the car as on the road, tints
    /// it, drops any preview and saves, and during the first-merge tutorial it raises
    /// OnSetCarToTheRoadCompleted. On failure the drag ends as a normal release and GameController
    /// plays its running-slot notice.
    /// </summary>
    public void SetCarOnRoad()
    {
        if (CarRunManager.Instance.AddCar(this))
        {
            SoundController.Instance.PlaySoundEffect(SoundController.Instance.PutPlane);
            CarData.IsOnRoad = true;
            _returnObj.SetActive(true);
            _imgView.color = GameDefine.SelectedColor2;
            ResetMove();
            GameData.Instance.CarData.Save();
            if (TutorialPage.Instance.IsFirstMerge)
            {
                if (GameController.OnSetCarToTheRoadCompleted != null)
                {
                    GameController.OnSetCarToTheRoadCompleted();
                }
            }
        }
        else
        {
            SetCarIsDeselected();
            GameController.Instance.PlayRunningSlotNotify();
        }

    }
    /// <summary>
    /// Used by UpdateInfor to put the car back into its saved SlotIndex, without sound or saving.
    /// If AddCar refuses, the slot keeps its normal look.
    /// </summary>
    private void SetCarToRoad2()
    {
        if (CarRunManager.Instance.AddCar(this, CarData.SlotIndex))
        {
            _returnObj.SetActive(true);
            _imgView.color = GameDefine.SelectedColor2;
        };
    }
    /// <summary>
    /// Clears the road flag and the run slot, removes the car from CarRunManager, saves, and
    /// replays the grow-in. The image ends up white.
    /// </summary>
    public void SetReturnCarToTheSlot()
    {
        CarData.IsOnRoad = false;
        _returnObj.SetActive(false);
        _imgView.color = GameDefine.DeselectColor1;

        _imgView.color = Color.white;
        CarRunManager.Instance.RemoveCar(this);
        GameData.Instance.CarData.Save();
        RunSlot = null;
        ShowCarAnim();
    }
    /// <summary>
    /// Parents a pooled box to this slot and marks the slot as not empty. With anim set, isUFO
    /// selects box id 1 or otherwise 0, the box drops in, and the car level comes from
    /// GetNewCarLevelBonus. Without anim, a type 1 box appears in place and the stored level is
    /// kept. Both paths save before the box is shown.
    /// </summary>
    public void SetHasBox(bool anim = true, bool isUFO = true)
    {
        IsBox = true;
        CarData.IsEmpty = false;
        Transform box = UiPool.Instance.GetBox();
        box.SetParent(this.transform, true);
        if (anim)
        {
            BoxScript boxScript = box.GetComponent<BoxScript>();
            if (isUFO)
            {
                boxScript.SetBoxById(1);
            }
            else
            {
                boxScript.SetBoxById(0);
            }
            boxScript.SetAnim1();
            // x follows the slot and y starts at 12 in world units. Because the box is now
            // parented here, DOLocalMove to zero lands it on the slot's centre.
            box.position = new Vector3(transform.position.x, 12);
            box.DOLocalMove(Vector3.zero, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                boxScript.SetAnim2();
            });
            CarData.Level = GameController.Instance.GetNewCarLevelBonus();
        }
        else
        {
            box.position = this.transform.position;
            BoxScript boxScript = box.GetComponent<BoxScript>();
            boxScript.SetBoxById(1);
            boxScript.SetAnim2();
        }
        GameData.Instance.CarData.Save();
        box.localScale = Vector3.one;
        BoxObj = box;
        box.gameObject.SetActive(true);

        _imgView.enabled = false;
        _objLevel.SetActive(false);
    }
    /// <summary>
    /// Counts one box toward the daily quest and shakes the box for 0.3 s. It then returns the box
    /// to the pool if it is still spawned and reveals the car through ActiveBoxComplete. BoxObj
    /// must be set before calling.
    /// </summary>
    public void ActiveBox()
    {

        GameData.Instance.CountDailyQuest(DailyQuestType.Open_5_souvenir_boxes, 1);

        Transform box = BoxObj;
        // The local copy keeps the callback working on this box even if BoxObj changes before the
        // shake ends.
        box.DOShakeScale(0.3f, 1.3f, 10, 90, true).OnComplete(() =>
        {
            if (UiPool.Pool.IsSpawned(box))
            {
                UiPool.Pool.Despawn(box);
            }
            BoxObj = null;
            ActiveBoxComplete();
        }).SetUpdate(true);
    }

    public void ActiveBoxComplete()
    {
        IsBox = false;
        _imgView.enabled = true;
        _imgView.color = GameDefine.DeselectColor1;
        UpdateAffterSwap();
        ShowCarAnim();
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.ChestExplode);
    }

    /// <summary>
    /// Both branches pulse the plus button. DOKill and the scale reset stop repeated taps from
    /// compounding, and the two yoyo loops grow it to 1.3 and back once. After the tutorial it
    /// opens the parking purchase popup; before that it shows a not-available notice.
    /// </summary>
    public void SetUnlockSlot()
    {
        if (TutorialPage.IsFinish)
        {
            UiManager.Instance.QuickSlotBuy.ShowPopup(QuickSlotBuyType.Parking);
            ObjPlus.transform.DOKill();
            ObjPlus.transform.localScale = Vector3.one;
            ObjPlus.transform.DOScale(1.3f, 0.1f).SetLoops(2, LoopType.Yoyo);
        }
        else
        {
            ObjPlus.transform.DOKill();
            ObjPlus.transform.localScale = Vector3.one;
            ObjPlus.transform.DOScale(1.3f, 0.1f).SetLoops(2, LoopType.Yoyo);
            NotifyManager.Instance.ShowShowNotAvailableYet();
        }
    }

    /// <summary>
    /// Marks the slot as bought and raises both the saved slot count and GameController's current
    /// maximum by one. It then empties the slot, advances the next unlockable slot and saves.
    /// Reaching exactly 5 slots logs an analytics event. From 3 slots on, numSlot - 5 goes to the
    /// parking mission counter; for example, 6 slots passes 1.
    /// </summary>
    public void UnlockSlot()
    {
        CarData.IsUnlocked = true;
        GameData.Instance.CarData.NumSlotAvaible++;
        GameController.Instance.CurMaxSlots++;

        SetEmpty();
        GameController.Instance.UpdateNextAvaibleUnlockSlot();
        GameData.Instance.CarData.Save();
        ObjPlus.SetActive(false);
        GameController.Instance.ResetLastTimeBonus();
        if (GameData.Instance.CarData.NumSlotAvaible == 5)
        {
            if (MyAnalytics.Instance != null)
            {
                MyAnalytics.Instance.LogBuyFirstParkingSlot();
            }
        }
        int numSlot = GameData.Instance.CarData.NumSlotAvaible;
        if (numSlot >= 3)
        {
            GameData.Instance.CountParkingLotUnlockMission(numSlot - 5);
        }
    }

    /// <summary>
    /// Blinks the hint by starting at alpha 0 and yoyoing to 1 over 0.1 s for 6 loops. That gives
    /// three fade-ins and three fade-outs, ending transparent. DOKill stops any earlier blink
    /// first.
    /// </summary>
    public void PlayPlusNotifyNotify()
    {
        Color alpha = PlusNotify.color;
        Color alphaX = PlusNotify.color;
        alpha.a = 0;
        alphaX.a = 1;
        PlusNotify.color = alpha;
        PlusNotify.DOKill();
        PlusNotify.DOColor(alphaX, 0.1f).SetLoops(6, LoopType.Yoyo).SetUpdate(true);

    }


    public void ResetPlusNotifyNotify()
    {
        Color alpha = PlusNotify.color;
        alpha.a = 0;
        PlusNotify.color = alpha;
    }

    #endregion
}
