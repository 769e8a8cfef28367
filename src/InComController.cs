/*
 * Moves an income marker leftward along the road and pays out as it passes each ground slot. Start
 * shows the light for the current background, records one entry per ground slot, and shifts the
 * marker right by twice Radius. Each Update moves the marker and three number transforms. The
 * first time in a sweep that the marker passes a slot with a car, it pulses that car, pays the
 * car's income through a coin effect, and clears the car's lightning. Past -Radius the marker
 * jumps back and every pass flag resets.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DigitalRuby.SoundManagerNamespace;

[System.Serializable]
public class InComeData
{
    public RunSlot RunSlot;
    public Transform Trans;
    /// <summary>
    /// Set when the marker passes, so each slot pays at most once per sweep.
    /// </summary>
    public bool IsPass;
}

public class InComController : MonoBehaviour
{
    public static InComController Instance;
    public Transform[] Numbers;
    public List<IncomLightController> IncomLightControllers;
    public IncomLightController CurInCome;
    public Transform InComeRenderTransform;

    List<InComeData> inComeDatas = new List<InComeData>();
    public float Radius = 10;
    public float Speed = 3;

    private int count;
    private float lastTime;

    void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {
        foreach(var item in IncomLightControllers)
        {
            item.gameObject.SetActive(false);
        }
        CurInCome = IncomLightControllers[BackgroundManager.CurBackgroundIndex];
        CurInCome.gameObject.SetActive(true);

        var ground = CarRunManager.Instance.GetGroundList();

        foreach (var item in ground)
        {
            inComeDatas.Add(new InComeData()
            {
                RunSlot = item,
                IsPass = false,
                Trans = item.transform
            });
        }

        ResetToStartPosition();
        InitNumbers();
    }

    void InitNumbers()
    {
        // Places Numbers[0..2] at 0.75, 0.5 and 0.25 of twice Radius left of the marker; with
        // Radius 10 and the marker at x, that is x-15, x-10 and x-5.
        InComeRenderTransform.localPosition += Vector3.left * Time.deltaTime * Speed;

        var currentPostion = InComeRenderTransform.localPosition;

        for (int i = 1; i < 4; i ++)
        {
            float rate = 1 - (i) * 0.25f;
            Numbers[i - 1].localPosition = new Vector3(currentPostion.x - (rate) * 2 * Radius, 0);
        }
    }

    void UpdateNumbers(Vector3 delta)
    {
        for (int i = 0; i < 3; i ++)
        {
            Numbers[i].localPosition += delta;
        }

        for (int i = 0; i < 3; i++)
        {
            // Compares world x with -Radius but shifts local x by twice Radius, which wraps the
            // number back to the right.
            if (Numbers[i].position.x < -Radius)
            {
                Numbers[i].localPosition += new Vector3(Radius * 2, 0);
            }
        }
    }

    public void UpdateIncome()
    {
        if(CurInCome != null)
        {
            CurInCome.gameObject.SetActive(false);
        }
        CurInCome = IncomLightControllers[BackgroundManager.CurBackgroundIndex];
        CurInCome.gameObject.SetActive(true);
    }

    void ResetToStartPosition()
    {
        // Adds to the current position instead of setting it: with Radius 10, a marker at -10.1
        // moves to 9.9.
        InComeRenderTransform.localPosition += new Vector3(Radius * 2, 0);
    }

    // Update is called once per frame
    void Update()
    {
        var delta = Vector3.left * Time.deltaTime * Speed;
        InComeRenderTransform.localPosition += delta;
        UpdateNumbers(delta);

        var inCome = InComeRenderTransform.position;

        foreach (var item in inComeDatas)
        {
            if (!item.IsPass)
            {
                // The marker moves left, so a slot counts as passed once its x is greater than the
                // marker's.
                if (item.Trans.position.x > inCome.x) //has car incoming
                {
                    item.IsPass = true;
                    if (item.RunSlot.Car != null)
                    {
                        item.RunSlot.Car.transform.DOScale(1.2f, 0.2f).SetUpdate(true).SetLoops(2, LoopType.Yoyo);
                        var level = item.RunSlot.MenuSlot.CarData.Level;
                        double incomeValue = GameData.Instance.CarsInfor.Cars[level].InCome;
                        // While the combo bar is active, the payout is multiplied by 5.
                        if (UiManager.Instance.ComboBar.IsActive)
                        {
                            incomeValue *= 5;
                        }
                        // incomeValue is captured now; the coins are added only when the effect's
                        // callback runs.
                        EffectController.Instance.SpawnCoinEffect(item.RunSlot.transform.position, () =>
                        {
                            GameController.Instance.TotalCoin += incomeValue;
                        });
                        // The sound and light flash play at most once per half second, even when
                        // several cars pay close together.
                        if (Time.time - lastTime > 0.5f)
                        {
                            SoundController.Instance.PlaySoundEffect(SoundController.Instance.ExplodeCoin);
                            lastTime = Time.time;
                            CurInCome.ShowLightRender();
                        }
                        // Payout ends the lightning that ActiveCarLighting turned on.
                        item.RunSlot.Car.DeactiveLighting();
                    }
                }
            }
        }

        //check is pass out out of screen
        if (InComeRenderTransform.position.x < -Radius)
        {
            ResetInCome();
        }
    }

    public void ResetInCome()
    {
        ResetToStartPosition();
        foreach (var item in inComeDatas)
        {
            item.IsPass = false;
        }
    }
}
