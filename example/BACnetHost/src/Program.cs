using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using VideoOS.CustomDevelopment.BACnetPlugin;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Messaging;
using Message = VideoOS.Platform.Messaging.Message;

namespace BACnetHost
{
    /// <summary>
    /// The example host: loads the plug-in as the host does (Init, the lists, the background plug-ins
    /// for the service environment) and shows its admin side in one window.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // The host's cameras and trigger events: the sample configuration, when the stand-in's
            // folder has none yet.
            string folder = Environment.GetEnvironmentVariable("VIDEOOS_PLATFORM_DIR");
            folder = string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "VideoOS.Platform") : folder;
            if (!File.Exists(Path.Combine(folder, "configuration.xml")))
            {
                Directory.CreateDirectory(folder);
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "configuration.xml"), Path.Combine(folder, "configuration.xml"));
            }

            BACnetDefinition definition = new BACnetDefinition();
            definition.Init();
            foreach (ToolsOptionsDialogPlugin options in definition.ToolsOptionsDialogPlugins)
            {
                options.Init();
            }
            foreach (ItemNode node in ItemNodes(definition))
            {
                node.ItemManager.Init();
            }
            foreach (BackgroundPlugin plugin in definition.BackgroundPlugins)
            {
                if (plugin.TargetEnvironments.Contains(EnvironmentType.Service))
                {
                    plugin.Init();
                }
            }
            // The device server starts (10 s later) when the host announces its loaded configuration.
            EnvironmentManager.Instance.PostMessage(new Message(MessageId.System.SystemConfigurationChangedIndication));

            Application.Run(new HostForm(definition));

            foreach (BackgroundPlugin plugin in definition.BackgroundPlugins)
            {
                plugin.Close();
            }
            definition.Close();
            // The client's thread sleeps a whole Who-Is interval before it sees Close: end the process.
            Environment.Exit(0);
        }

        /// <summary>
        /// The definition's item nodes, each followed by its children.
        /// </summary>
        internal static IEnumerable<ItemNode> ItemNodes(BACnetDefinition definition)
        {
            foreach (ItemNode node in definition.ItemNodes)
            {
                yield return node;
                foreach (ItemNode child in node.Children)
                {
                    yield return child;
                }
            }
        }
    }
}
