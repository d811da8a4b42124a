/*
 * Keeps the plugin's single license record in static state and answers license questions for the
 * rest of the plugin. Init loads the record from the platform's reserved license store and
 * registers for license-change messages. If that store returns nothing, Init falls back to the
 * activated license or to a 30-day trial built locally. NewLicense then replaces the record each
 * time the platform reports a change. GetLicenseInformations, LicenseInfo and LicenseOK each call
 * Init on first use, so any of them may be called first, and in the service environment each
 * replacement record is also saved back to the reserved store.
 */
using System;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.License;
using System.Collections.ObjectModel;
using VideoOS.CustomDevelopment.BACnetPlugin.Common;
using VideoOS.CustomDevelopment.BACnetPlugin.Properties;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    class SiteLicenseHandler
    {
        /// <summary>
        /// Guards Init so the receiver is registered and the record loaded only once per process.
        /// </summary>
        private static bool _initialized = false;
        /// <summary>
        /// The record that all public members read and that NewLicense replaces.
        /// </summary>
        private static LicenseInformation _myServerLicense;
        private static LicenseInformation _activatedServerLicense;
        /// <summary>
        /// Token returned by RegisterReceiver, kept so Close can unregister the same receiver.
        /// </summary>
        private static object _regLicenseReceiver;
        /// <summary>
        /// Makes LicenseOK log the expiry error once per expired period instead of on every check;
        /// it is cleared again as soon as a check finds the license valid.
        /// </summary>
        private static bool _licenseExpiredWritten = false;
        private static string _className = "SiteLicenseHandler";

        //*************************************** Handling of my serverlicense ****************************************

        internal static void Init()
        {
            if (_initialized)
                return;

            // Register to get changes to license
            _regLicenseReceiver = EnvironmentManager.Instance.RegisterReceiver(new MessageReceiver(NewLicense), new MessageIdFilter(MessageId.System.LicenseChangedIndication));

            // Use activated license information if possible
            _activatedServerLicense = EnvironmentManager.Instance.LicenseManager.GetLicense(BACnetDefinition.BACnetPluginId, BACnetDefinition.BACnetLicenseId);

            // Get "my" license information. Also works if the license has not been activated yet and during wait for activation information.
            _myServerLicense = EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.GetLicenseInformation(BACnetDefinition.BACnetPluginId, BACnetDefinition.BACnetLicenseId);
            if (_myServerLicense == null) // Missing license manager
            {
                // Fallback order: the activated license if the license manager has one, otherwise
                // a one-unit trial that expires 30 days from now in UTC.
                if (_activatedServerLicense != null)
                    _myServerLicense = _activatedServerLicense;
                else // Create an official trial version included in the base
                    _myServerLicense = new LicenseInformation
                    {
                        PluginId = BACnetDefinition.BACnetPluginId,
                        Counter = 1,
                        CustomData = "",
                        LicenseType = BACnetDefinition.BACnetLicenseId,
                        Name = "XProtect BACnet Integration",
                        Expire = DateTime.UtcNow + TimeSpan.FromDays(30),
                        TrialMode = true,
                        ItemIdentifications = new Collection<LicenseItem>()
                    };

                // Only the service environment persists the fallback record; elsewhere it lives
                // only in memory for this process.
                if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.Service)
                    EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.SaveLicenseInformation(_myServerLicense);
            }

            // Set last, so an exception thrown above leaves the flag false and the next caller
            // runs Init again.
            _initialized = true;
        }

        internal static void Close()
        {
            EnvironmentManager.Instance.UnRegisterReceiver(_regLicenseReceiver);
        }

        /// <summary>
        /// Clamps Counter to 1 on the shared record itself before wrapping it, so the clamp is also
        /// seen by every later reader of _myServerLicense.
        /// </summary>
        internal static Collection<LicenseInformation> GetLicenseInformations()
        {
            if (!_initialized)
                Init();
            // Never architect a solution with more than one license. Bugs when user puts 1 and 3 licenses - doesn't work !!!
            _myServerLicense.Counter = 1;
            return new Collection<LicenseInformation> { _myServerLicense };
        }

        internal static string LicenseInfo()
        {
            if (!_initialized)
                Init();
            // A missing record counts as trial for the status text.
            string satusText = _myServerLicense == null || _myServerLicense.TrialMode ? Resources.LicenseModeTrial : Resources.LicenseModeLicensed;
            string licensedate = Resources.NoExpirationDate;
            // Year 9999 acts as the "never expires" marker and keeps the no-expiration text; any
            // other expiry yields the expired or expires text with the short date appended.
            if (_myServerLicense == null)
                licensedate = Resources.NoLicense;
            else if (_myServerLicense.Expire.Year != 9999)
            {
                // Compared against UTC now, matching the UTC expiry that the trial records are
                // built with.
                if (_myServerLicense.Expire < DateTime.UtcNow)
                    licensedate = Resources.LicenseExpired + _myServerLicense.Expire.ToShortDateString();
                else
                    licensedate = Resources.LicenseExpires + _myServerLicense.Expire.ToShortDateString();
            }
            // Resources.LicenseInformation is a format string that takes the status text as {0}
            // and the date text as {1}.
            return string.Format(Resources.LicenseInformation, satusText, licensedate);
        }

        public static bool LicenseOK
        {
            get
            {
                if (!_initialized)
                    Init();
                if (_myServerLicense == null)
                {
                    Logger.LogError(_className, "LicenseOK", "Error getting license! All functionality disabled!");
                    return false;
                }
                // A license whose expiry is exactly the current time still counts as valid (>=).
                bool okLicense = (_myServerLicense.Expire >= DateTime.Now);
                if (!okLicense && !_licenseExpiredWritten)
                {
                    Logger.LogError(_className, "LicenseOK","License is expired. No functionality until valid license is acquired!");
                    _licenseExpiredWritten = true;
                }
                if (okLicense)
                    _licenseExpiredWritten = false;
                return okLicense;
            }
        }
        #region license handling
        /// <summary>
        /// Handles LicenseChangedIndication by reloading the activated license and making it the
        /// current record; it returns null on every path.
        /// </summary>
        private static object NewLicense(Message message, FQID s, FQID r)
        {
            LicenseInformation licenseInformation = EnvironmentManager.Instance.LicenseManager.GetLicense(BACnetDefinition.BACnetPluginId, BACnetDefinition.BACnetLicenseId);
            // A null result leaves the current record and the stored copy untouched.
            if (licenseInformation != null)
            {
                // A zero count becomes a 30-day trial, unless the current record is already a
                // trial, in which case the existing trial and its expiry are kept rather than
                // restarted.
                if (licenseInformation.Counter == 0)
                {
                    if (_myServerLicense != null && _myServerLicense.TrialMode) // Already in TrialMode
                        return null;

                    licenseInformation.TrialMode = true;
                    licenseInformation.Counter = 1;
                    licenseInformation.Expire = DateTime.UtcNow + TimeSpan.FromDays(30);
                }
                // Counts above one are clamped, e.g. 3 becomes 1, to keep the single-license rule.
                if (licenseInformation.Counter > 1)
                    licenseInformation.Counter = 1;

                // Each field receives its own Clone() result rather than the instance that the
                // license manager returned.
                _activatedServerLicense = licenseInformation.Clone();
                _myServerLicense = licenseInformation.Clone();

                if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.Service)
                    EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.SaveLicenseInformation(_myServerLicense);
            }
            return null;
        }
        #endregion
    }
}
