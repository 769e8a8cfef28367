/*
 * Scene-level UI root that holds every page and popup. It hides them in Awake, then in Start it
 * starts the game, shows the game page and plays the menu music. It also answers whether play is
 * allowed and whether a bonus may be granted.
 */
using UnityEngine;
using DG.Tweening;
using DigitalRuby.FlareSuite;
using UnityEngine.SceneManagement;

public class UiManager : MonoBehaviour
{
    /// <summary>
    /// Shared count of open popups; CanPlay treats zero or below as free to play.
    /// </summary>
    public static int NumPopupIsShowing = 0;
    
    public static UiManager Instance;

    public GamePage GamePage;
    public ShopPage ShopPage;
    public GloryPage GloryPage;
    public UnlockPage UnlockPage;
    public OfflineEarningPage OfflineEarningPage;
    public ConfigurationPage ConfigurationPage;
    public X2SpeedPage X2SpeedPage;
    public RatePopup RatePopup;
    public LevelUpPopup LevelUpPopup;
    public ShopIAP ShopIAP;
    public ComboBar ComboBar;
    public OptionUp2Level OptionUp2Level;
    public UFOPage UFOPage;
    public UFOController UFOController;
    public QuickSlotBuy QuickSlotBuy;
    public PlayerInfor PlayerInfor;
    private void Awake()
    {
        Instance = this;
        Init();
    }
    
    /// <summary>
    /// ComboBar and UFOController are not listed, so they keep their scene state; TutorialPage
    /// switches the UFO on or off.
    /// </summary>
    private void Init()
    {
        GamePage.gameObject.SetActive(false);
        ShopPage.gameObject.SetActive(false);
        GloryPage.gameObject.SetActive(false);
        UnlockPage.gameObject.SetActive(false);
        OfflineEarningPage.gameObject.SetActive(false);
        ConfigurationPage.gameObject.SetActive(false);
        X2SpeedPage.gameObject.SetActive(false);
        RatePopup.gameObject.SetActive(false);
        LevelUpPopup.gameObject.SetActive(false);
        ShopIAP.gameObject.SetActive(false);
        OptionUp2Level.gameObject.SetActive(false);
        UFOPage.gameObject.SetActive(false);
        QuickSlotBuy.gameObject.SetActive(false);
        PlayerInfor.gameObject.SetActive(false);
    }

    /// <summary>
    /// Start follows every Awake of the objects active at load, so all pages are already hidden
    /// when GamePage is shown.
    /// </summary>
    private void Start()
    {
        GameController.Instance.StartGame();
        GamePage.Show();
        
        SoundController.Instance.PlayBackgroundMusic(SoundController.Instance.MenuBackgroundSound);
    }

    public bool CanPlay()
    {
        return NumPopupIsShowing <= 0;
    }

    public bool CanGetBonus()
    {
        // Bonuses are held back while the shop is visible.
        return !ShopPage.gameObject.activeInHierarchy;
    }
}
