/*
 * Registers a BACnet integration with the host platform by exposing identifiers, images and lists
 * that the platform reads through overridden properties. A static constructor loads three tree
 * images from embedded resources once per process. Init fills the instance lists with one shared
 * options page, a two-level item tree of objects and their properties, two background plug-ins and
 * one message id. Close empties the item, background and options lists. The property getters hand
 * out these same list instances, so what they hold depends on whether Init or Close ran last.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.CustomDevelopment.BACnetPlugin.Admin;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.License;

namespace VideoOS.CustomDevelopment.BACnetPlugin
{
    public class BACnetDefinition : VideoOS.Platform.PluginDefinition
    {
        /// <summary>
        /// Set in the static constructor; each stays null when its resource stream is not found.
        /// </summary>
        static readonly Image _treeNodeImage;
        static readonly Image _topTreeNodeImage;
        static readonly Image _wspTreeNodeImage;

        internal static System.Guid BACnetPluginId = new System.Guid("CA07D745-15CA-4A83-BC2D-266746511CEA");
        internal static System.Guid BACnetBackgroundPluginId = new System.Guid("BC1AEEA0-CCAB-406D-84BE-E3FC2C88ACBD");
        internal static System.Guid BACnetDeviceBackgroundPluginId = new System.Guid("D7A9038D-2FA6-44A1-B23D-B44047B32642");

        internal static System.Guid BACnetPluginKind = new System.Guid("7DC60D7C-26B6-4E0B-9B73-4B803416D1C6");
        /// <summary>
        /// Item kinds given both to an ItemNode and to its BACnetItemManager in Init, so a node and
        /// its manager agree on the kind they handle.
        /// </summary>
        internal static System.Guid BACnetObjectKind = new System.Guid("7987C70A-7982-4FEE-A8FB-147A2DEA159E");
        internal static System.Guid BACnetDeviceKind = new System.Guid("0D27E8F7-BF5E-4F96-8916-3389BBB1FC99");
        internal static System.Guid BACnetPropertyKind = new System.Guid("E1DD2FCB-85A0-48F2-932C-B73829BE413D");

        internal static System.Guid BACnetToolsOptionsDialogPluginId = new System.Guid("30B27E04-7F15-462F-A36B-1D74216881A9");

        internal static string BACnetLicenseId = "XProtectBACnetIntegration";

        /// <summary>
        /// Added to the plug-in's defined message ids in Init.
        /// </summary>
        internal static string BACnetConfigurationSettingsChanged = "BACnetIntegration.ConfigurationSettingsChanged";

        static BACnetDefinition()
        {
            // Resource names are built from the assembly's simple name plus folder and file joined
            // by dots, such as prefix + ".Resources.Server.png"; a name that does not match yields
            // a null stream and the image is left unset.
            var currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            var prefix = currentAssembly.GetName().Name;

            System.IO.Stream bitmapstream = currentAssembly.GetManifestResourceStream(prefix + @".Resources.BACnet2.bmp");
            if (bitmapstream != null)
            {
                // The stream stays open, as an image from Image.FromStream needs its stream for
                // the image's lifetime.
                _treeNodeImage = Image.FromStream(bitmapstream);
            }

            System.IO.Stream bitmapstreamTop = currentAssembly.GetManifestResourceStream(prefix + @".Resources.Server.png");
            if (bitmapstreamTop != null)
            {
                _topTreeNodeImage = Image.FromStream(bitmapstreamTop);
            }

            System.IO.Stream bitmapstreamWsp = currentAssembly.GetManifestResourceStream(prefix + @".Resources.BACnet2WorkSpace.bmp");
            if (bitmapstreamWsp != null)
            {
                _wspTreeNodeImage = Image.FromStream(bitmapstreamWsp);
            }
        }

        /// <summary>
        /// Same image as Icon, so it may also be null.
        /// </summary>
        internal static Image TreeNodeImage
        {
            get { return BACnetDefinition._treeNodeImage; }
        }

        /// <summary>
        /// Fills the lists: the options page, the tree of BACnet objects with their properties (both
        /// item managers share the options page for the client settings) and both background plug-ins.
        /// </summary>
        public override void Init()
        {
            // Created first because both item managers take it in their constructors.
            BACnetToolsOptionsDialogPlugin optionsPlugin = new BACnetToolsOptionsDialogPlugin();
            _toolOptionsPlugins.Add(optionsPlugin);
            // Built before the object node because it goes into that node's child list; it uses
            // the workspace image for both the single and plural entries and has no children of
            // its own.
            ItemNode propertyNode = new ItemNode(BACnetPropertyKind, Properties.Resources.BACnetProperty, _wspTreeNodeImage, Properties.Resources.BACnetProperties, _wspTreeNodeImage, new BACnetItemManager(optionsPlugin, BACnetPropertyKind), new List<ItemNode>());
            // Object nodes show the main tree image for one item and the server image for the
            // group.
            _itemNodes.Add(new ItemNode(BACnetObjectKind, Properties.Resources.BACnetObject, TreeNodeImage, Properties.Resources.BACnetObjects, _topTreeNodeImage, new BACnetItemManager(optionsPlugin, BACnetObjectKind), new List<ItemNode> { propertyNode }));
            _backgroundPlugins.Add(new Background.BACnetBackgroundPlugin());
            _backgroundPlugins.Add(new BackgroundServer.BACnetDeviceBackgroundPlugin());
            _messageIdStrings.Add(BACnetConfigurationSettingsChanged);
        }

        public override void Close()
        {
            // After this the getters return empty item, background and options lists until Init
            // runs again.
            _itemNodes.Clear();
            _backgroundPlugins.Clear();
            _toolOptionsPlugins.Clear();
        }

        public override List<string> PluginDefinedMessageIds
        {
            get{ return _messageIdStrings; }
        }

        public override List<SecurityAction> SecurityActions
        {
            get { return _securityActions; }
            // Assigned values are discarded; the getter keeps returning the list made with the
            // instance, to which this class adds nothing.
            set { }
        }

        public override System.Guid Id
        {
            get { return BACnetPluginId; }
        }

        public override System.Guid SharedNodeId
        {
            get{ return System.Guid.Empty;}
        }

        public override string Name
        {
            get { return Properties.Resources.ProductName; }
        }

        public override string Manufacturer
        {
            get { return "Northwind Video Ltd"; }
        }

        public override string VersionString
        {
            get { return "1.1.0.0"; }
        }

        public override Image Icon
        {
            get { return _treeNodeImage; }
        }


        public override List<ItemNode> ItemNodes
        {
            get
            {
                return _itemNodes;
            }
        }

        /// <summary>
        /// The matching properties return these same instances, so callers see Init's additions and
        /// Close's clearing directly.
        /// </summary>
        List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>();
        List<ToolsOptionsDialogPlugin> _toolOptionsPlugins = new List<ToolsOptionsDialogPlugin>();
        List<ItemNode> _itemNodes = new List<ItemNode>();
        readonly List<string> _messageIdStrings = new List<string>();
        readonly List<SecurityAction> _securityActions = new List<SecurityAction>();

        
        /// <summary>
        /// Holds the control from the latest GenerateUserControl call.
        /// </summary>
        private UserControl _treeNodeInfoUserControl;
        public override UserControl GenerateUserControl()
        {
            // Each call builds a new help page, replacing the one stored before.
            _treeNodeInfoUserControl = new HelpPage();
            return _treeNodeInfoUserControl;
        }

        public override bool UserControlFillEntirePanel
        {
            get
            {
                return false;
            }
        }

        public override List<BackgroundPlugin> BackgroundPlugins
        {
            get
            {
                return _backgroundPlugins;
            }
        }

        public override List<ToolsOptionsDialogPlugin> ToolsOptionsDialogPlugins
        {
            get
            {
                return _toolOptionsPlugins;
            }
        }

        public override System.Collections.ObjectModel.Collection<LicenseInformation> PluginLicenseRequest
        {
            get
            {
                // Fetched anew on every read, so each access returns whatever collection the
                // handler builds at that moment.
                return SiteLicenseHandler.GetLicenseInformations();
            }
        }

    }
}
