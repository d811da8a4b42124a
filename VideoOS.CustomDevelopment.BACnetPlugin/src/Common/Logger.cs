/*
 * Writes plugin log lines, filtering debug output by the current LogLevel and running each write
 * on a thread-pool thread so callers do not wait. Every public method ends in Log, which starts
 * WriteLogEntry asynchronously; that method serializes writes on a shared lock and sends them to
 * the platform log, or to a daily text file when no platform environment exists.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Security.Principal;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Common
{
    public static class Logger
    {
        #region Class Methods

        /// <summary>
        /// Writes nothing when Priority is above LogLevel.Instance.Level; otherwise logs a
        /// non-error entry with an empty message.
        /// </summary>
        public static void LogDebug(int Priority, string nameofClass, string nameofMethod)
        {
            if (Priority <= LogLevel.Instance.Level)
                Log(nameofClass, false, nameofMethod, "");
        }

        public static void LogDebug(int Priority, string NameOfClass, string NameOfMethod, string Message)
        {
            if (Priority <= LogLevel.Instance.Level)
                Log(NameOfClass, false, NameOfMethod, Message);
        }

        public static void LogException(string nameofClass, string nameofMethod, Exception ex)
        {
            // At a level at or below LOGLEVEL_INFO only ex.Message is written; above it,
            // ex.ToString() adds type, inner exceptions and stack trace.
            LogError(nameofClass, nameofMethod, LogLevel.Instance.Level <= Constants.LOGLEVEL_INFO ? ex.Message : ex.ToString());
        }

        public static void LogException(string nameofClass, string nameofMethod, string msg, Exception ex)
        {
            // msg is prepended with no separator, so callers supply their own trailing space or
            // colon.
            LogError(nameofClass, nameofMethod, msg + (LogLevel.Instance.Level <= Constants.LOGLEVEL_INFO ? ex.Message : ex.ToString()));
        }

        public static void LogError(string nameofClass, string nameofMethod, string msg)
        {
            Log(nameofClass, true, nameofMethod, msg);
        }

        public static void Log(string nameofClass, bool isError, string nameofMethod, string msg)
        {
            // BeginInvoke returns at once and its result is dropped, so entries may land out of
            // call order and an exception in WriteLogEntry never reaches the caller.
            new WriteLogEntryDelegate(WriteLogEntry).BeginInvoke(nameofClass, isError, nameofMethod, msg, null, null);
        }

        #endregion

        #region NestedTypes

        //Delegate used with Log method
        private delegate void WriteLogEntryDelegate(string NameOfClass, bool IsError, string NameOfMethod, string Message);

        #endregion

        #region Entry Writing

        static public object _writeEntryLock = new Object();

        public static void WriteLogEntry(string NameOfClass, bool IsError, string NameOfMethod, string Message)
        {
            lock (_writeEntryLock)
            {
                if (VideoOS.Platform.EnvironmentManager.Instance != null)
                {
					// Null method names and messages become empty strings, giving text like "
					// Method: message".
					VideoOS.Platform.EnvironmentManager.Instance.Log(NameOfClass, IsError, Constants.Log_Name, string.Format(" {0}: {1}", NameOfMethod??string.Empty, Message??string.Empty));
				}
				else
				{
                    //Use back up logger
                    //Get the date
                    DateTime dt = DateTime.Now;

                    //Create the folder if missing
                    String folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).ToString() + "\\Milestone\\MIPSDK";
                    if (Directory.Exists(folderPath) == false)
                        Directory.CreateDirectory(folderPath);

                    //Fill up with the text
                    String StringOut = string.Format("{0} {1}: {2} ({3}): {4}: {5}\r\n",
                        dt.ToString("dd-MM-yyyy HH:mm:ss"), (IsError == true) ? "Error" : "Debug", Constants.Log_Name,
                        NameOfClass, NameOfMethod, Message);

                    //Write to the Text file with the date in the name
                    File.AppendAllText(String.Format("{0}\\BACnet{1}.log", folderPath, dt.ToString("yyyyMMdd")), StringOut);
                }
            }
        }

        #endregion
    }
}
