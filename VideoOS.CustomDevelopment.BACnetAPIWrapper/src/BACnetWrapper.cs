/*
 * Wraps a BACnet site in a dedicated run thread that runs queued actions, forwards the site's
 * new-device and value-filter events, and polls filters on a timer. Start spawns the thread. The
 * thread builds the site with the constructor's settings and hands it Post, so site work is queued
 * and then run by Process. The thread loops until Stop sets quit and joins it. Filters live in one
 * list guarded by a reader-writer lock, and each device object gets its matching subset both when
 * the list is replaced and when a device appears.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TeldeTor;
using TeldeTor.Types;
using Timer = System.Timers.Timer;

namespace VideoOS.CustomDevelopment.BACnetAPIWrapper
{
	/// <summary>
	/// Carries a triggered filter, its value as a string, and whether a COV notification raised it.
	/// </summary>
	public class ValueEventFilterEventArgs : EventArgs
	{
		public ValueEventFilter Filter { get; set; }
		public string Value { get; set; }
		public bool TriggeredByCOV { get; set; }
	}

	public class NewDeviceEventArgs : EventArgs
	{
		public Device Device { get; set; }
	}



	public class BACnetWrapper
	{
		#region Event

		public event EventHandler<ValueEventFilterEventArgs> ValueEventFilterTriggerd;	// this event is triggered when the values in a filter changes. ValueEventFilter must be set for edvice to trigger events.
		public event EventHandler<NewDeviceEventArgs> NewDevice;                        // this event is triggered when a new device is found on the BACNet network.

		#endregion

		#region Private Data

		
		/// <summary>
		/// Queues work for the run thread, and Pulse wakes Process if it is blocked in Monitor.Wait
		/// on the same queue, so both steps must happen under the lock. The site receives this
		/// method as its dispatch delegate.
		/// </summary>
		private void Post(Action action)
		{
			lock (_actionQueue)
			{
				_actionQueue.Enqueue(action);
				Monitor.Pulse(_actionQueue);
			}
		}

		static string _className = "BACnetWrapper";
		private Site			_site;
		private Queue<Action>	_actionQueue	= new Queue<Action>();
		/// <summary>
		/// Milliseconds that Process waits for work before it flags a redraw; -1 waits forever.
		/// </summary>
		private int				_redrawTimeout	= -1;
		/// <summary>
		/// Calls PollForFilterEvents on a thread-pool thread; the constructor replaces this
		/// interval.
		/// </summary>
		private Timer			_checkTimer		= new Timer(1000);

		private List<ValueEventFilter>	_filters		= new List<ValueEventFilter>();
		/// <summary>
		/// Guards _filters and the per-object filter assignment made from it.
		/// </summary>
		ReaderWriterLockSlim			_filterLock		= new ReaderWriterLockSlim();
		
		#endregion

		#region Constructor
		public BACnetWrapper(int ApduTimeout, int MaxRetries, int ClientTsmPoolSize, int PollTimerInterval, int MaxApduLength, Segmentation segmentation, ushort MaxSegmentAccepted, byte WindowSize, int SegmentTimeout)
		{
			// For example, 5 becomes 5000. System.Timers.Timer rejects an interval of zero or
			// less, so PollTimerInterval must be at least 1.
			_checkTimer.Interval	= PollTimerInterval * 1000;  // sec to miliseconds
			_apduTimeout			= ApduTimeout;
			_maxRetries				= MaxRetries;
			_maxApduLength			= MaxApduLength;
			_segmentation			= segmentation;
			_maxSegmentAccepted		= MaxSegmentAccepted;
			_windowSize				= WindowSize;
			_segmentTimeout			= SegmentTimeout;
			_clientTsmPoolSize		= ClientTsmPoolSize;
		}
		#endregion
		
		#region Private Methods

		private void onValueEventFilterTriggerd(ValueEventFilter filter, string stringValue, bool triggeredByCOV)
		{
			if (ValueEventFilterTriggerd != null)
				ValueEventFilterTriggerd(this, new ValueEventFilterEventArgs { Filter = filter, Value = stringValue, TriggeredByCOV = triggeredByCOV });
		}

		private void onNewDevice(Device newDevice)
		{
			if (NewDevice != null)
				NewDevice(this, new NewDeviceEventArgs {Device = newDevice} );
		}

		void checkTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			Logger.Instance.WriteDebugMessage(3, _className, "checkTimer_Elapsed", "Testing BACnet properties for filter matches");
			PollForFilterEvents();
		}

		private Thread _runThread;
		public void Start()
		{
			_runThread = new Thread(RunThread);
			_runThread.Start();
		}
		
		private int _apduTimeout;
		private int _maxApduLength;
		private int _maxRetries;
		private Segmentation _segmentation;
		private ushort _maxSegmentAccepted;
		private byte _windowSize;
		private int _segmentTimeout;
		private int _clientTsmPoolSize;
		private void RunThread()
		{
			var bip = ServicePoint.DefaultUri;
			Logger.Instance.WriteDebugMessage(2, _className, "RunThread", string.Format("Initializing Site. ApduTimeout: {0}, MaxRetries: {1}, MaxApduLength: {4}, Segmentation: {5}, MaxSegmentAccepted: {6}, WindowSize: {7}, SegmentTimeout: {8},  ClientTsmPoolSize: {2}, PollTimerInterval: {3}", _apduTimeout, _maxRetries, _clientTsmPoolSize, _checkTimer.Interval, _maxApduLength, _segmentation, _maxSegmentAccepted, _windowSize, _segmentTimeout));
			// The site dispatches its work through Post and is disposed when the loop ends.
			using (_site = new Site(bip, Post))
			{
				// For example, 0 gives 10000 ms and 3 gives 3000 ms; the segment timeout below
				// follows the same rule.
				_site.SetApduProperties(_apduTimeout == 0 ? 10000 : _apduTimeout * 1000,	// sec converted to miliseconds. Default timeout is 10 sec
										_maxRetries,	// retries
										_maxApduLength, // maxApduLengthAccepted
										_segmentation, // segmentationSupported
										_maxSegmentAccepted, // maxSegmentAccepted
										_windowSize, // indicates the maximum number of APDU segments that the device sending this message can handle at one time
										_segmentTimeout == 0 ? 10000 : _segmentTimeout * 1000);	// sec converted to miliseconds. Default timeout is 10 sec
				
				_site.ServicePoint.ServerTsmPoolSize = 1;
				_site.ServicePoint.ClientTsmPoolSize = _clientTsmPoolSize;

				// Handlers are attached before Start so that events raised during start-up reach
				// them.
				_site.ValueEventFilterTriggerd	+= OnValueEventFilterTriggerd;
				_site.DeviceListChanged			+= OnDeviceListChanged;
				_site.NewDevice					+= OnNewDevice;

				_site.Start();

				_checkTimer.Elapsed += checkTimer_Elapsed;
				_checkTimer.Start();

				redraw = true;
				// Each pass redraws if flagged, then blocks in Process until work arrives or the
				// wait times out. Exceptions from queued actions are logged, so one failure does
				// not end the thread.
				while (!quit)
				{
					if (redraw)
					{
						ReDraw();
						redraw = false;
						// The wait goes back to unbounded until a device-list change shortens it
						// again.
						_redrawTimeout = -1;
					}
					try
					{
						Process();
					}
					catch (Exception err)
					{
						Logger.Instance.WriteErrorMessage(_className, "RunThread", "Exception in Process loop.", err);
					}
				}

				_checkTimer.Stop();
				_checkTimer.Elapsed -= checkTimer_Elapsed;

				// COV subscriptions are cancelled on every known object while the site is still
				// open.
				foreach (BACnetAPIWrapper.Device d in GetDevices())
				{
					foreach (BACnetObject o in d.BACnetObjectBag)
					{
						o.UnSubscribeCOV();
					}
				}
				_site.ValueEventFilterTriggerd -= OnValueEventFilterTriggerd;
				_site.DeviceListChanged -= OnDeviceListChanged;
				_site.NewDevice -= OnNewDevice;
			}
			Logger.Instance.WriteDebugMessage(2, _className, "RunThread", "Method completed.");
		}

		void OnValueEventFilterTriggerd(object sender, ValueEventFilterEventArgs e)
		{
			onValueEventFilterTriggerd(e.Filter, e.Value, e.TriggeredByCOV);
		}


		public void SendWhoIs()
		{
			if (_site != null)
			{
				_site.SendWhoIs();
			}
			else
			{
				Logger.Instance.WriteErrorMessage(_className, "SendWhoIs", "Site is null", null);
			}
		}

		private void ReDraw()
		{
		}
		
		public void Stop()
		{
			quit = true;
			if (_runThread != null)
			{
				// An empty action goes to the site; if it reaches Post, the pulse ends the wait in
				// Process so the loop sees quit. Join then blocks until the site is disposed.
				_site.post(doNothing);
				_redrawTimeout = 1;
				_runThread.Join();
			}
		}

		public void doNothing()
		{
		}
		
		private bool redraw;
		private bool quit;
		/// <summary>
		/// Takes one action under the lock, or returns null when the queue is empty.
		/// </summary>
		private Action GetAction()
		{
			lock (_actionQueue)
			{
				if (_actionQueue.Count == 0)
					return null;
				return _actionQueue.Dequeue();
			}
		}
		/// <summary>
		/// Waits only when nothing is queued. Monitor.Wait returns false only on timeout, which is
		/// how an idle gap of _redrawTimeout ms becomes a redraw. Actions then run outside the
		/// lock, so Post can queue more meanwhile, and the drain stops early once quit is set.
		/// </summary>
		private void Process()
		{
			lock (_actionQueue)
			{
				if (_actionQueue.Count == 0)
				{
					if (Monitor.Wait(_actionQueue, _redrawTimeout) == false)
					{
						redraw = true;
					}
				}
			}

			Action a;
			while (!quit && (a = GetAction()) != null)
				a();
		}
		
		#endregion

		#region Event handling
		
		void OnDeviceListChanged(object sender, EventArgs args)
		{
			// After a device-list change, the next idle wait times out after 50 ms and triggers
			// one redraw, after which the timeout returns to -1.
			_redrawTimeout = 50;
		}

		void OnNewDevice(object sender, NewDeviceEventArgs args)
		{
			foreach (BACnetObject bacnetObject in args.Device.BACnetObjectBag)
			{
				_filterLock.EnterReadLock();
				try
				{
					// A filter matches an object when the device instance, the object instance and
					// the object type name as text all agree; an object with no match gets an
					// empty list.
					bacnetObject.ValueEventFilters = _filters.FindAll(f =>
						(f.DeviceInstanceNumber == args.Device.DeviceId.InstanceNumber 
						&& f.ObjectInstanceNumber == bacnetObject.ObjectInstanceNumber
						&& f.ObjectTypeName == bacnetObject.ObjectId.ObjectType.ToString()));
				}
				finally
				{
					_filterLock.ExitReadLock();
				}
			}
		}

		#endregion

		#region Devices
		
		public Device[] GetDevices()
		{
			// Before the run thread creates the site, this returns an empty array.
			if (_site != null)
				return _site.GetDevices(0, _site.DeviceCount);
			return new Device[0];
		}

		public int GetDeviceCount()
		{
			if (_site != null)
				return _site.DeviceCount;
			return 0;
		}
		
		#endregion

		#region ValueEventFilters

		
		public List<ValueEventFilter> ValueEventFilters
		{
			get
			{
				try
				{
					_filterLock.EnterReadLock();
					// A copy, so a caller's changes cannot reach the list that the run thread reads.
					return new List<ValueEventFilter>(_filters);
				}
				finally
				{
					_filterLock.ExitReadLock();
				}
			}
			set
			{
				_filterLock.EnterWriteLock();
				// The caller's list itself is stored, not a copy. Every known object then gets its
				// matches recomputed under the write lock, so readers never see the list and the
				// assignments out of step.
				_filters = value;

				Device[] devices = GetDevices();
				foreach (Device device in devices)
				{
					foreach (BACnetObject bacnetObject in device.BACnetObjectBag)
					{
						bacnetObject.ValueEventFilters = _filters.FindAll(f => 
							(f.DeviceInstanceNumber == device.DeviceId.InstanceNumber && f.ObjectInstanceNumber == bacnetObject.ObjectInstanceNumber && f.ObjectTypeName == bacnetObject.ObjectId.ObjectType.ToString()));
					}
				}
				_filterLock.ExitWriteLock();
			}
		}

		public void PollForFilterEvents()
		{
			Logger.Instance.WriteDebugMessage(3, _className, "PollForFilterEvents", "Method called");
			// Runs on the timer thread each interval and needs the run thread to have created the
			// site already.
			_site.PollForFilterEvents();
		}

		#endregion

	}

}
