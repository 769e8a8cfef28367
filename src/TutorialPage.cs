/*
 * Runs the first-play tutorial as a chain of steps. Each step points a hand at a target and opens
 * a hole in a dimming mask. While IsFinish is false, Start attaches one handler to each static
 * GameController event. Each handler marks its step done in PlayerPrefs, clears its event so it
 * runs once, and starts the next step: merge, set a car on the road, quick buy, first x2 speed, x2
 * speed click. All steps share the looping hand tween _tween1 and kill the previous one before
 * starting their own.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPage : MonoBehaviour
{
    public static TutorialPage Instance;
    /// <summary>
    /// Each flag is read from or written to PlayerPrefs on every access, so a finished step stays
    /// finished across sessions.
    /// </summary>
    public bool IsFirstMerge
    {
        get { return PlayerPrefsUtility.GetBool("IsFirstMerge", false); }
        set {   PlayerPrefsUtility.SetBool("IsFirstMerge", value); }
    }
    /// <summary>
    /// Static, like IsFinish; UnlockPage reads both through the class.
    /// </summary>
    public static bool IsFirstRoad 
    {
        get { return PlayerPrefsUtility.GetBool("IsFirstRoad", false); }
        set {   PlayerPrefsUtility.SetBool("IsFirstRoad", value); }
    }
    
    public bool IsFirstBuy 
    {
        get { return PlayerPrefsUtility.GetBool("IsFirstBuy", false); }
        set {   PlayerPrefsUtility.SetBool("IsFirstBuy", value); }
    }
    
    public bool IsFirstX2Speed 
    {
        get { return PlayerPrefsUtility.GetBool("IsFirstX2Speed", false); }
        set {   PlayerPrefsUtility.SetBool("IsFirstX2Speed", value); }
    }
    
    public bool IsClickX2Speed 
    {
        get { return PlayerPrefsUtility.GetBool("IsClickX2Speed", false); }
        set {   PlayerPrefsUtility.SetBool("IsClickX2Speed", value); }
    }
    
    public static bool IsFinish
    {
        get { return PlayerPrefsUtility.GetBool("IsFinish", false); }
        set {   PlayerPrefsUtility.SetBool("IsFinish", value); }
    }

    public Image UIMasked;
    public RectTransform UIMask;
    public RectTransform Hand;
    public ParticleSystem TapEffect;

    public Image ImgHand;

    private void Awake()
    {
        Instance = this;
        Hand.gameObject.SetActive(false);
        ImgHand = Hand.GetComponentInChildren<Image>();
        // The bottom bar stays hidden until the tutorial is finished; FinishTutorial turns it on.
        BototmBar.gameObject.SetActive(IsFinish);
        HideMask();
    }

    public RectTransform ButtonQuickBuy;
    public RectTransform ButtonX2Speed;
    public RectTransform BototmBar;
    public RectTransform ButtonGemX2Speed;
    
    

    private void Start()
    {
        // The UFO is likewise held back until the tutorial ends.
        UiManager.Instance.UFOController.gameObject.SetActive(IsFinish);

        StopTapEffect();
        if (!IsFinish)
        {
            GameController.OnInitCompleted += () =>
            {
                // Not run inside the event itself but from a zero-length DOTween delayed call.
                DOVirtual.DelayedCall(0, CheckFirstMerge);
                // Assigning null removes this handler and any other from the static event, so the
                // step fires only once; the handlers below do the same.
                GameController.OnInitCompleted = null;
            };
            
            GameController.OnMergeCompleted += () =>
            {
                // Merges keep raising this event; the handler acts only on the first merge while
                // that flag is still unset.
                if (!IsFirstMerge)
                {
                    HideMask();
                    CheckFirstSetCarToTheRoad();
                    GameController.OnMergeCompleted = null;
                    IsFirstMerge = true;
                }
            };

            GameController.OnSetCarToTheRoadCompleted += () =>
            {
                HideMask();
                // A coroutine, because the quick-buy hint may have to wait until the player has
                // enough coins.
                StartCoroutine(CheckFirstQuickBuy());
                GameController.OnSetCarToTheRoadCompleted = null;
                IsFirstRoad = true;
                MyAnalytics.Instance.LogTutorialSetCarToRoad();
            };
            
            GameController.OnFirstQuickBuyCompleted += () =>
            {
                CheckFirstX2Speed();
                GameController.OnFirstQuickBuyCompleted = null;
                IsFirstBuy = true;
            };
            
            GameController.OnFirstX2SpeedCompleted += () =>
            {
                StartCoroutine(CheckX2SpeedClick());
                GameController.OnFirstX2SpeedCompleted = null;
                IsFirstX2Speed = true;
                HideMask();

            };
            
            GameController.OnClickX2SpeedCompleted += () =>
            {
                // Hides the hand and stops its pulse. The tutorial itself ends only through
                // FinishTutorial.
                Hand.gameObject.SetActive(false);
                _tween1.Kill();
                GameController.OnClickX2SpeedCompleted = null;
                IsClickX2Speed = true;
                MyAnalytics.Instance.LogTutorialActivateX2();
                HideMask();
            };
        }
    }

    private void OnDestroy()
    {
        // The step events are static, so handlers that have not fired yet go with this page.
        GameController.OnInitCompleted = null;
        GameController.OnMergeCompleted = null;
        GameController.OnSetCarToTheRoadCompleted = null;
        GameController.OnFirstQuickBuyCompleted = null;
        GameController.OnFirstX2SpeedCompleted = null;
        GameController.OnClickX2SpeedCompleted = null;
    }

    private Tween _tween1;
    private Tween _tween2;

    /// <summary>
    /// Needs at least two occupied slots. The hand moves from the first slot to the second,
    /// restarting every 0.8 s, and each pass fades it in again through RunHandColorAnim.
    /// </summary>
    public void CheckFirstMerge()
    {
        if (!IsFirstMerge)
        {
            // Marks a tutorial in progress in PlayerPrefs; FinishTutorial clears this.
            PlayerPrefs.SetString("IsTutorial", "true");
            if (_tween1 != null) _tween1.Kill();

            
            var occupiedSlots = GameController.Instance._menuSlotItems.Where(((e)=>!e.CarData.IsEmpty)).ToList();
            Hand.transform.position = occupiedSlots[0].transform.position;
            _tween1 = Hand.DOMove(occupiedSlots[1].transform.position, 0.8f).SetLoops(-1).OnStart
                (()=>
                {
                    Hand.gameObject.SetActive(true);
                    RunHandColorAnim();
                })
                .OnStepComplete(() => 
                    {
                        RunHandColorAnim();
                });
            // The hole, 460 wide, sits midway between the two slots and 0.3 units higher. Slots at
            // (-1,0) and (1,0) put it at (0,0.3).
            ShowMask((occupiedSlots[0].transform.position + occupiedSlots[1].transform.position) / 2 + new Vector3(0,0.3f), 460);
        }
    }
    
    public void CheckFirstSetCarToTheRoad()
    {
        if (!IsFirstRoad)
        {
          
            if (_tween1 != null) _tween1.Kill();

            
            // Boxes are excluded here, unlike in the merge step.
            var carSlots = GameController.Instance._menuSlotItems.Where(((e)=>!e.CarData.IsEmpty && !e.IsBox)).ToList();
            Hand.transform.position = carSlots[0].transform.position;

            // The hand aims at x 0, three units above the camera's y.
            Vector3 targetPosition = new Vector3(0, Camera.main.transform.position.y + 3);
            
            _tween1 = Hand.DOMove(targetPosition, 0.8f).SetLoops(-1).OnStart
                (()=>
                {
                    Hand.gameObject.SetActive(true);
                    RunHandColorAnim();
                })
                .OnStepComplete(() => 
                {
                    RunHandColorAnim();
                });

            // A car at (-1,-2) with the camera at y 0 gives the target (0,3) and the midpoint
            // (-0.5,0.5). Adding 0.1 gives (-0.5,0.6), and forcing x to 0 puts the 900-wide hole
            // at (0,0.6).
            Vector3 maskPosition = (carSlots[0].transform.position + targetPosition) / 2 + new Vector3(0,0.1f);
            maskPosition.x = 0;
            ShowMask(maskPosition, 900);
        }
    }

    public void CheckFirstX2Speed()
    {
        if (!IsFirstX2Speed)
        {
            Hand.gameObject.SetActive(true);
            
            if (_tween1 != null) _tween1.Kill();
            
            ShowMask(ButtonX2Speed.position, 460);
            
            // The hand sits half a unit to the right of the button and shrinks from 1.3 to 1 every
            // 0.4 s, repeating, which reads as tapping.
            Hand.position = ButtonX2Speed.position + Vector3.right * 0.5f;
            Hand.localScale = Vector3.one * 1.3f;
            
            _tween1 = Hand.DOScale(1, 0.4f).SetLoops(-1).OnStart
                (()=>
                {
                    Hand.gameObject.SetActive(true);
                })
                ;
            
            PlayTapEffect();
        }
    }
    
    public IEnumerator CheckFirstQuickBuy()
    {
        // Hidden first, so nothing points anywhere while the coroutine waits.
        Hand.gameObject.SetActive(false);
        if (!IsFirstBuy)
        {
            
            // Checks every frame until the coins cover the gold price of the first car in
            // CarsInfor.
            yield return new WaitUntil(()=>GameController.Instance.TotalCoin >= GameData.Instance.CarsInfor.Cars[0].GoldPrice);
            ShowMask(this.ButtonQuickBuy.position, 460);
            
            Hand.gameObject.SetActive(true);
            
            if (_tween1 != null) _tween1.Kill();
            
            Hand.position = this.ButtonQuickBuy.position + Vector3.right * 0.8f;
            Hand.localScale = Vector3.one * 1.3f;
            
            
            
            _tween1 = Hand.DOScale(1, 0.4f).SetLoops(-1).OnStart
            (()=>
            {
                Hand.gameObject.SetActive(true);
            })
                ;
            PlayTapEffect();
        }
    }

    public IEnumerator CheckX2SpeedClick()
    {
        Hand.gameObject.SetActive(false);
        // Waits 0.6 s of scaled time with the hand hidden before the flag is checked.
        yield return new WaitForSeconds(0.6f);
        if (!IsClickX2Speed)
        {
            Hand.gameObject.SetActive(true);
            
            if (_tween1 != null) _tween1.Kill();
            
            ShowMask(ButtonGemX2Speed.position, 460);
            
            Hand.position = ButtonGemX2Speed.position + Vector3.right * 0.5f;
            Hand.localScale = Vector3.one * 1.3f;
            _tween1 = Hand.DOScale(1, 0.4f).SetLoops(-1).OnStart
            (()=>
            {
                Hand.gameObject.SetActive(true);
            })
                ;
            
            PlayTapEffect();
        }
    }

    private void RunHandColorAnim()
    {
        // Starts fully transparent and fades to white in 0.3 s; _tween2 holds the fade.
        ImgHand.color = new Color(1, 1, 1, 0);
        _tween2 = ImgHand.DOColor(Color.white, 0.3f).SetEase(Ease.Linear);
    }

    public void FinishTutorial()
    {
        // Returns at once if the tutorial is already finished, so repeated calls log nothing
        // twice.
        if (IsFinish) return;
        if (_tween1 != null) _tween1.Kill();
        Hand.gameObject.SetActive(false);
        BototmBar.gameObject.SetActive(true);
        UiManager.Instance.UFOController.gameObject.SetActive(true);
        
        
        
        IsFinish = true;
        // Clears the in-progress marker that CheckFirstMerge set.
        PlayerPrefs.SetString("IsTutorial", string.Empty);
        MyAnalytics.Instance.LogTutorialFinished();
        HideMask();
    }
    
    public void ShowMask(Vector3 position, int width)
    {
        UIMasked.gameObject.SetActive(true);
        // The hole is square, width by width.
        UIMask.sizeDelta = new Vector2(width, width);
        UIMask.position = position;
    }

    /// <summary>
    /// Shows the mask again with the size and position it last had; UnlockPage uses this.
    /// </summary>
    public void ShowMask()
    {
        UIMasked.gameObject.SetActive(true);
    }

    public void HideMask()
    {
        UIMasked.gameObject.SetActive(false);
    }

    
    private void StopTapEffect()
    {
    }

    private void PlayTapEffect()
    {
        TapEffect.Play();
    }
}
