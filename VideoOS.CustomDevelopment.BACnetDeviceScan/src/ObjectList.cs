using System.Collections;
using System.Collections.Generic;
using TeldeTor.Types;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
	/// <summary>
	/// The object list of one device, each object also added under the device's tree node.
	/// Index is the next array index to read (1..n) while the list is read element by element,
	/// and -1 once all n elements, objects or errors, are pushed.
	/// </summary>
	class ObjectList : IEnumerable<ObjectId>
	{
		List<ObjectId> ids;
		int capacity;
		int pushed;

		public ObjectList(int capacity)
		{
			this.capacity = capacity;
			ids = new List<ObjectId>(capacity);
		}

		public int Index { get { return pushed < capacity ? pushed + 1 : -1; } }

		public int Count { get { return ids.Count; } }

		public ObjectId this[int index] { get { return ids[index]; } }

		public void Push(ObjectId objId, IGUIDevice node)
		{
			ids.Add(objId);
			pushed++;
			node.CreateObject("obj_" + objId.ToString(), objId.ToString(), objId);
		}

		public void Push(string error, IGUIDevice node)
		{
			pushed++;
			node.PushError(error);
		}

		public IEnumerator<ObjectId> GetEnumerator() { return ids.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
