/*
 * Controls the rating popup flow: an enjoy prompt leads either to a store rating or to a feedback
 * form. OnEnable always resets the panel to the first group. The rated flag is stored in
 * PlayerPrefs so it persists across sessions. Each choice logs to analytics whenever the analytics
 * instance exists.
 */
using System;
using FMod;
using Obsara;
using UnityEngine;
using UnityEngine.UI;


public class RatePopup : PageBase
{
    public Button BtnSend;
    public InputField Content;
    [SerializeField]
    private GameObject _objSending;
    [SerializeField]
    private GameObject _rateGroup;
    [SerializeField]
    private GameObject _feedbackGroud;
    [SerializeField]
    private GameObject _rateGroup2;
    [SerializeField]
    private InputField _email;
    [SerializeField]
    private InputField _feedbackContent;
    
    /// <summary>
    /// Persisted under the key "israted" and false until first set.
    /// </summary>
    public static bool IsRateClicked
    {
        get
        {
            return PlayerPrefsUtility.GetBool("israted", false);
        }
        set
        {
            PlayerPrefsUtility.SetBool("israted", value);
        }
    }
    
    void Awake()
    {
        BtnSend.interactable = false;
        // The send button becomes usable only while Content has text.
        Content.onValueChanged.AddListener(arg0 => {BtnSend.interactable = arg0 != string.Empty;});
    }
    
    void OnEnable()
    {
        _rateGroup.SetActive(true);
        _feedbackGroud.SetActive(false);
        _objSending.SetActive(false);
        _rateGroup2.SetActive(false);
    }

    public override void Show()
    {
        base.Show();
        if (MyAnalytics.Instance != null)
        {
            MyAnalytics.Instance.LogRatePopupAppear();
        }
    }

    /// <summary>
    /// Calls base.Show directly, so the Show override's analytics event is not logged here.
    /// </summary>
    public void ShowFeedbackPopup()
    {
        base.Show();
        _rateGroup.SetActive(false);
        _feedbackGroud.SetActive(true);
    }

    /// <summary>
    /// On Android, it shows the second rate group, which leads to the store link. On other
    /// platforms, it stores the native review request's result; if that is false, the popup is
    /// hidden and reopened as the feedback form.
    /// </summary>
    public void ButtonYesClick()
    {
        _rateGroup.SetActive(false);
        if (Application.platform == RuntimePlatform.Android)
        {
            _rateGroup2.SetActive(true);
        }
        else
        {
            IsRateClicked = NativeReviewRequest.RequestReview();
            Hide();
            if (IsRateClicked)
            {
                IsRateClicked = true;
            }
            else
            {
                ShowFeedbackPopup();
            }
        }
        
        if (MyAnalytics.Instance != null)
        {
            MyAnalytics.Instance.LogRatePopupSelectedEnjoyed();
        }
    }

    /// <summary>
    /// Opens the store page built from the app's own identifier and marks the app as rated.
    /// </summary>
    public void ButtonRateOkClick()
    {
        IsRateClicked = true;
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        Hide();
        if (MyAnalytics.Instance != null)
        {
            MyAnalytics.Instance.LogRatePopupAgreedToRate();
        }
    }

    public void ButtonNotReadyClick()
    {
        _rateGroup.SetActive(false);
        _feedbackGroud.SetActive(true);    
    }

    public void ButtonNoThankClick()
    {
        Hide();
    }

    /// <summary>
    /// Sends _email and _feedbackContent through a coroutine and shows the sending indicator until
    /// the callback reports success or failure. Only on success is the popup hidden and the
    /// feedback text cleared.
    /// </summary>
    public void ButtonSendClick()
    {
        if (MyAnalytics.Instance != null)
        {
            MyAnalytics.Instance.LogRatePopupAgreedToFeedback();
        }
        _objSending.SetActive(true);
        Debug.Log(String.Format("Send:\r\nEmail: {0}\r\nFeedback: {1}", _email.text, _feedbackContent.text));
        StartCoroutine(TELRANOR.FeedbackSender.SendUserFeedBack(_email.text, _feedbackContent.text, b =>
        {
            if (b)
            {
                Hide();
                NotifyManager.Instance.ShowNotify("Sent!");
                _objSending.SetActive(false);
                _feedbackContent.text = string.Empty;
            }
            else
            {
                NotifyManager.Instance.ShowNotify("Failed to send!");
                _objSending.SetActive(false);
            }
        }));
    }
    
    
    
    public void ButtonFacebookClick()
    {
        FindObjectOfType<SmartUrlLauncher>().Launch();
    }
}
