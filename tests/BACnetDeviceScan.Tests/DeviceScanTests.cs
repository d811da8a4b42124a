/*
 * Runs a DumpAll scan against a FakeDevice inside a WinForms form, for both values of
 * ListByIndexOnly. It compares the resulting tree, dumped as text, with the expected network,
 * device and objects.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BACnetTests;
using TeldeTor;
using TeldeTor.Types;
using VideoOS.CustomDevelopment.BACnetDeviceScan;
using Xunit;

namespace BACnetDeviceScan.Tests
{
	public sealed class DeviceScanTests
	{
		/// <summary> The tree as text, one node a line, indented by depth: "text [image]". </summary>
		static string dump(TreeNodeCollection nodes, string indent = "")
		{
			return string.Concat(nodes.Cast<TreeNode>().Select(n =>
				indent + n.Text + " [" + n.ImageIndex + "]\n" + dump(n.Nodes, indent + "  ")));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)] // the whole object list fails: it is read element by element
		public void DumpAllAfterWhoIsShowsTheNetworkTheDeviceAndItsObjectsByName(bool listByIndexOnly)
		{
			using (var dev = new FakeDevice { ListByIndexOnly = listByIndexOnly })
			{
				var expected =
					"BACnet [5]\n" +
					"  Local network [7]\n" +
					"    [" + FakeDevice.Instance + "] " + dev.Sp.Address + " [4]\n" +
					"      Fake device " + FakeDevice.Dev + " [4]\n" +
					"      Temperature " + FakeDevice.Ai1 + " [4]\n" +
					"      Door " + FakeDevice.Bv2 + " [4]\n";
				string shown = "";
				Device device = null;
				Exception error = null;
				// WinForms needs an STA thread with a message loop; exceptions are caught into
				// error so that the test thread reports them.
				var ui = new Thread(() => {
					try
					{
						var form = new Form { ShowInTaskbar = false };
						var tree = new TreeView();
						form.Controls.Add(tree);
						// Scan callbacks are posted onto the UI thread through BeginInvoke, the
						// only thread allowed to change the tree.
						var scan = new DumpAll(new GUITree(tree), a => form.BeginInvoke(a));
						var deadline = DateTime.Now.AddSeconds(20);
						var poll = new System.Windows.Forms.Timer { Interval = 100 };
						// Every 100 ms the tree is dumped; the form closes on a match or after 20
						// s, which ends Application.Run.
						poll.Tick += (s, e) => {
							shown = dump(tree.Nodes);
							if (shown == expected || DateTime.Now > deadline)
								form.Close();
						};
						form.Load += (s, e) => {
							scan.Start(dev.Uri.ToString(), 1476, 3000, 0, Segmentation.None, 2, 3000);
							scan.SendWhoIs(Broadcast.GlobalNet, null);
							poll.Start();
						};
						Application.Run(form);
						// The node three levels down is the device node, whose Tag holds the
						// scanned Device.
						device = tree.Nodes[0].Nodes[0].Nodes[0].Tag as Device;
						scan.Stop();
					}
					catch (Exception x) { error = x; }
				});
				ui.SetApartmentState(ApartmentState.STA);
				ui.Start();
				Assert.True(ui.Join(30000), "the scan hangs");
				Assert.Null(error);

				Assert.Equal(expected, shown);
				Assert.Equal(21.5f, device.GetProperties(FakeDevice.Ai1)[PropertyId.PresentValue].Item1);
			}
		}
	}
}
