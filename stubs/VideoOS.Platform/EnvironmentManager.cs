// Stand-in for the host platform's SDK: the environment a plug-in runs in - message receivers and posting, the log
// (platform.log in the stand-in's folder, see ConfigurationStore.cs), the environment type and the licence
// manager.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using VideoOS.Platform.Config;
using VideoOS.Platform.License;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
	public enum EnvironmentType
	{
		Service,
		Administration
	}

	public class EnvironmentManager
	{
		class Registration
		{
			internal MessageReceiver Receiver;
			internal MessageIdFilter Filter;
		}

		static readonly object _logLock = new object();
		readonly List<Registration> _registrations = new List<Registration>();
		readonly BlockingCollection<Message> _queue = new BlockingCollection<Message>();

		public static EnvironmentManager Instance { get; } = new EnvironmentManager();

		EnvironmentManager()
		{
			Thread delivery = new Thread(Deliver) { IsBackground = true, Name = "VideoOS.Platform message delivery" };
			delivery.Start();
		}

		/// <summary>Which host program the plug-in runs in; the program that loads the plug-in sets it.</summary>
		public EnvironmentType EnvironmentType { get; set; } = EnvironmentType.Service;

		public LicenseManager LicenseManager { get; } = new LicenseManager();

		/// <summary>Returns the token that UnRegisterReceiver takes.</summary>
		public object RegisterReceiver(MessageReceiver receiver, MessageIdFilter filter)
		{
			Registration registration = new Registration { Receiver = receiver, Filter = filter };
			lock (_registrations)
				_registrations.Add(registration);
			return registration;
		}

		public void UnRegisterReceiver(object token)
		{
			lock (_registrations)
				_registrations.Remove(token as Registration);
		}

		/// <summary>
		/// Returns at once; one delivery thread hands the messages, in the order posted, to the receivers registered
		/// for their id when the message is delivered (destination and sender are null).
		/// </summary>
		public void PostMessage(Message message)
		{
			_queue.Add(message);
		}

		void Deliver()
		{
			foreach (Message message in _queue.GetConsumingEnumerable())
			{
				Registration[] registrations;
				lock (_registrations)
					registrations = _registrations.ToArray();
				foreach (Registration registration in registrations)
				{
					if (registration.Filter.MessageId != message.MessageId)
						continue;
					try
					{
						registration.Receiver(message, null, null);
					}
					catch (Exception ex)
					{
						Log("EnvironmentManager", true, "Platform", "Receiver of " + message.MessageId + " failed: " + ex);
					}
				}
			}
		}

		public void Log(string className, bool isError, string logName, string message)
		{
			string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} {3}:{4}{5}", DateTime.Now, isError ? "Error" : "Info", logName, className, message, Environment.NewLine);
			lock (_logLock)
			{
				Directory.CreateDirectory(ConfigurationStore.Folder);
				File.AppendAllText(Path.Combine(ConfigurationStore.Folder, "platform.log"), line);
			}
		}
	}
}
