using System;
using TeldeTor;
using VideoOS.CustomDevelopment.BACnetAPIWrapper;

namespace VideoOS.CustomDevelopment.BACnetAPIWrapper
{
	/// <summary>
	/// This singleton class is used by classes that can create log messages
	/// </summary>
	public class Logger
	{
		private static Logger instance;
		public static Logger Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new Logger();
				}
				return instance;
			}
		}

		/// <summary>
		/// Called when a debug message should be written to the log
		/// </summary>
		/// <param name="Priority">Priority of the message</param>
		/// <param name="Classname">Classname that the message was applied from</param>
		/// <param name="Method">Method that the message was applied from</param>
		/// <param name="Message">Message to write</param>
		public void WriteDebugMessage(int Priority, string Classname, string Method, string Message)
		{
			// Copy the delegate first so that an unsubscribe between the null check and the call
			// cannot leave a null to invoke. With no subscribers, the message is dropped.
			EventHandler<LogMessageEventArgs> tmpEvent = LogMessage;
			if (tmpEvent != null)
				tmpEvent(this, new LogMessageEventArgs { IsError = false, Priority = Priority, ClassName = Classname, Method = Method, Message = Message });
		}
		/// <summary>
		/// Called when an error message should be written to the log
		/// </summary>
		/// <param name="Classname">Classname that the message was applied from</param>
		/// <param name="Method">Method that the message was applied from</param>
		/// <param name="Message">Message to write</param>
		/// <param name="Exception">Exception to inject into the message</param>
		public void WriteErrorMessage(string Classname, string Method, string Message, Exception Exception=null)
		{
			// Same local copy as in WriteDebugMessage. Priority is not set here, unlike for debug
			// messages.
			EventHandler<LogMessageEventArgs> tmpEvent = LogMessage;
			if (tmpEvent != null)
				tmpEvent(this, new LogMessageEventArgs { IsError = true, ClassName = Classname, Method = Method, Message = Message, Exception = Exception });
		}
		/// <summary>
		/// Raised synchronously on the caller's thread, once per message, to every subscriber.
		/// </summary>
		public event EventHandler<LogMessageEventArgs> LogMessage;
	}
}
