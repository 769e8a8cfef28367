/*
 * Singleton that shares a landing-page link with a hashtag through the Facebook SDK. It logs an
 * event on each attempt and another when the share succeeds.
 */
using UnityEngine;
using Facebook.Unity;
using FMod;

public class Sharing : MonoBehaviour
{
	public static Sharing Instance { get; private set; }

    [SerializeField]
	private string hashtag = "#AutoCruise";

    [SerializeField]
    private MString landingPageUrl;

    public void Awake()
    {
        // A duplicate destroys its object and then throws, so the rest of its Awake does not run.
        if (Instance != null)
        {
            Destroy(gameObject);
            throw new System.Exception("Sharing is not Singleton");
        }

        Instance = this;
    }

	public void ShareCurrentMaxCar()
	{
		Analytics.LogEvent("ShareCurrentMaxCar_Inited", 1);

        // If the SDK is not ready, init starts with this method as its callback, so the share
        // retries afterwards and the attempt event is logged a second time.
        if (!FB.IsInitialized)
        {
            FB.Init(ShareCurrentMaxCar);
            return;
        }

        System.Uri landingPageUri = new System.Uri(landingPageUrl);

        FB.ShareLink(landingPageUri, hashtag, hashtag, null, rs =>
        {
            // Only results that are neither cancelled nor failed are counted as succeeded.
            if (!rs.Cancelled && string.IsNullOrEmpty(rs.Error))
            {
                Analytics.LogEvent("ShareCurrentMaxCar_Succeeded", 1);
			}
        });
	}
}
