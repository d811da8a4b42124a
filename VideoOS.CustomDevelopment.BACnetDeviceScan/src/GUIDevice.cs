/*
 * Adapts one device's TreeNode to IGUIDevice. Data lives in the node's Tag. SetObjectName and
 * SetObjectState find a direct child by key and queue the change through the tree's DoAction, so
 * it lands on the next batched update. The other methods change the node immediately. A key with
 * no matching child is silently ignored.
 */
using System;
using System.Windows.Forms;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
	class GUIDevice: IGUIDevice
	{
		TreeNode node;

		IGUITree tree;

		private GUIDevice()
		{
		}

		public GUIDevice(TreeNode theNode, IGUITree theTree)
		{
			node = theNode;
			tree = theTree;
		}

		public Object Data
		{
			get
			{
				return node.Tag;
			}
			set
			{
				node.Tag = value;
			}
		}

		public void SetState(GUIIcon icon)
		{
			node.ImageIndex = (int)icon;
		}

		public void CreateObject(string key, string name, object data)
		{
			var n = node.Nodes.Add(key, name);
			n.Tag = data;
		}

		public void SetObjectName(string key, string name)
		{
			var objNodes = node.Nodes.Find(key, false);

			if (objNodes.Length > 0)
			{
				tree.DoAction(() =>
					{
						objNodes[0].Text = name;
					}
				);
			}
		}

		public void SetObjectState(string key, GUIIcon icon)
		{
			var objNodes = node.Nodes.Find(key, false);

			if (objNodes.Length > 0)
			{
				tree.DoAction(() =>
					{
						objNodes[0].ImageIndex = (int)icon;
					}
				);
			}
		}

		public void Clear()
		{
			node.Nodes.Clear();
		}

		public void PushError(string error)
		{
			var n = node.Nodes.Add("ERROR: " + error);
			n.ImageIndex = (int)GUIIcon.Error;
		}
	}
}
