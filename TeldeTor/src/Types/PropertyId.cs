/*
 * Names the BACnet property identifiers as a C# enum. Each member is bound to a numeric code and,
 * through the AsnName attribute, to its hyphenated ASN.1 spelling, and the enum itself carries the
 * ASN.1 type name BACnetPropertyIdentifier. Every member sets its number explicitly, so the codes
 * come from the initializers alone and not from declaration order. Members are listed roughly by
 * ASN.1 name, so neighbouring lines often hold unrelated numbers, and some numbers below 512 have
 * no member at all. The two closing members have no AsnName: PrivateValue and MaxValue mark bounds
 * of the identifier range, not single properties.
 */
using System;
using TeldeTor.Asn;

namespace TeldeTor.Types {
	/// <summary>
	/// Enumeration of all BACnetPropertyIdentifiers.
	/// </summary>
	[AsnName("BACnetPropertyIdentifier")]
	public enum PropertyId {
		/// <summary>
		/// The first member already shows that declaration order and numeric order differ.
		/// AbsenteeLimit is 244 while the next member, AcceptedModes, is 175. Reordering or sorting
		/// members leaves every value unchanged because each one is given explicitly. Nothing in
		/// the enum assigns numbers by position.
		/// </summary>
		[AsnName("absentee-limit")]
		AbsenteeLimit = 244,

		[AsnName("accepted-modes")]
		AcceptedModes = 175,

		[AsnName("access-alarm-events")]
		AccessAlarmEvents = 245,

		[AsnName("access-doors")]
		AccessDoors = 246,

		[AsnName("access-event")]
		AccessEvent = 247,

		[AsnName("access-event-authentication-factor")]
		AccessEventAuthenticationFactor = 248,

		[AsnName("access-event-credential")]
		AccessEventCredential = 249,

		[AsnName("access-event-tag")]
		AccessEventTag = 322,

		[AsnName("access-event-time")]
		AccessEventTime = 250,

		[AsnName("access-transaction-events")]
		AccessTransactionEvents = 251,

		[AsnName("accompaniment")]
		Accompaniment = 252,

		[AsnName("accompaniment-time")]
		AccompanimentTime = 253,

		/// <summary>
		/// AckRequired (1) is declared before AckedTransitions (0) because listing follows the
		/// names, not the codes. Code that walks the enum by reflection gets members in value
		/// order, not in this order, so output lists will not match the file layout.
		/// </summary>
		[AsnName("ack-required")]
		AckRequired = 1,

		/// <summary>
		/// AckedTransitions holds 0, so it is the value of default(PropertyId). An unassigned
		/// PropertyId field or a zeroed buffer therefore reads as acked-transitions rather than as
		/// "no property". Code that needs an "unset" marker has to track that separately, because 0
		/// is a real identifier here.
		/// </summary>
		[AsnName("acked-transitions")]
		AckedTransitions = 0,

		[AsnName("action")]
		Action = 2,

		[AsnName("action-text")]
		ActionText = 3,

		[AsnName("activation-time")]
		ActivationTime = 254,

		[AsnName("active-authentication-policy")]
		ActiveAuthenticationPolicy = 255,

		[AsnName("active-cov-subscriptions")]
		ActiveCovSubscriptions = 152,

		[AsnName("active-text")]
		ActiveText = 4,

		[AsnName("active-vt-sessions")]
		ActiveVtSessions = 5,

		[AsnName("actual-shed-level")]
		ActualShedLevel = 212,

		[AsnName("adjust-value")]
		AdjustValue = 176,

		[AsnName("alarm-value")]
		AlarmValue = 6,

		[AsnName("alarm-values")]
		AlarmValues = 7,

		[AsnName("align-intervals")]
		AlignIntervals = 193,

		/// <summary>
		/// In BACnet, all (8), required (105) and optional (80) name groups of properties in
		/// multi-property reads rather than one property. In this enum they are ordinary members
		/// with nothing that sets them apart from the rest.
		/// </summary>
		[AsnName("all")]
		All = 8,

		[AsnName("all-writes-successful")]
		AllWritesSuccessful = 9,

		[AsnName("allow-group-delay-inhibit")]
		AllowGroupDelayInhibit = 365,

		[AsnName("apdu-segment-timeout")]
		ApduSegmentTimeout = 10,

		[AsnName("apdu-timeout")]
		ApduTimeout = 11,

		[AsnName("application-software-version")]
		ApplicationSoftwareVersion = 12,

		[AsnName("archive")]
		Archive = 13,

		[AsnName("assigned-access-rights")]
		AssignedAccessRights = 256,

		[AsnName("attempted-samples")]
		AttemptedSamples = 124,

		[AsnName("authentication-factors")]
		AuthenticationFactors = 257,

		[AsnName("authentication-policy-list")]
		AuthenticationPolicyList = 258,

		[AsnName("authentication-policy-names")]
		AuthenticationPolicyNames = 259,

		[AsnName("authentication-status")]
		AuthenticationStatus = 260,

		[AsnName("authorization-exemptions")]
		AuthorizationExemptions = 364,

		[AsnName("authorization-mode")]
		AuthorizationMode = 261,

		[AsnName("auto-slave-discovery")]
		AutoSlaveDiscovery = 169,

		[AsnName("average-value")]
		AverageValue = 125,

		[AsnName("backup-and-restore-state")]
		BackupAndRestoreState = 338,

		[AsnName("backup-failure-timeout")]
		BackupFailureTimeout = 153,

		[AsnName("backup-preparation-time")]
		BackupPreparationTime = 339,

		[AsnName("base-device-security-policy")]
		BaseDeviceSecurityPolicy = 327,

		[AsnName("belongs-to")]
		BelongsTo = 262,

		[AsnName("bias")]
		Bias = 14,

		[AsnName("bit-mask")]
		BitMask = 342,

		[AsnName("bit-text")]
		BitText = 343,

		[AsnName("blink-warn-enable")]
		BlinkWarnEnable = 373,

		[AsnName("buffer-size")]
		BufferSize = 126,

		[AsnName("change-of-state-count")]
		ChangeOfStateCount = 15,

		[AsnName("change-of-state-time")]
		ChangeOfStateTime = 16,

		[AsnName("channel-number")]
		ChannelNumber = 366,

		[AsnName("client-cov-increment")]
		ClientCovIncrement = 127,

		[AsnName("configuration-files")]
		ConfigurationFiles = 154,

		[AsnName("control-groups")]
		ControlGroups = 367,

		/// <summary>
		/// The member name abbreviates "reference" to Ref, while the attribute keeps the full ASN.1
		/// word "controlled-variable-reference". The same holds for Id, Sync and Info elsewhere. A
		/// hyphenated spelling therefore can't be rebuilt from the member name by case conversion
		/// alone, and the attribute string is the one to match against ASN.1 text.
		/// </summary>
		[AsnName("controlled-variable-reference")]
		ControlledVariableRef = 19,

		[AsnName("controlled-variable-units")]
		ControlledVariableUnits = 20,

		[AsnName("controlled-variable-value")]
		ControlledVariableValue = 21,

		[AsnName("count")]
		Count = 177,

		[AsnName("count-before-change")]
		CountBeforeChange = 178,

		[AsnName("count-change-time")]
		CountChangeTime = 179,

		[AsnName("cov-increment")]
		CovIncrement = 22,

		[AsnName("cov-period")]
		CovPeriod = 180,

		[AsnName("cov-resubscription-interval")]
		CovResubscriptionInterval = 128,

		/// <summary>
		/// Here "covu" stays one lowercase token in the attribute and becomes Covu in the member
		/// name. A generic PascalCase-to-hyphen conversion of the member name would still produce
		/// "covu-period". That match is luck of spelling, not a rule, since abbreviated members
		/// such as ControlledVariableRef break it.
		/// </summary>
		[AsnName("covu-period")]
		CovuPeriod = 349,

		[AsnName("covu-recipients")]
		CovuRecipients = 350,

		[AsnName("credential-disable")]
		CredentialDisable = 263,

		[AsnName("credential-status")]
		CredentialStatus = 264,

		[AsnName("credentials")]
		Credentials = 265,

		[AsnName("credentials-in-zone")]
		CredentialsInZone = 266,

		[AsnName("database-revision")]
		DatabaseRevision = 155,

		[AsnName("date-list")]
		DateList = 23,

		[AsnName("daylight-savings-status")]
		DaylightSavingsStatus = 24,

		[AsnName("days-remaining")]
		DaysRemaining = 267,

		[AsnName("deadband")]
		Deadband = 25,

		[AsnName("default-fade-time")]
		DefaultFadeTime = 374,

		[AsnName("default-ramp-rate")]
		DefaultRampRate = 375,

		[AsnName("default-step-increment")]
		DefaultStepIncrement = 376,

		[AsnName("derivative-constant")]
		DerivativeConstant = 26,

		[AsnName("derivative-constant-units")]
		DerivativeConstantUnits = 27,

		[AsnName("description")]
		Description = 28,

		[AsnName("description-of-halt")]
		DescriptionOfHalt = 29,

		[AsnName("device-address-binding")]
		DeviceAddressBinding = 30,

		[AsnName("device-type")]
		DeviceType = 31,

		[AsnName("direct-reading")]
		DirectReading = 156,

		[AsnName("distribution-key-revision")]
		DistributionKeyRevision = 328,

		[AsnName("do-not-hide")]
		DoNotHide = 329,

		[AsnName("door-alarm-state")]
		DoorAlarmState = 226,

		[AsnName("door-extended-pulse-time")]
		DoorExtendedPulseTime = 227,

		[AsnName("door-members")]
		DoorMembers = 228,

		[AsnName("door-open-too-long-time")]
		DoorOpenTooLongTime = 229,

		[AsnName("door-pulse-time")]
		DoorPulseTime = 230,

		[AsnName("door-status")]
		DoorStatus = 231,

		[AsnName("door-unlock-delay-time")]
		DoorUnlockDelayTime = 232,

		[AsnName("duty-window")]
		DutyWindow = 213,

		[AsnName("effective-period")]
		EffectivePeriod = 32,

		/// <summary>
		/// egress-time (377) is declared before egress-active (386), and entry-points comes before
		/// enable. So even the name ordering is not strictly alphabetical. No code should rely on
		/// the file order for lookup or binary search.
		/// </summary>
		[AsnName("egress-time")]
		EgressTime = 377,

		[AsnName("egress-active")]
		EgressActive = 386,

		[AsnName("elapsed-active-time")]
		ElapsedActiveTime = 33,

		[AsnName("entry-points")]
		EntryPoints = 268,

		[AsnName("enable")]
		Enable = 133,

		[AsnName("error-limit")]
		ErrorLimit = 34,

		[AsnName("event-algorithm-inhibit")]
		EventAlgorithmInhibit = 354,

		[AsnName("event-algorithm-inhibit-ref")]
		EventAlgorithmInhibitRef = 355,

		[AsnName("event-detection-enable")]
		EventDetectionEnable = 353,

		[AsnName("event-enable")]
		EventEnable = 35,

		[AsnName("event-message-texts")]
		EventMessageTexts = 351,

		[AsnName("event-message-texts-config")]
		EventMessageTextsConfig = 352,

		[AsnName("event-state")]
		EventState = 36,

		[AsnName("event-time-stamps")]
		EventTimeStamps = 130,

		[AsnName("event-type")]
		EventType = 37,

		/// <summary>
		/// EventParameters is 83 though its neighbours are in the 30s. Placing a member by name
		/// puts it wherever its spelling falls, regardless of its number, so the initializer is the
		/// only reliable place to read a code.
		/// </summary>
		[AsnName("event-parameters")]
		EventParameters = 83,

		[AsnName("exception-schedule")]
		ExceptionSchedule = 38,

		[AsnName("execution-delay")]
		ExecutionDelay = 368,

		[AsnName("exit-points")]
		ExitPoints = 269,

		[AsnName("expected-shed-level")]
		ExpectedShedLevel = 214,

		[AsnName("expiry-time")]
		ExpiryTime = 270,

		[AsnName("extended-time-enable")]
		ExtendedTimeEnable = 271,

		[AsnName("failed-attempt-events")]
		FailedAttemptEvents = 272,

		[AsnName("failed-attempts")]
		FailedAttempts = 273,

		[AsnName("failed-attempts-time")]
		FailedAttemptsTime = 274,

		[AsnName("fault-parameters")]
		FaultParameters = 358,

		[AsnName("fault-type")]
		FaultType = 359,

		[AsnName("fault-values")]
		FaultValues = 39,

		[AsnName("feedback-value")]
		FeedbackValue = 40,

		[AsnName("file-access-method")]
		FileAccessMethod = 41,

		[AsnName("file-size")]
		FileSize = 42,

		[AsnName("file-type")]
		FileType = 43,

		[AsnName("firmware-revision")]
		FirmwareRevision = 44,

		[AsnName("full-duty-baseline")]
		FullDutyBaseline = 215,

		/// <summary>
		/// The attribute spells "global-identifier" while the member uses Id. A search for a
		/// property by its ASN.1 name must compare against the attribute text, not against the
		/// member identifier.
		/// </summary>
		[AsnName("global-identifier")]
		GlobalId = 323,

		[AsnName("group-members")]
		GroupMembers = 345,

		[AsnName("group-member-names")]
		GroupMemberNames = 346,

		[AsnName("high-limit")]
		HighLimit = 45,

		[AsnName("inactive-text")]
		InactiveText = 46,

		[AsnName("in-process")]
		InProcess = 47,

		[AsnName("in-progress")]
		InProgress = 378,

		[AsnName("input-reference")]
		InputRef = 181,

		[AsnName("instance-of")]
		InstanceOf = 48,

		[AsnName("instantaneous-power")]
		InstantaneousPower = 379,

		[AsnName("integral-constant")]
		IntegralConstant = 49,

		[AsnName("integral-constant-units")]
		IntegralConstantUnits = 50,

		[AsnName("interval-offset")]
		IntervalOffset = 195,

		[AsnName("is-utc")]
		IsUtc = 344,

		[AsnName("key-sets")]
		KeySets = 330,

		[AsnName("last-access-event")]
		LastAccessEvent = 275,

		[AsnName("last-access-point")]
		LastAccessPoint = 276,

		[AsnName("last-credential-added")]
		LastCredentialAdded = 277,

		[AsnName("last-credential-added-time")]
		LastCredentialAddedTime = 278,

		[AsnName("last-credential-removed")]
		LastCredentialRemoved = 279,

		[AsnName("last-credential-removed-time")]
		LastCredentialRemovedTime = 280,

		[AsnName("last-key-server")]
		LastKeyServer = 331,

		[AsnName("last-notify-record")]
		LastNotifyRecord = 173,

		[AsnName("last-priority")]
		LastPriority = 369,

		[AsnName("last-restart-reason")]
		LastRestartReason = 196,

		[AsnName("last-restore-time")]
		LastRestoreTime = 157,

		[AsnName("last-use-time")]
		LastUseTime = 281,

		[AsnName("life-safety-alarm-values")]
		LifeSafetyAlarmValues = 166,

		[AsnName("lighting-command")]
		LightingCommand = 380,

		[AsnName("lighting-command-default-priority")]
		LightingCommandDefaultPriority = 381,

		[AsnName("limit-enable")]
		LimitEnable = 52,

		[AsnName("limit-monitoring-interval")]
		LimitMonitoringInterval = 182,

		[AsnName("list-of-group-members")]
		ListOfGroupMembers = 53,

		/// <summary>
		/// The code 55 has no member: ListOfObjectPropertyRefs is 54 and LocalDate is 56. Casting
		/// 55 to PropertyId is still legal C#. Enum.IsDefined returns false for it, and ToString
		/// yields "55" instead of a name. The same happens for other unnamed codes such as 18, 51,
		/// 95 and 101.
		/// </summary>
		[AsnName("list-of-object-property-references")]
		ListOfObjectPropertyRefs = 54,

		[AsnName("local-date")]
		LocalDate = 56,

		[AsnName("local-forwarding-only")]
		LocalForwardingOnly = 360,

		[AsnName("local-time")]
		LocalTime = 57,

		[AsnName("location")]
		Location = 58,

		[AsnName("lock-status")]
		LockStatus = 233,

		[AsnName("lockout")]
		Lockout = 282,

		[AsnName("lockout-relinquish-time")]
		LockoutRelinquishTime = 283,

		[AsnName("log-buffer")]
		LogBuffer = 131,

		[AsnName("log-device-object-property")]
		LogDeviceObjectProperty = 132,

		[AsnName("log-interval")]
		LogInterval = 134,

		[AsnName("logging-object")]
		LoggingObject = 183,

		[AsnName("logging-record")]
		LoggingRecord = 184,

		[AsnName("logging-type")]
		LoggingType = 197,

		[AsnName("low-limit")]
		LowLimit = 59,

		[AsnName("maintenance-required")]
		MaintenanceRequired = 158,

		[AsnName("manipulated-variable-reference")]
		ManipulatedVariableRef = 60,

		[AsnName("manual-slave-address-binding")]
		ManualSlaveAddressBinding = 170,

		[AsnName("masked-alarm-values")]
		MaskedAlarmValues = 234,

		[AsnName("master-exemption")]
		MasterExemption = 284,

		[AsnName("maximum-output")]
		MaximumOutput = 61,

		[AsnName("maximum-value")]
		MaximumValue = 135,

		/// <summary>
		/// The attribute spells "timestamp" as one word, giving MaximumValueTimestamp.
		/// Event-time-stamps, by contrast, keeps "stamps" as a separate hyphenated part. Each
		/// member's spelling has to be copied from its attribute rather than inferred from a
		/// similar name.
		/// </summary>
		[AsnName("maximum-value-timestamp")]
		MaximumValueTimestamp = 149,

		[AsnName("max-actual-value")]
		MaxActualValue = 382,

		[AsnName("max-apdu-length-accepted")]
		MaxApduLengthAccepted = 62,

		[AsnName("max-failed-attempts")]
		MaxFailedAttempts = 285,

		[AsnName("max-info-frames")]
		MaxInfoFrames = 63,

		[AsnName("max-master")]
		MaxMaster = 64,

		[AsnName("max-pres-value")]
		MaxPresValue = 65,

		[AsnName("max-segments-accepted")]
		MaxSegmentsAccepted = 167,

		[AsnName("member-of")]
		MemberOf = 159,

		[AsnName("member-status-flags")]
		MemberStatusFlags = 347,

		[AsnName("members")]
		Members = 286,

		[AsnName("minimum-off-time")]
		MinimumOffTime = 66,

		[AsnName("minimum-on-time")]
		MinimumOnTime = 67,

		[AsnName("minimum-output")]
		MinimumOutput = 68,

		[AsnName("minimum-value")]
		MinimumValue = 136,

		[AsnName("minimum-value-timestamp")]
		MinimumValueTimestamp = 150,

		[AsnName("min-actual-value")]
		MinActualValue = 383,

		[AsnName("min-pres-value")]
		MinPresValue = 69,

		[AsnName("mode")]
		Mode = 160,

		[AsnName("model-name")]
		ModelName = 70,

		[AsnName("modification-date")]
		ModificationDate = 71,

		[AsnName("muster-point")]
		MusterPoint = 287,

		[AsnName("negative-access-rules")]
		NegativeAccessRules = 288,

		[AsnName("network-access-security-policies")]
		NetworkAccessSecurityPolicies = 332,

		[AsnName("node-subtype")]
		NodeSubtype = 207,

		[AsnName("node-type")]
		NodeType = 208,

		/// <summary>
		/// NotificationClass is 17 while the surrounding members are in the 100s and 200s. The
		/// numbers are fixed identifiers, not ranks, so ordering comparisons between members carry
		/// no meaning beyond comparing codes.
		/// </summary>
		[AsnName("notification-class")]
		NotificationClass = 17,

		[AsnName("notification-threshold")]
		NotificationThreshold = 137,

		[AsnName("notify-type")]
		NotifyType = 72,

		[AsnName("number-of-apdu-retries")]
		NumberOfApduRetries = 73,

		[AsnName("number-of-authentication-policies")]
		NumberOfAuthenticationPolicies = 289,

		[AsnName("number-of-states")]
		NumberOfStates = 74,

		[AsnName("object-identifier")]
		ObjectId = 75,

		[AsnName("object-list")]
		ObjectList = 76,

		[AsnName("object-name")]
		ObjectName = 77,

		[AsnName("object-property-reference")]
		ObjectPropertyRef = 78,

		[AsnName("object-type")]
		ObjectType = 79,

		[AsnName("occupancy-count")]
		OccupancyCount = 290,

		[AsnName("occupancy-count-adjust")]
		OccupancyCountAdjust = 291,

		[AsnName("occupancy-count-enable")]
		OccupancyCountEnable = 292,

		[AsnName("occupancy-exemption")]
		OccupancyExemption = 293,

		[AsnName("occupancy-lower-limit")]
		OccupancyLowerLimit = 294,

		[AsnName("occupancy-lower-limit-enforced")]
		OccupancyLowerLimitEnforced = 295,

		[AsnName("occupancy-state")]
		OccupancyState = 296,

		[AsnName("occupancy-upper-limit")]
		OccupancyUpperLimit = 297,

		[AsnName("occupancy-upper-limit-enforced")]
		OccupancyUpperLimitEnforced = 298,

		[AsnName("operation-expected")]
		OperationExpected = 161,

		/// <summary>
		/// Optional (80) is one of the three group identifiers alongside All and Required. Like
		/// them, it is a plain value here and can be compared, cast or named exactly like any
		/// single-property member.
		/// </summary>
		[AsnName("optional")]
		Optional = 80,

		[AsnName("out-of-service")]
		OutOfService = 81,

		[AsnName("output-units")]
		OutputUnits = 82,

		[AsnName("packet-reorder-time")]
		PacketReorderTime = 333,

		[AsnName("passback-exemption")]
		PassbackExemption = 299,

		[AsnName("passback-mode")]
		PassbackMode = 300,

		[AsnName("passback-timeout")]
		PassbackTimeout = 301,

		[AsnName("polarity")]
		Polarity = 84,

		[AsnName("port-filter")]
		PortFilter = 363,

		[AsnName("positive-access-rules")]
		PositiveAccessRules = 302,

		[AsnName("power")]
		Power = 384,

		[AsnName("prescale")]
		Prescale = 185,

		[AsnName("present-value")]
		PresentValue = 85,

		[AsnName("priority")]
		Priority = 86,

		[AsnName("priority-array")]
		PriorityArray = 87,

		[AsnName("priority-for-writing")]
		PriorityForWriting = 88,

		[AsnName("process-identifier")]
		ProcessId = 89,

		[AsnName("process-identifier-filter")]
		ProcessIdFilter = 361,

		[AsnName("profile-name")]
		ProfileName = 168,

		[AsnName("program-change")]
		ProgramChange = 90,

		[AsnName("program-location")]
		ProgramLocation = 91,

		[AsnName("program-state")]
		ProgramState = 92,

		[AsnName("property-list")]
		PropertyList = 371,

		[AsnName("proportional-constant")]
		ProportionalConstant = 93,

		[AsnName("proportional-constant-units")]
		ProportionalConstantUnits = 94,

		/// <summary>
		/// The code 95 falls between ProportionalConstantUnits (94) and
		/// ProtocolObjectTypesSupported (96) and has no member. A value of 95 that arrives as a raw
		/// number passes a cast but fails Enum.IsDefined.
		/// </summary>
		[AsnName("protocol-object-types-supported")]
		ProtocolObjectTypesSupported = 96,

		[AsnName("protocol-revision")]
		ProtocolRevision = 139,

		[AsnName("protocol-services-supported")]
		ProtocolServicesSupported = 97,

		[AsnName("protocol-version")]
		ProtocolVersion = 98,

		[AsnName("pulse-rate")]
		PulseRate = 186,

		[AsnName("read-only")]
		ReadOnly = 99,

		[AsnName("reason-for-disable")]
		ReasonForDisable = 303,

		[AsnName("reason-for-halt")]
		ReasonForHalt = 100,

		/// <summary>
		/// RecipientList is 102 and ReasonForHalt is 100, so 101 is another unnamed code. Code that
		/// turns numbers into names has to handle such values and can't assume every number under
		/// 512 resolves to a member.
		/// </summary>
		[AsnName("recipient-list")]
		RecipientList = 102,

		[AsnName("records-since-notification")]
		RecordsSinceNotification = 140,

		[AsnName("record-count")]
		RecordCount = 141,

		[AsnName("reliability")]
		Reliability = 103,

		[AsnName("reliability-evaluation-inhibit")]
		ReliabilityEvaluationInhibit = 357,

		[AsnName("relinquish-default")]
		RelinquishDefault = 104,

		[AsnName("requested-shed-level")]
		RequestedShedLevel = 218,

		[AsnName("requested-update-interval")]
		RequestedUpdateInterval = 348,

		/// <summary>
		/// Required is 105. Together with All (8) and Optional (80), it is one of the group
		/// identifiers. Nothing in the enum marks these three, so any special treatment has to test
		/// for them by value.
		/// </summary>
		[AsnName("required")]
		Required = 105,

		[AsnName("resolution")]
		Resolution = 106,

		[AsnName("restart-notification-recipients")]
		RestartNotificationRecipients = 202,

		[AsnName("restore-completion-time")]
		RestoreCompletionTime = 340,

		[AsnName("restore-preparation-time")]
		RestorePreparationTime = 341,

		[AsnName("scale")]
		Scale = 187,

		[AsnName("scale-factor")]
		ScaleFactor = 188,

		[AsnName("schedule-default")]
		ScheduleDefault = 174,

		[AsnName("secured-status")]
		SecuredStatus = 235,

		[AsnName("security-pdu-timeout")]
		SecurityPduTimeout = 334,

		[AsnName("security-time-window")]
		SecurityTimeWindow = 335,

		[AsnName("segmentation-supported")]
		SegmentationSupported = 107,

		[AsnName("serial-number")]
		SerialNumber = 372,

		[AsnName("setpoint")]
		Setpoint = 108,

		[AsnName("setpoint-reference")]
		SetpointRef = 109,

		[AsnName("setting")]
		Setting = 162,

		[AsnName("shed-duration")]
		ShedDuration = 219,

		[AsnName("shed-level-descriptions")]
		ShedLevelDescriptions = 220,

		[AsnName("shed-levels")]
		ShedLevels = 221,

		[AsnName("silenced")]
		Silenced = 163,

		[AsnName("slave-address-binding")]
		SlaveAddressBinding = 171,

		[AsnName("slave-proxy-enable")]
		SlaveProxyEnable = 172,

		[AsnName("start-time")]
		StartTime = 142,

		[AsnName("state-description")]
		StateDescription = 222,

		[AsnName("state-text")]
		StateText = 110,

		[AsnName("status-flags")]
		StatusFlags = 111,

		[AsnName("stop-time")]
		StopTime = 143,

		[AsnName("stop-when-full")]
		StopWhenFull = 144,

		[AsnName("structured-object-list")]
		StructuredObjectList = 209,

		[AsnName("subordinate-annotations")]
		SubordinateAnnotations = 210,

		[AsnName("subordinate-list")]
		SubordinateList = 211,

		[AsnName("subscribed-recipients")]
		SubscribedRecipients = 362,

		[AsnName("supported-formats")]
		SupportedFormats = 304,

		[AsnName("supported-format-classes")]
		SupportedFormatClasses = 305,

		[AsnName("supported-security-algorithms")]
		SupportedSecurityAlgorithms = 336,

		[AsnName("system-status")]
		SystemStatus = 112,

		[AsnName("threat-authority")]
		ThreatAuthority = 306,

		[AsnName("threat-level")]
		ThreatLevel = 307,

		[AsnName("time-delay")]
		TimeDelay = 113,

		[AsnName("time-delay-normal")]
		TimeDelayNormal = 356,

		[AsnName("time-of-active-time-reset")]
		TimeOfActiveTimeReset = 114,

		[AsnName("time-of-device-restart")]
		TimeOfDeviceRestart = 203,

		[AsnName("time-of-state-count-reset")]
		TimeOfStateCountReset = 115,

		/// <summary>
		/// The attribute spells out "time-synchronization-interval" while the member uses Sync. The
		/// same pairing appears in TimeSyncRecipients and UtcTimeSyncRecipients. Any name-based
		/// mapping must go through the attribute for these.
		/// </summary>
		[AsnName("time-synchronization-interval")]
		TimeSyncInterval = 204,

		[AsnName("time-synchronization-recipients")]
		TimeSyncRecipients = 116,

		[AsnName("total-record-count")]
		TotalRecordCount = 145,

		[AsnName("trace-flag")]
		TraceFlag = 308,

		[AsnName("tracking-value")]
		TrackingValue = 164,

		[AsnName("transaction-notification-class")]
		TransactionNotificationClass = 309,

		[AsnName("transition")]
		Transition = 385,

		[AsnName("trigger")]
		Trigger = 205,

		[AsnName("units")]
		Units = 117,

		[AsnName("update-interval")]
		UpdateInterval = 118,

		[AsnName("update-key-set-timeout")]
		UpdateKeySetTimeout = 337,

		[AsnName("update-time")]
		UpdateTime = 189,

		[AsnName("user-external-identifier")]
		UserExternalId = 310,

		/// <summary>
		/// UserInfoRef shortens two words of "user-information-reference". This is the densest
		/// abbreviation in the enum and a clear case where the member name and the ASN.1 spelling
		/// share little beyond their first word.
		/// </summary>
		[AsnName("user-information-reference")]
		UserInfoRef = 311,

		[AsnName("user-name")]
		UserName = 317,

		[AsnName("user-type")]
		UserType = 318,

		[AsnName("uses-remaining")]
		UsesRemaining = 319,

		[AsnName("utc-offset")]
		UtcOffset = 119,

		[AsnName("utc-time-synchronization-recipients")]
		UtcTimeSyncRecipients = 206,

		[AsnName("valid-samples")]
		ValidSamples = 146,

		[AsnName("value-before-change")]
		ValueBeforeChange = 190,

		[AsnName("value-set")]
		ValueSet = 191,

		[AsnName("value-change-time")]
		ValueChangeTime = 192,

		[AsnName("variance-value")]
		VarianceValue = 151,

		[AsnName("vendor-identifier")]
		VendorId = 120,

		[AsnName("vendor-name")]
		VendorName = 121,

		[AsnName("verification-time")]
		VerificationTime = 326,

		[AsnName("vt-classes-supported")]
		VtClassesSupported = 122,

		[AsnName("weekly-schedule")]
		WeeklySchedule = 123,

		[AsnName("window-interval")]
		WindowInterval = 147,

		[AsnName("window-samples")]
		WindowSamples = 148,

		[AsnName("write-status")]
		WriteStatus = 370,

		[AsnName("zone-from")]
		ZoneFrom = 320,

		[AsnName("zone-members")]
		ZoneMembers = 165,

		/// <summary>
		/// ZoneTo (321) is the last member with an AsnName. A new member added after it without an
		/// initializer would get 322 in C#, which AccessEventTag already holds. C# allows the
		/// duplicate, and ToString then returns either name for 322, so every new member needs an
		/// explicit value.
		/// </summary>
		[AsnName("zone-to")]
		ZoneTo = 321,

		/// <summary>
		/// PrivateValue is 512 and has no AsnName. In BACnet, identifiers from 512 upward belong to
		/// vendor-defined properties, and every member that carries an AsnName here is below 512.
		/// Any code at or above PrivateValue is a vendor property, and only 512 itself has a name
		/// in this enum.
		/// </summary>
		PrivateValue = 512,
		
		/// <summary>
		/// MaxValue is 4194303, which is 2^22 − 1 (0x3FFFFF), the largest value that fits in 22
		/// bits. Together with PrivateValue, it bounds the vendor range to 512 through 4194303. The
		/// underlying int holds this easily, and casting a larger number is still legal C#, since
		/// the enum itself does not reject it.
		/// </summary>
		MaxValue = 4194303
	}
}
