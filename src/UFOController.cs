/*
 * Moves a clickable flying craft inside a UI rect through three states. While Waiting it checks
 * once every 60 seconds of real time and starts with a 36 in 100 chance. While Active it wanders
 * between random points for 45 seconds. In Exit it flies back to (100, 0) and then waits again.
 * Update does nothing while any of four popups is open, and the craft's tilt follows its
 * horizontal heading.
 */
using UnityEngine;
using UnityEngine.UI;

public class UFOController : MonoBehaviour
{
    public static UFOController Instance;
    [SerializeField] private RectTransform _ufoTransform;
    [SerializeField] private RectTransform _rect;
    [SerializeField] private Vector2 targetAnchorPosition;

    [SerializeField] private float speed = 20;
    /// <summary>
    /// The real-time moment the current state's timer began. OnEnable, StartUFO, ResetState and
    /// each 60-second check reset it.
    /// </summary>
    [SerializeField] private float startTime;

    [SerializeField] private UfoState state;

    private float _targetAngle;
    private UiManager _uiManager;

    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        _uiManager = UiManager.Instance;
    }
    private void OnEnable()
    {
        startTime = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// Places the craft at (100, 0), the same point Exit returns to. It picks the first target,
    /// sets UFOPage.MustChange and logs the show.
    /// </summary>
    public void StartUFO()
    {
        _ufoTransform.anchoredPosition = new Vector2(100, 0);
        state = UfoState.Active;
        targetAnchorPosition = GetRandomAnchorPosition();
        UpdateDirect();
        startTime = Time.realtimeSinceStartup;
        UFOPage.MustChange = true;
        MyAnalytics.Instance.LogShowUfo();
    }
    private Vector3 GetRandomAnchorPosition()
    {
        // x spans from minus the rect's full width to 0, and y from minus half to plus half its
        // height. For example, a 400 by 200 rect gives x in [-400, 0] and y in [-100, 100].
        return new Vector3(Random.Range(-_rect.rect.size.x, 0f), Random.Range(-_rect.sizeDelta.y / 2f, _rect.sizeDelta.y / 2f));
    }
    private void Update()
    {
        // Returns before any timer check, but the timers read realtimeSinceStartup, so time spent
        // behind a popup still counts. For example, an Active flight that passes 45 s switches to
        // Exit on the first frame after the popup closes.
        if (_uiManager.X2SpeedPage.gameObject.activeInHierarchy || _uiManager.LevelUpPopup.gameObject.activeInHierarchy || _uiManager.OptionUp2Level.gameObject.activeInHierarchy || _uiManager.UFOPage.gameObject.activeInHierarchy)
        {
            return;
        }
        if (state == UfoState.Active)
        {
            // Unscaled time undoes game speed-ups so the craft keeps a constant on-screen speed.
            _ufoTransform.anchoredPosition = Vector2.MoveTowards(_ufoTransform.anchoredPosition, targetAnchorPosition, Time.unscaledDeltaTime * speed);
            // On arrival it picks a new random point and sets the tilt target from the new
            // heading.
            if (Vector2.Distance(_ufoTransform.anchoredPosition, targetAnchorPosition) < 0.1f)
            {
                targetAnchorPosition = GetRandomAnchorPosition();
                UpdateDirect();
            }
            // After 45 seconds of real time the craft heads for (100, 0), cutting off whatever leg
            // it was flying.
            if (Time.realtimeSinceStartup - startTime >= 45)
            {
                state = UfoState.Exit;
                targetAnchorPosition = new Vector2(100, 0);
            }
            UpdateAngle();
        }
        else if (state == UfoState.Waiting)
        {
            if (Time.realtimeSinceStartup - startTime >= 60)
            {
                // Random.Range with ints excludes 100, so 0 to 35 covers 36 of the 100 outcomes.
                // The timer restarts whether or not the craft starts.
                if (Random.Range(0, 100) <= 35)
                {
                    StartUFO();
                }
                startTime = Time.realtimeSinceStartup;
            }
        }
        else if (state == UfoState.Exit)
        {
            _ufoTransform.anchoredPosition = Vector2.MoveTowards(_ufoTransform.anchoredPosition, targetAnchorPosition, Time.unscaledDeltaTime * speed);
            // Arriving back at (100, 0) begins a fresh 60 s wait.
            if (Vector2.Distance(_ufoTransform.anchoredPosition, targetAnchorPosition) < 0.1f)
            {
                state = UfoState.Waiting;
                startTime = Time.realtimeSinceStartup;
            }
            UpdateAngle();
        }
    }
    private void UpdateAngle()
    {
        // Eases about a fifth of the remaining angle per frame at 40 fps, using scaled
        // deltaTime, so the tilt still slows when the game is slowed.
        float angle = Mathf.LerpAngle(_ufoTransform.eulerAngles.z, _targetAngle, Time.deltaTime * 5f);
        _ufoTransform.eulerAngles = new Vector3(0f, 0f, angle);
    }
    /// <summary>
    /// Only x decides the lean: -15 degrees when the target is to the right, otherwise 15.
    /// </summary>
    private void UpdateDirect()
    {
        if (_ufoTransform.anchoredPosition.x < targetAnchorPosition.x)
        {
            _targetAngle = -15f;
        }
        else
        {
            _targetAngle = 15f;
        }
    }

    public void OnClickUFO()
    {
        _uiManager.UFOPage.Show();
        MyAnalytics.Instance.LogShowUfoPopup();
    }

    /// <summary>
    /// Returns the craft to (100, 0) in Waiting, so the next start check comes 60 s from now.
    /// </summary>
    public void ResetState()
    {
        state = UfoState.Waiting;
        startTime = Time.realtimeSinceStartup;
        _ufoTransform.anchoredPosition = new Vector2(100, 0);
    }
}
