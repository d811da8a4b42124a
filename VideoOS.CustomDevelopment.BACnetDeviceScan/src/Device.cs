/*
 * Scans one discovered BACnet device as a state machine that issues one request at a time and
 * sends the next one only while handling the previous result. OnInit reads the device's ObjectList
 * whole; if that fails, the list is read element by element. Each object is then read with
 * ReadPropertyMultiple for all properties. When that fails, the object falls back to reading
 * ObjectName and then each required property singly. Every completion is posted through
 * DumpAll.PostToMainThread before process runs, and results accumulate in properties and names
 * while the GUI node mirrors progress.
 */
using System;
using System.Collections.Generic;

using TeldeTor;
using TeldeTor.Types;
using TeldeTor.Services;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
	public class Device: RemoteDevice, IDisposable
	{
		DumpAll dumpall;
		/// <summary>
		/// Cleared when the device rejects ReadPropertyMultiple as an unrecognized service, so all
		/// later objects use the one-property-at-a-time fallback.
		/// </summary>
		bool canRPM;

		// Scan results
		Dictionary<ObjectId, Dictionary<PropertyId, Tuple<object, string>>> properties;
		Dictionary<ObjectId, string> names;

		// Processing of results
		enum State
		{
			Init,
			ObjectList,
			ObjectListByOne,
			Properties,
			ReadObjectName,
			PropertiesByOne,
			Done,
			Error
		};

		State state;

		ObjectList objects;
		/// <summary>
		/// Index of the next object to scan; getNextObject advances it, so objIndex - 1 is the
		/// object currently in progress.
		/// </summary>
		int objIndex;

		PropertyId[] props;
		/// <summary>
		/// Same scheme as objIndex, over props, the property list for the object being read in
		/// fallback mode.
		/// </summary>
		int propIndex;
		
		// GUI
		IGUIDevice node;
		/// <summary>
		/// The outstanding request, kept so Dispose can cancel it; each process call sets it back
		/// to null.
		/// </summary>
		IDisposable lastRequest;

		public Device(DumpAll dumpall, IGUIDevice node, IAm.Indication iam):
			base(iam)
		{
			this.dumpall = dumpall;

			this.node = node;
			state = State.Init;

			properties = new Dictionary<ObjectId, Dictionary<PropertyId, Tuple<object, string>>>();
			names = new Dictionary<ObjectId, string>();

			objects = null;
			objIndex = 0;
			canRPM = true;

			// Stores this controller on the GUI node so the tree can reach the scan results from a
			// selected node.
			this.node.Data = this;

			lastRequest = null;
		}

		public Dictionary<PropertyId, Tuple<object,string>> GetProperties(ObjectId objId)
		{
			Dictionary<PropertyId, Tuple<object,string>> ret;

			// Returns null for an object that has no stored properties yet.
			if (properties.TryGetValue(objId, out ret) == false)
			{
				return null;
			}

			return ret;
		}

		State CurrentState
		{
			get
			{
				return state;
			}
			// Setting the state also updates the GUI icon. ReadObjectName and PropertiesByOne mark
			// the current object's child node, so objects must already be populated before those
			// states are entered.
			set
			{
				state = value;

				switch (state)
				{
					case State.ObjectListByOne:
						node.SetState(GUIIcon.Detail);
						break;

					case State.Properties:
						node.SetState(GUIIcon.Read);
						break;

					case State.ReadObjectName:
					case State.PropertiesByOne:
						node.SetObjectState("obj_" + getLastObject().ToString(), GUIIcon.Detail);
						break;

					case State.Done:
						node.SetState(GUIIcon.Ok);
						break;

					case State.Error:
						node.SetState(GUIIcon.Error);
						break;

					default:
						node.SetState(GUIIcon.Init);
						break;
				}
			}
		}

		public void OnInit()
		{
			CurrentState = State.ObjectList;

			var rq = new ReadProperty.Request(DeviceId, PropertyId.ObjectList);

			lastRequest = rq.BeginInvoke(this, asyncResult =>
			{
				onReadPropertyAck(asyncResult);
			});
		}

		void onReadPropertyAck(ConfService<ReadProperty.Request, ReadProperty.Ack, Error>.AsyncResult asyncResult)
		{
			dumpall.PostToMainThread(() =>
			{
				var res = asyncResult.EndInvoke();

				process(res);
			});
		}

		/// <summary>
		/// Handles the ReadPropertyMultiple reply for the object just taken by doNextProperties.
		/// Any exception while unpacking sends that object to the fallback path; properties already
		/// stored before the exception stay in place.
		/// </summary>
		void process(ConfService<ReadPropertyMultiple.Request, ReadPropertyMultiple.Ack, Error>.Result result)
		{
			lastRequest = null;

			if (CurrentState != State.Properties)
			{
				throw new InvalidOperationException("ReadPropertyMultiple result in unsupported state: " + CurrentState.ToString());
			}

			if (result.IsSuccess)
			{
				try
				{
					foreach (var x in result.GetAck().ReadAccessResults)
					{
						var objType = x.ObjectId.ObjectType;

						foreach (var res in x.Results)
						{
							var propId = res.PropertyId;

							Tuple<object, string> pres;

							// Failed individual properties are stored as (null, error text) rather
							// than aborting the object.
							if (res.IsSuccess)
							{
								pres = Dumper.Dump(res.Value, objType, propId);

								// ObjectName is also cached in names so the fallback and the tree
								// label can reuse it; a value that is not a string is ignored.
								if (propId == PropertyId.ObjectName)
								{
									try
									{
										var v = res.Value.Get<string>();

										setName(x.ObjectId, v);
									}
									catch (Exception)
									{
									}
								}
							}
							else
							{
								pres = new Tuple<object, string>(null, res.Error.ToString());
							}
							setProperty(x.ObjectId, propId, pres.Item1, pres.Item2);
						}
						setObjectOk(x.ObjectId);
					}

					doNextProperties();
				}
				catch (Exception)
				{
					doStartFallback();
				}
			}
			else
			{
				var err = result.ToErrorType();

				// Only this error code disables ReadPropertyMultiple for the rest of the scan;
				// other failures fall back for this object alone.
				if (err.Code == ErrorCode.RejectUnrecognizedService)
				{
					canRPM = false;
				}

				doStartFallback();
			}
		}

		/// <summary>
		/// Handles single ReadProperty replies. The meaning of each reply depends on the current
		/// state, because the request itself does not say which step issued it.
		/// </summary>
		void process(ConfService<ReadProperty.Request, ReadProperty.Ack, Error>.Result result)
		{
			lastRequest = null;

			switch (CurrentState)
			{
				case State.ObjectList:
					if (result.IsSuccess)
					{
						try
						{
							setObjects(result.GetAck().Value.Get<ObjectId[]>());

							CurrentState = State.Properties;
						}
						catch (Exception x)
						{
							objectListError(x.Message);

							CurrentState = State.Error;
							break;
						}

						doNextProperties();
					}
					else
					{
						// The whole-array read failed, so the list is read by array index; index 0
						// returns the element count.
						CurrentState = State.ObjectListByOne;
						doNextObject();
					}
					break;

				case State.ObjectListByOne:
					// objectIndex returns 0 while objects is still null, so the first reply in
					// this state is taken as the count.
					var idx = objectIndex();

					try
					{
						if (idx == 0)
						{
							setObjects(result.GetAck().Value.Get<UInt16>());
						}
						else
						{
							pushObject(result.GetAck().Value.Get<ObjectId>());
						}
					}
					catch (Exception x)
					{
						if (idx == 0)
						{
							objectListError(x.Message);

							CurrentState = State.Error;
							break;
						}
						else
						{
							// A failed element after the count is pushed as an error entry, and
							// the read continues with the next index.
							pushError(x.Message);
						}
					}

					doNextObject();
					break;

				case State.ReadObjectName:
					try
					{
						var objId = result.GetAck().ObjectId;

						var v = result.GetAck().Value.Get<string>();

						setName(objId, v);
					}
					catch (Exception x)
					{
						var objId = getLastObject();

						setObjectError(objId);

						setProperty(objId, PropertyId.ObjectName, null, "ERROR: " + x.Message);

						doDumpObject();
						break;
					}

					CurrentState = State.PropertiesByOne;

					doNextProperty();
					break;

				case State.PropertiesByOne:

					try
					{
						var objId = result.GetAck().ObjectId;
						var propId = result.GetAck().PropertyId;

						var pres = Dumper.Dump(result.GetAck().Value, objId.ObjectType, propId);

						setProperty(objId, propId, pres.Item1, pres.Item2);
					}
					catch (Exception x)
					{
						// The reply could not be decoded, so the error is recorded under the
						// property that was just requested.
						setLastProperty(null, "ERROR: " + x.Message);
					}

					doNextProperty();
					break;

				default:
					throw new InvalidOperationException("ReadProperty result in unsupported state: " + CurrentState.ToString());
			}
		}

		void onReadPropertyMultipleAck(ConfService<ReadPropertyMultiple.Request, ReadPropertyMultiple.Ack, Error>.AsyncResult asyncResult)
		{
			dumpall.PostToMainThread(() =>
			{
				var res = asyncResult.EndInvoke();

				process(res);
			});
		}

		void doNextObject()
		{
			var idx = objectIndex();

			// A negative index from ObjectList means the element-by-element read is finished, and
			// property scanning starts at the first object.
			if (idx < 0)
			{
				CurrentState = State.Properties;

				doNextProperties();

				return;
			}

			var rq = new ReadProperty.Request(DeviceId, PropertyId.ObjectList, (ArrayIndex)idx);

			lastRequest = rq.BeginInvoke(this, asyncResult =>
			{
				onReadPropertyAck(asyncResult);
			});
		}

		void doNextProperties()
		{
			ObjectId objId;
			var ret = getNextObject(out objId);

			// When no objects remain, the scan is complete.
			if (!ret)
			{
				CurrentState = State.Done;
				return;
			}

			var objSpec = new ReadAccessSpecification(
				objId, 
				new PropertyRef[] { (PropertyRef)PropertyId.All }
			);

			var rb = new ReadPropertyMultiple.Request(new ReadAccessSpecification[] { objSpec });

			lastRequest = rb.BeginInvoke(this, asyncResult =>
			{
				onReadPropertyMultipleAck(asyncResult);
			});
		}

		void doNameProperty()
		{
			var rq = new ReadProperty.Request(getLastObject(), PropertyId.ObjectName);

			lastRequest = rq.BeginInvoke(this, asyncResult =>
			{
				onReadPropertyAck(asyncResult);
			});
		}

		/// <summary>
		/// Walks props from propIndex onward. Properties that cachedValue can answer locally are
		/// stored without a request. The first property that needs the network is requested, and
		/// the method returns; its reply calls back in here. When the list runs out, the object is
		/// marked OK and the scan moves on.
		/// </summary>
		void doNextProperty()
		{
			PropertyId propId;

			Tuple<object, string> cachedVal;

			while (getNextProperty(out propId))
			{
				var objId = getLastObject();

				cachedVal = cachedValue(objId, propId);

				if (cachedVal != null)
				{
					setProperty(objId, propId, cachedVal.Item1, cachedVal.Item2);
					continue;
				}

				// Request !
				var rb = new ReadProperty.Request(objId, propId);

				lastRequest = rb.BeginInvoke(this, asyncResult =>
				{
					onReadPropertyAck(asyncResult);
				});

				return;
			}

			setObjectOk(getLastObject());

			// Next object !
			doDumpObject();
		}

		/// <summary>
		/// Restarts single-property reading for the object returned by getLastObject, which is the
		/// object just taken. It loads that object type's required property list from
		/// DeviceProperties.GetRequired and begins with ObjectName.
		/// </summary>
		void doStartFallback()
		{
			CurrentState = State.ReadObjectName;

			props = DeviceProperties.GetRequired(getLastObject().ObjectType);
			propIndex = 0;

			doNameProperty();
		}

		void doDumpObject()
		{
			// While ReadPropertyMultiple is still allowed, the next object goes back to the batch
			// path even after a fallback.
			if (canRPM == true)
			{
				CurrentState = State.Properties;

				doNextProperties();

				return;
			}

			ObjectId objId;
			var ret = getNextObject(out objId);

			if (ret == false)
			{
				CurrentState = State.Done;
				return;
			}

			// Continue fallback !
			doStartFallback();
		}

		/// <summary>
		/// Answers ObjectName, ObjectType, ObjectId and a Device object's ObjectList locally,
		/// without a request. ObjectName comes from names only if it was already learned; otherwise
		/// null means the property must be requested.
		/// </summary>
		Tuple<object, string> cachedValue(ObjectId objId, PropertyId propId)
		{
			object ret = null;

			switch (propId)
			{
				case PropertyId.ObjectName:
					ret = getName(objId);
					break;

				case PropertyId.ObjectType:
					ret = objId.ObjectType;
					break;

				case PropertyId.ObjectId:
					ret = objId;
					break;

				case PropertyId.ObjectList:
					if (objId.ObjectType == ObjectType.Device)
					{
						ret = new ObjectId[objects.Count];

						var i = 0;

						foreach (var x in objects)
						{
							((ObjectId[])ret)[i++] = x;
						}
					}
					break;
			}

			if (ret == null)
			{
				return null;
			}

			return Dumper.Dump(AnyValue.New(ret), objId.ObjectType, propId);
		}

		/// <summary>
		/// Replaces the object list, clears the device's GUI children and restarts scanning at the
		/// first object.
		/// </summary>
		void setObjects(ObjectId[] objectList)
		{
			objects = new ObjectList(objectList.Length);

			node.Clear();

			foreach (var x in objectList)
			{
				objects.Push(x, node);
			}

			objIndex = 0;
		}

		void setObjects(int count)
		{
			objects = new ObjectList(count);
			node.Clear();
		}

		void pushObject(ObjectId objId)
		{
			objects.Push(objId, node);
		}

		void pushError(string error)
		{
			objects.Push(error, node);
		}

		void objectListError(string error)
		{
			// Clear objects ! 
			setObjects(new ObjectId[] { DeviceId });

			// Set the device on error state...
			setObjectError(DeviceId);

			// Push the error in the ObjectList !
			setProperty(DeviceId, PropertyId.ObjectList, null, "ERROR: " + error);
		}

		int objectIndex()
		{
			if (objects != null)
			{
				return objects.Index;
			}

			return 0;
		}

		ObjectId getLastObject()
		{
			// Returns the object most recently taken by getNextObject; for example, objIndex 3
			// yields objects[2]. Before any object is taken it returns objects[0].
			var idx = objIndex > 0 ? objIndex - 1 : 0;
			return objects[idx];
		}

		bool getNextObject(out ObjectId objId)
		{
			var ret = objIndex < objects.Count;

			if (ret == true)
			{
				objId = objects[objIndex];
				objIndex++;
			}
			else
			{
				// When no objects remain, objId is set to a default ObjectId and the false return
				// tells the caller to ignore it.
				objId = new ObjectId();
			}

			return ret;
		}

		void setProperty(ObjectId objId, PropertyId id, object value, string stringvalue)
		{
			Dictionary<PropertyId, Tuple<object,string>> props;

			// The first property for an object creates its map; a repeated property overwrites the
			// earlier value.
			if (properties.TryGetValue(objId, out props))
			{
				props[id] = new Tuple<object, string>(value, stringvalue);
			}
			else
			{
				props = new Dictionary<PropertyId, Tuple<object, string>>() {
					{ id, new Tuple<object, string>(value, stringvalue) }
				};

				properties.Add(objId, props);
			}
		}

		void setName(ObjectId objId, string name)
		{
			if (names.ContainsKey(objId))
			{
				names[objId] = name;
			}
			else
			{
				names.Add(objId, name);
			}

			var str = objId.ToString();
			// Relabels the object's tree node, found by its "obj_" key, as the name followed by
			// the id.
			node.SetObjectName("obj_" + str, name + " " + str); 
		}

		string getName(ObjectId objId)
		{
			string ret;

			if (names.TryGetValue(objId, out ret) == true)
			{
				return ret;
			}
			else
			{
				return null;
			}
		}

		void setLastProperty(object value, string stringvalue)
		{
			setProperty(getLastObject(), getLastProperty(), value, stringvalue);
		}

		void setObjectOk(ObjectId objId)
		{
			node.SetObjectState("obj_" + objId.ToString(), GUIIcon.Ok);
		}

		void setObjectError(ObjectId objId)
		{
			node.SetObjectState("obj_" + objId.ToString(), GUIIcon.Error);
		}

		bool getNextProperty(out PropertyId id)
		{
			var ret = propIndex < props.Length;

			if (ret == true)
			{
				id = props[propIndex];
				propIndex++;
			}
			else
			{
				id = 0;
			}

			return ret;
		}

		PropertyId getLastProperty()
		{
			var idx = propIndex > 0 ? propIndex - 1 : 0;
			return props[idx];
		}

		public void Dispose()
		{
			// Only the pending request is released; stored results and GUI nodes are left
			// unchanged.
			if (lastRequest != null)
			{
				lastRequest.Dispose();
			}
		}
	}
}
