// Stand-in for the host platform's SDK: event definitions (groups and types a plug-in offers for rules and alarms)
// and the events that travel in messages.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
	public class EventGroup
	{
		public Guid ID { get; set; }
		public string Name { get; set; }
	}

	public class EventType
	{
		public Guid ID { get; set; }
		public Guid GroupID { get; set; }
		public Guid DefaultSourceKind { get; set; }
		public List<Guid> SourceKinds { get; set; }
		public string Message { get; set; }
	}

	public class BaseEvent
	{
		public EventHeader EventHeader { get; set; }
	}

	public class AnalyticsEvent : BaseEvent
	{
		public ReferenceList ReferenceList { get; set; }
		public Vendor Vendor { get; set; }
		public string Location { get; set; }
	}

	public class EventHeader
	{
		public Guid ID { get; set; }
		/// <summary>E.g. "Event" or "System Event" for the host's own events.</summary>
		public string Type { get; set; }
		public DateTime Timestamp { get; set; }
		public string Message { get; set; }
		public string Name { get; set; }
		public string CustomTag { get; set; }
		public EventSource Source { get; set; }
	}

	public class EventSource
	{
		public FQID FQID { get; set; }
		public string Name { get; set; }
	}

	public class Vendor
	{
		public string Name { get; set; }
	}

	public class ReferenceList
	{
	}
}
