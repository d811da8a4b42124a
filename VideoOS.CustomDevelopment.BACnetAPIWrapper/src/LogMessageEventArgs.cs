/*
 * Carries one log entry's error flag, priority, source class and method, message and optional
 * exception.
 */
using System;

namespace VideoOS.CustomDevelopment.BACnetAPIWrapper
{
	public class LogMessageEventArgs : EventArgs
	{
		public bool IsError { get; set; }
		public int Priority { get; set; }
		public string ClassName { get; set; }
		public string Method { get; set; }
		public string Message { get; set; }
		public Exception Exception { get; set; }
	}
}
