using System.Configuration;
using System.IO;
using System.Reflection;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Common
{
    /// <summary>
    /// A class to read configurable values from the XML configuration file
    /// Implemented as a singleton with thread safe values.
    /// </summary>
    public class ConfigProperties
    {
        #region Private attributes
        /// <summary>
        /// Created lazily by Instance. Each setting below is cached per instance after its first
        /// read.
        /// </summary>
        private static ConfigProperties instance;
        private int? _cacheTimeout = null;
        private int? _updateEventStatePollFrequency = null;
        private int? _updateEventStateChangeDelay = null;
		private int? _sleepBetweenPicturePerfectPolling = null;
        /// <summary>
        /// There is one lock per setting, so the first read of one setting does not wait on the
        /// file read of another.
        /// </summary>
        private readonly object _cacheTimeoutLockObject = new object();
        private readonly object _updateEventStatePollFrequencyLockObject = new object();
        private readonly object _updateEventStateChangeDelayLockObject = new object();
        private readonly object _sleepBetweenPicturePerfectPollingLockObject = new object();
        #endregion

        private ConfigProperties()
        {
            // Private constructor restricts instantiation to only this class
        }

        /// <summary>
        /// Gets the current cache timeout value in milliseconds.
        /// </summary>
        /// <value>The time in milliseconds that a cached property value is valid.</value>
        public int CacheTimeout
        {
            get
            {
                // Once the value is cached, it is returned without taking the lock.
                if (_cacheTimeout.HasValue)
                {
                    return _cacheTimeout.Value;
                }
                else
                {
                    lock (_cacheTimeoutLockObject)
                    {
                        // Checked again inside the lock so only the first thread to get here reads
                        // the file; threads waiting on the lock return its value.
                        if (_cacheTimeout.HasValue)
                        {
                            return _cacheTimeout.Value;
                        }

                        int result;
                        // A missing key or failed read gives null, which TryParse rejects, so the
                        // default applies. Any integer is accepted, including zero or negative
                        // values.
                        if (!int.TryParse(ReadConfigurationSetting("CacheTimeout"), out result))
                        {
                            // Default of 15000 ms, i.e. 15 seconds.
                            result = 15000;
                        }
                        // Cached for the life of this instance; later edits to the config file are
                        // not picked up.
                        _cacheTimeout = result;
                        return _cacheTimeout.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current poll frequency for "UpdateEventState" messages in milliseconds.
        /// </summary>
        /// <value>The time in milliseconds between UpdateEventState messages.</value>
        public int UpdateEventStatePollFrequency
        {
            get
            {
                if (_updateEventStatePollFrequency.HasValue)
                {
                    return _updateEventStatePollFrequency.Value;
                }
                else
                {
                    lock (_updateEventStatePollFrequencyLockObject)
                    {
                        if (_updateEventStatePollFrequency.HasValue)
                        {
                            return _updateEventStatePollFrequency.Value;
                        }

                        int result;
                        if (!int.TryParse(ReadConfigurationSetting("UpdateEventStatePollFrequency"), out result))
                        {
                            // Default of 100 ms, i.e. ten polls per second.
                            result = 100;
                        }
                        _updateEventStatePollFrequency = result;
                        return _updateEventStatePollFrequency.Value;
                    }                    
                }
            }
        }

        /// <summary>
        /// Gets the current delay for when to check if an event state change has occurred.
        /// </summary>
        /// <value>The time in milliseconds between event occurance and checking for state change.</value>
        public int UpdateEventStateChangeDelay
        {
            get
            {
                if (_updateEventStateChangeDelay.HasValue)
                {
                    return _updateEventStateChangeDelay.Value;
                }
                else
                {
                    lock (_updateEventStateChangeDelayLockObject)
                    {
                        if (_updateEventStateChangeDelay.HasValue)
                        {
                            return _updateEventStateChangeDelay.Value;
                        }

                        int result;
                        if (!int.TryParse(ReadConfigurationSetting("UpdateEventStateChangeDelay"), out result))
                        {
                            // Default of 400 ms.
                            result = 400;
                        }
                        _updateEventStateChangeDelay = result;
                        return _updateEventStateChangeDelay.Value;
                    }
                }
            }
        }
		
		/// <summary>
        /// Gets the current sleep value for the AsynchronousPoller
        /// </summary>
        /// <value>The time in millseconds between runs of the poll loop</value>
        public int SleepBetweenPicturePerfectPolling
        {
            get
            {
                if (_sleepBetweenPicturePerfectPolling.HasValue)
                {
                    return _sleepBetweenPicturePerfectPolling.Value;
                }
                else
                {
                    lock (_sleepBetweenPicturePerfectPollingLockObject)
                    {
                        if (_sleepBetweenPicturePerfectPolling.HasValue)
                        {
                            return _sleepBetweenPicturePerfectPolling.Value;
                        }

                        //default to 90 seconds
                        int result = 90000;
                        // The key in the config file is "SleepBetweenPolling", not the property
                        // name.
                        string strResult = ReadConfigurationSetting("SleepBetweenPolling");
                        if ((strResult == null) ||
                            !int.TryParse(strResult, out result))
                        {
                            // A failed TryParse sets result to 0, so the 90000 ms default is
                            // assigned again here.
                            result = 90000;
                        }
                        _sleepBetweenPicturePerfectPolling = result;
                        return _sleepBetweenPicturePerfectPolling.Value;
                    }
                }
            }
        }
		

        /// <summary>
        /// A function to read one of the configurable setings from the config file.
        /// </summary>
        /// <param name="SettingName">The idenitfying name of the settings</param>
        /// <returns>The value of the setting as a string</returns>
        public static string ReadConfigurationSetting(string SettingName)
        {
            string value = null;

            try
            {
                // Gives the assembly of the method that called ReadConfigurationSetting.
                string strPluginPath = Assembly.GetCallingAssembly().Location;
                string strPluginFolder = Path.GetDirectoryName(strPluginPath);
                // Holds the file name of the assembly, not a folder name.
                string strPluginFolderName = Path.GetFileName(strPluginPath);

                // Any other calling assembly is redirected to the plugin DLL in the same folder,
                // so settings always come from the plugin's own file.
                if (strPluginFolderName != "VideoOS.CustomDevelopment.BACnetPlugin.dll")
                {
                    strPluginPath = Path.Combine(strPluginFolder, "VideoOS.CustomDevelopment.BACnetPlugin.dll");
                }

                // Given a path, OpenExeConfiguration loads that path plus ".config", e.g.
                // VideoOS.CustomDevelopment.BACnetPlugin.dll.config.
                Configuration config =
                    ConfigurationManager.OpenExeConfiguration(strPluginPath);

                if (config != null)
                {
                    if (config.AppSettings != null)
                    {
                        KeyValueConfigurationElement element =
                            config.AppSettings.Settings[SettingName];
                        if (element != null)
                        {
                            value = element.Value;
                        }
                    }
                }
            }
            catch
            {
                //Do nothing.
            }

            // Null when the file, section or key is missing or any exception was raised; callers
            // fall back to their defaults.
            return value;
        }

		#region Public Properties
        /// <summary>  
		/// Accesor to the instance of the class (code that uses the class can easily maintain
		/// just a single instance).  
		/// </summary>  
		public static ConfigProperties Instance  
		{  
            get  
            {  
				// Created on first access.
				if(instance == null)  
				{  
					instance = new ConfigProperties();  
				}  
				return instance;  
			}  
		}
        #endregion
    }
}
