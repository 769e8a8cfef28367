/*
 * Captures a snapshot of device, platform, locale and game progress to attach to feedback. The
 * constructor is private, so GetCurrentUserData is the only way to create one, and every property
 * is set there and cannot be set from outside.
 */
using System;
using UnityEngine;

namespace TELRANOR
{
    public class UserData
    {
        private UserData()
        {

        }

        public string Time { get; private set; }
        public string DeviceId { get; private set; }
        public string Platform { get; private set; }
        public string DeviceModel { get; private set; }
        public string DeviceOS { get; private set; }
        public string Language { get; private set; }
        public string Country { get; private set; }
        public string TimeZone { get; private set; }
        public string AppVersion { get; private set; }
        public int MaxCarLevel { get; private set; }

        /// <summary>
        /// Each call builds a new snapshot; MaxCarLevel comes from GameController.Instance, which
        /// must already be set.
        /// </summary>
        public static UserData GetCurrentUserData()
        {
            return new UserData()
            {
                Time = DateTime.Now.ToString(),
                DeviceId = SystemInfo.deviceUniqueIdentifier,
                Platform = Application.platform.ToString(),
                DeviceModel = SystemInfo.deviceModel,
                DeviceOS = SystemInfo.operatingSystem,
                Language = Application.systemLanguage.ToString(),
                Country = GetCountry(),
                TimeZone = GetTimeZone(),
                AppVersion = Application.version,
                MaxCarLevel = GameController.Instance.MaxLevelCar,
            };
        }

        /// <summary>
        /// Returns the fixed text "&lt;Unkown&gt;" on every call; no lookup is made.
        /// </summary>
        private static string GetCountry()
        {
            return "<Unkown>";
        }

        /// <summary>
        /// If reading the time zone throws, the same fixed text is returned instead.
        /// </summary>
        private static string GetTimeZone()
        {
            try
            {
                return System.TimeZone.CurrentTimeZone.StandardName;
            }
            catch (System.Exception)
            {
                return "<Unkown>";
            }
        }
    }
}
