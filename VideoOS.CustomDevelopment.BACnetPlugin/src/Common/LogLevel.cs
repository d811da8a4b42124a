using System;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Common
{
    /// <summary>
    /// A class to provide a standardized way to work with log levels
    /// Implemented as a singleton with thread safe values.
    /// </summary>
    public class LogLevel
    {
        /// <summary>
        /// Levels compared with Level; 2 is the default.
        /// </summary>
        public enum iLevels
        {
            LOG_INFO = 2,
            LOG_DEBUG = 3,
            LOG_VERBOSE1 = 4
        }

        #region Private attributes
        private static LogLevel instance;
        private int? _logLevel = null;
        private readonly object _logLevelLockObject = new object();
        #endregion

        private LogLevel()
        {
            // Private constructor restricts instantiation to only this class
        }

        /// <summary>
        /// Gets the current log level
        /// </summary>
        /// <value>For valid values please see the LogLevel enumeration class</value>
        public int Level
        {
            get
            {
                if (_logLevel.HasValue)
                {
                    return _logLevel.Value;
                }
                else
                {
                    lock (_logLevelLockObject)
                    {
                        // Rechecked under the lock so the setting is read from the file only once.
                        if (_logLevel.HasValue)
                        {
                            return _logLevel.Value;
                        }

                        //default to importance
                        int result = (int)iLevels.LOG_INFO;
                        try
                        {
                            string logLevel = ConfigProperties.ReadConfigurationSetting("LogLevel");
                            // A missing or empty value keeps the default of 2.
                            if(!String.IsNullOrEmpty(logLevel))
                            {
                                // int.Parse throws on non-numeric or out-of-range text, and the
                                // catch below then keeps the default of 2. The parsed value is not
                                // checked against any range.
                                result = int.Parse(logLevel);
                            }
                        }
                        catch
                        {
                        }
                        // Cached for the life of this instance; later edits to the config file are
                        // not seen.
                        _logLevel = result;
                        return _logLevel.Value;
                    }
                }
            }
        }

		#region Public Properties
        /// <summary>  
		/// Accesor to the instance of the class (code that uses the class can easily maintain
		/// just a single instance).  
		/// </summary>  
		public static LogLevel Instance  
		{  
            get  
            {  
				if(instance == null)  
				{  
					instance = new LogLevel();  
				}  
				return instance;  
			}  
		}
        #endregion
    }
}
