/*
 * Keeps the WinForms tree as a "BACnet" root, with network nodes keyed "net_" plus the number and
 * device nodes beneath them. DoAction queues UI changes, and the first queued change starts a
 * one-second timer. Each tick applies all queued changes between BeginUpdate and EndUpdate, then
 * clears the queue and stops the timer.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
	public class GUITree: IGUITree
	{
		TreeView tree;
		TreeNode root;

		Timer updateTimer;

		private GUITree()
		{
		}

		public GUITree(TreeView theTree)
		{
			pendingActions = new List<Action>();

			tree = theTree;
			root = new TreeNode("BACnet");
			root.ImageIndex = (int)GUIIcon.Network;
			tree.Nodes.Add(root);

			updateTimer = new Timer();
			updateTimer.Interval = 1000;
			updateTimer.Tick += new EventHandler(updateTimer_Tick);
		}

		public IGUIDevice CreateDevice(int network, string name)
		{
			var netName = "net_" + network.ToString();

			var nodes = root.Nodes;
			var netNodes = nodes.Find(netName, false);

			TreeNode netNode = null;

			if (netNodes.Length == 0)
			{
				// Create net node
				var netLabel = (network == 0) ? "Local network" : "Network " + network.ToString();

				// Keeps network nodes ordered by the number stored in each Tag. For example, with
				// networks 0 and 5 present, network 3 is inserted before 5. A number larger than
				// all others is appended.
				foreach (TreeNode x in nodes)
				{
					if (network < (int)x.Tag)
					{
						netNode = nodes.Insert(x.Index, netName, netLabel);
						break;
					}
				}

				if (netNode == null)
				{
					netNode = nodes.Add(netName, netLabel);
				}

				netNode.Tag = network;
				netNode.ImageIndex = (int)GUIIcon.Wire;
			}
			else
			{
				netNode = netNodes[0];
			}

			// Create device node.
			var devNode = netNode.Nodes.Add(netName, name);

			return new GUIDevice(devNode, this);
		}

		public void Clear()
		{
			root.Nodes.Clear();
		}

		List<Action> pendingActions;

		public void DoAction(Action action)
		{
			// Only an empty queue starts the timer, so one tick covers every action queued in the
			// meantime.
			if (pendingActions.Count == 0)
			{
				updateTimer.Start();
			}

			pendingActions.Add(action);
		}

		public void updateTimer_Tick(object sender, EventArgs e)
		{
			tree.BeginUpdate();

			foreach (var a in pendingActions)
			{
				a();
			}

			tree.EndUpdate();

			pendingActions.Clear();
			updateTimer.Stop();
		}
	}
}
