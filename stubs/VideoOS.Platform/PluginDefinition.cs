// Stand-in for the host platform's SDK: the base of a plug-in's entry point, which the host finds in the plug-in's
// assembly, then calls Init, reads the lists and finally calls Close.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.License;

namespace VideoOS.Platform
{
	public class SecurityAction
	{
	}

	public abstract class PluginDefinition
	{
		public virtual void Init()
		{
		}

		public abstract void Close();
		public abstract Guid Id { get; }
		public abstract string Name { get; }
		public abstract string Manufacturer { get; }
		public abstract string VersionString { get; }
		public abstract Image Icon { get; }
		public abstract Guid SharedNodeId { get; }
		public abstract List<string> PluginDefinedMessageIds { get; }
		public abstract List<SecurityAction> SecurityActions { get; set; }
		public abstract List<ItemNode> ItemNodes { get; }
		/// <summary>The page shown on the plug-in's top node.</summary>
		public abstract UserControl GenerateUserControl();
		public abstract bool UserControlFillEntirePanel { get; }
		public abstract List<BackgroundPlugin> BackgroundPlugins { get; }
		public abstract List<ToolsOptionsDialogPlugin> ToolsOptionsDialogPlugins { get; }
		public abstract Collection<LicenseInformation> PluginLicenseRequest { get; }
	}
}
