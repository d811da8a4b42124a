/*
 * Holds, without later change, what to watch (device, object instance and type name, property
 * name), how to watch it (COV, confirmed notification, polling, COV lifetime) and what counts as a
 * trigger: any change, or a match given by MatchType and MatchExpression. Site hands these filters
 * out in its ValueEventFilterTriggerd events, and the static Equals compares two filters field by
 * field.
 */
namespace VideoOS.CustomDevelopment.BACnetAPIWrapper
{
	public class ValueEventFilter
	{
		/// <summary>
		/// ValueChanged is 0 and so is the default; only the three match kinds use MatchType and
		/// MatchExpression.
		/// </summary>
		public enum FilterTypeEnum { ValueChanged = 0, ValueMatchA, ValueMatchB, ValueMatchC };
		private int _deviceInstanceNumber;
		private int _objectInstanceNumber;
		private string _objectTypeName;
		private string _propertyIdName;
		private bool _useObjectCOV;
		private bool _useObjectConfirmedNotification;
		private bool _useObjectPolling;
		private FilterTypeEnum _filterType;
		private string _matchExpression;
		private string _matchType;
		private int _covLifetime;

		public int DeviceInstanceNumber { get { return _deviceInstanceNumber; } }
		public int ObjectInstanceNumber { get { return _objectInstanceNumber; } }
		public string ObjectTypeName { get { return _objectTypeName; } }
		public string PropertyIdName { get { return _propertyIdName; } }
		public bool UseObjectCOV { get { return _useObjectCOV; } }
		public bool UseObjectConfirmedNotification { get { return _useObjectConfirmedNotification; } }
		public bool UseObjectPolling { get { return _useObjectPolling; } }
		public FilterTypeEnum FilterType { get { return _filterType; } }
		public string MatchType { get { return _matchType; } }
		public string MatchExpression { get { return _matchExpression; } }

		public int CovLifeTime { get { return _covLifetime; } }

		/// <summary>
		/// MatchType and MatchExpression default to null, which suits ValueChanged; no field is
		/// checked here.
		/// </summary>
		public ValueEventFilter(int DeviceInstanceNumber, int ObjectInstanceNumber, string ObjectTypeName, string PropertyIdName,
								bool UseObjectCOV, bool UseObjectConfirmedNotification, bool UseObjectPolling, int CovLifetime,
								FilterTypeEnum FilterType, string MatchType = null, string MatchExpression = null)
		{
			this._deviceInstanceNumber = DeviceInstanceNumber;
			this._objectInstanceNumber = ObjectInstanceNumber;
			this._objectTypeName = ObjectTypeName;
			this._propertyIdName = PropertyIdName;
			this._useObjectCOV = UseObjectCOV;
			this._useObjectConfirmedNotification = UseObjectConfirmedNotification;
			this._useObjectPolling = UseObjectPolling;
			this._covLifetime = CovLifetime;
			this._filterType = FilterType;
			this._matchType = MatchType;
			this._matchExpression = MatchExpression;
		}

		/// <summary>
		/// Match type and expression are printed only for the match kinds; Site uses this text in
		/// its debug logging.
		/// </summary>
		public override string ToString()
		{
			return "[Device Id:" + _deviceInstanceNumber + ", Object Id:(" + _objectInstanceNumber + ", '" + _objectTypeName + "'), Property Id:" + _propertyIdName +
				   ", UseObjectCOV: " + _useObjectCOV + ", UseObjectConfirmedNotification:" + _useObjectConfirmedNotification +
				   ", UseObjectPolling:" + _useObjectPolling + ", CovLifetime:" + _covLifetime + 
				   ", Filter Type:" + _filterType +
				   (_filterType == FilterTypeEnum.ValueChanged ? "" : ", Match Type:" + _matchType + ", Match Expression:" + _matchExpression) + "]";
		}

		/// <summary>
		/// Calls with two ValueEventFilter arguments bind to this overload, and strings compare by
		/// value; instance Equals, GetHashCode and == are not overridden, so collections still use
		/// reference equality, and a null argument throws NullReferenceException.
		/// </summary>
		public static bool Equals(ValueEventFilter obj1, ValueEventFilter obj2)
		{
			return (obj1.DeviceInstanceNumber == obj2.DeviceInstanceNumber &&
				   obj1.ObjectInstanceNumber == obj2.ObjectInstanceNumber &&
				   obj1.ObjectTypeName == obj2.ObjectTypeName &&
				   obj1.PropertyIdName == obj2.PropertyIdName &&
				   obj1.UseObjectCOV == obj2.UseObjectCOV &&
				   obj1.UseObjectConfirmedNotification == obj2.UseObjectConfirmedNotification &&
				   obj1.UseObjectPolling == obj2.UseObjectPolling &&
				   obj1.CovLifeTime == obj2.CovLifeTime &&
				   obj1.FilterType == obj2.FilterType &&
				   obj1.MatchType == obj2.MatchType &&
				   obj1.MatchExpression == obj2.MatchExpression);
		}
	}
}
