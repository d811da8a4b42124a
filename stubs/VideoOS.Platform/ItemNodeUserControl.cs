// Stand-in for the host platform's SDK: the base of a page that the host shows for a node of its tree.
using System.Windows.Forms;

namespace VideoOS.Platform.Client
{
	public abstract class ItemNodeUserControl : UserControl
	{
		public abstract void Init(Item item);
		public abstract void Close();
	}
}
