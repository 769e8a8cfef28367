/*
 * Combo meter that collects points up to MaxPoints; reaching the cap switches on the bonus state
 * (active colour, coin particles, the X5Income object). Points drain at 2 per second of scaled
 * time, and the state switches off when they reach zero. The bar eases toward the current ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboBar : MonoBehaviour
{


    public Color ActiveColor;
    public Color DeactiveColor;
    public Image ProgressBar;
    public ParticleSystem CoinFalling; 
    public float MaxPoints = 120;
    public float CurPoints;
    public bool IsActive;

    private void Awake()
    {
        // With IsActive still false, SetDeactive returns at once, so Awake in effect only resets
        // the bar and the particles.
        SetDeactive();
        ProgressBar.fillAmount = 0;
        CoinFalling.Stop();
        CoinFalling.Clear();
    }

    public void AddPoints(float points)
    {
        CurPoints += points;
        // Example: 115 points plus 10 gives 125, which is clamped to 120 and activates the bonus.
        if(CurPoints >= MaxPoints)
        {
            CurPoints = MaxPoints;
            SetActiveState();
        }
    }

    public void SetActiveState()
    {
        // Guard so repeated hits on the cap don't restart the particles or the bonus object.
        if (IsActive) return;
        IsActive = true;
        ProgressBar.color = ActiveColor;
        CoinFalling.Play();
        UiManager.Instance.GamePage.X5Income.SetActive(true);
    }

    public void SetDeactive()
    {
        if (!IsActive) return;
        IsActive = false;
        ProgressBar.color = DeactiveColor;
        CoinFalling.Stop();
        UiManager.Instance.GamePage.X5Income.SetActive(false);
    }

    void Update()
    {
        if (CurPoints > 0)
        {
            // From a full 120 points, the meter empties after 60 seconds of scaled time without
            // new points, and the bonus stays on until then.
            CurPoints -= 2 * Time.deltaTime;
            if(CurPoints < 0)
            {
                CurPoints = 0;
                SetDeactive();
            }
            // Unscaled time keeps the bar's easing speed independent of game speed.
            ProgressBar.fillAmount = Mathf.Lerp(ProgressBar.fillAmount, CurPoints / MaxPoints, Time.unscaledDeltaTime * 10);
        }
    }
}
