/*
 * Sends user feedback together with device details as a form post to a Google Forms response
 * endpoint. SendUserFeedBack is a coroutine: it waits a frame, takes a UserData snapshot, builds a
 * WWWForm whose field names are the form's entry identifiers, and posts it. It then records the
 * outcome in LastResultSuccess and reports it to the optional callback. GetFinalUrl and AddField
 * put most of the same fields into a query string instead of a form body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace TELRANOR
{
    public static class FeedbackSender
    {
        private const string GoogleFormUrl = "https://docs.google.com/forms/d/e/YOUR_FORM_ID/formResponse";

        private const string EntryFeedback = "entry.1720821450";
        private const string EntryEmail = "entry.222384669";
        private const string EntryDeviceId = "entry.1502039598";
        private const string EntryPlatform = "entry.256078827";
        private const string EntryDeviceModel = "entry.2020331214";
        private const string EntryDeviceOS = "entry.605231244";
        private const string EntryLanguage = "entry.1978721657";
        private const string EntryCountry = "entry.959450588";
        private const string EntryTimeZone = "entry.97873184";
        private const string EntryAppVersion = "entry.1720858054";
        private const string MaxCarLevel = "entry.694790492";

        /// <summary>
        /// Holds the outcome of the latest finished request and keeps its previous value while a
        /// send is in progress.
        /// </summary>
        public static bool LastResultSuccess { get; private set; }

        /// <summary>
        /// Must be run through StartCoroutine, since calling it directly does nothing; callBack may
        /// be null.
        /// </summary>
        public static IEnumerator SendUserFeedBack(string email , string feedback, Action<bool> callBack)
        {
            yield return null;

            // GetCurrentUserData reads GameController.Instance, so a game controller must exist
            // when the coroutine reaches this point.
            var form = GetWWWForm(email,feedback, UserData.GetCurrentUserData());

            using (UnityWebRequest w = UnityWebRequest.Post(GoogleFormUrl, form))
            {
                yield return w.SendWebRequest();

                // Network failures and HTTP error status codes both count as failure; any other
                // response counts as success.
                if (w.isNetworkError || w.isHttpError)
                {
                    LastResultSuccess = false;

                    Debug.LogFormat("Sending feedback failed, {0}", w.error);

                    if (callBack != null)
                    {
                        callBack(false);
                    }
                }
                else
                {
                    LastResultSuccess = true;

                    Debug.Log("Sending feedback succeeded");

                    if (callBack != null)
                    {
                        callBack(true);
                    }
                }
            }

            yield return null;
        }

        /// <summary>
        /// Feedback and email go in as entered; MaxCarLevel is the one integer field.
        /// </summary>
        private static WWWForm GetWWWForm(string email, string feedback, UserData userData)
        {
            WWWForm form = new WWWForm();

            form.AddField(EntryFeedback, feedback);
            form.AddField(EntryEmail, email);

            form.AddField(EntryDeviceId, userData.DeviceId);
            form.AddField(EntryPlatform, userData.Platform);
            form.AddField(EntryDeviceModel, userData.DeviceModel);
            form.AddField(EntryDeviceOS, userData.DeviceOS);
            form.AddField(EntryLanguage, userData.Language);

            form.AddField(EntryCountry, userData.Country);
            form.AddField(EntryTimeZone, userData.TimeZone);

            form.AddField(EntryAppVersion, userData.AppVersion);
            form.AddField(MaxCarLevel, userData.MaxCarLevel);

            return form;
        }

        /// <summary>
        /// Starts with the feedback field so that it alone carries the '?' separator.
        /// </summary>
        private static string GetFinalUrl(string email, string feedback, UserData userData)
        {
            string currentUrl = GoogleFormUrl;

            currentUrl = AddField(currentUrl, EntryFeedback, feedback, true);
            currentUrl = AddField(currentUrl, EntryEmail, email);
            currentUrl = AddField(currentUrl, EntryDeviceId, userData.DeviceId);
            currentUrl = AddField(currentUrl, EntryDeviceModel, userData.DeviceModel);
            currentUrl = AddField(currentUrl, EntryDeviceOS, userData.DeviceOS);
            currentUrl = AddField(currentUrl, EntryLanguage, userData.Language);

            currentUrl = AddField(currentUrl, EntryCountry, userData.Country);
            currentUrl = AddField(currentUrl, EntryTimeZone, userData.TimeZone);

            return currentUrl;
        }

        /// <summary>
        /// Joins with '?' for the first field and '&amp;' after that, URL-escaping only the value:
        /// AddField(url, "k", "a&amp;b", true) yields url?k=a%26b.
        /// </summary>
        private static string AddField(string currentUrl, string entry, string value, bool isFirst = false)
        {
            return string.Format("{0}{1}{2}={3}", currentUrl, isFirst? '?' : '&', entry, WWW.EscapeURL(value));
        }
    }
}
