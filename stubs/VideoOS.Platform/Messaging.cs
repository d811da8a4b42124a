// Stand-in for the host platform's SDK: messages, message ids and receiver filters. Delivery is done by
// EnvironmentManager.
namespace VideoOS.Platform.Messaging
{
	public delegate object MessageReceiver(Message message, FQID destination, FQID sender);

	public class Message
	{
		public Message(string messageId)
		{
			MessageId = messageId;
		}

		public string MessageId { get; }
		public object Data { get; set; }
		public object Reason { get; set; }
		/// <summary>The item the message is about, e.g. the item whose configuration changed.</summary>
		public FQID RelatedFQID { get; set; }
	}

	/// <summary>A receiver gets only the messages whose id equals the filter's.</summary>
	public class MessageIdFilter
	{
		public MessageIdFilter(string messageId)
		{
			MessageId = messageId;
		}

		public string MessageId { get; }
	}

	public static class MessageId
	{
		public static class Server
		{
			/// <summary>Posted by Configuration when an item is saved or deleted; RelatedFQID is the item's.</summary>
			public const string ConfigurationChangedIndication = "Server.ConfigurationChangedIndication";
			/// <summary>Posted by plug-ins with an event in Data, for the host to raise.</summary>
			public const string NewEventCommand = "Server.NewEventCommand";
		}

		public static class System
		{
			public const string LicenseChangedIndication = "System.LicenseChangedIndication";
			public const string SystemConfigurationChangedIndication = "System.SystemConfigurationChangedIndication";
		}
	}
}
