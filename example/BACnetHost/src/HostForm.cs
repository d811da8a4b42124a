/*
 * Builds a window that hosts the plug-in's definition for trying it out. The window shows a tree
 * of the item nodes and the items their managers return, and a panel with the selected node's user
 * control. Buttons add, save and delete items, open each options plug-in in a dialog, and assemble
 * a configuration report. Selecting a node releases the previous manager's control before the next
 * one is generated, and Save and Add rebuild the tree and reselect the affected item by object id.
 * The lower half lists NewEventCommand messages received from the environment and posts
 * NewEventIndication messages for a chosen camera or trigger event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using VideoOS.CustomDevelopment.BACnetPlugin;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using Message = VideoOS.Platform.Messaging.Message;

namespace BACnetHost
{
    /// <summary>
    /// The host's window: the plug-in's tree with the selected item's page, Add, Save, Delete, the
    /// options pages and the configuration report; below, the events the plug-in posts and a way to
    /// post a host event for a camera or a trigger event.
    /// </summary>
    class HostForm : Form
    {
        /// <summary>
        /// Supplies the item nodes, the options plug-ins and the top page that fill the window.
        /// </summary>
        private BACnetDefinition _definition;
        private TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private Panel _detailPanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        private Button _save = new Button { Text = "Save", Enabled = false, AutoSize = true };
        private ListBox _events = new ListBox { Dock = DockStyle.Fill };
        /// <summary>
        /// Holds camera and trigger event Items from the configuration; DisplayMember shows each
        /// Item's Name.
        /// </summary>
        private ComboBox _source = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", Width = 200 };
        /// <summary>
        /// Editable, so the text can be typed or picked from the list; that text becomes both the
        /// Message and the Name of a posted event.
        /// </summary>
        private ComboBox _message = new ComboBox { Width = 200, Text = "Motion Detected" };
        private Control _detail;
        /// <summary>
        /// Set only while an item's detail page is shown, so Save can act only then; ShowDetail
        /// releases its control before switching.
        /// </summary>
        private ItemManager _manager;

        public HostForm(BACnetDefinition definition)
        {
            _definition = definition;
            Text = definition.Name + " " + definition.VersionString + " - example host";
            ClientSize = new Size(1000, 720);

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            buttons.Controls.Add(NewButton("Add", OnAdd));
            buttons.Controls.Add(_save);
            buttons.Controls.Add(NewButton("Delete", OnDelete));
            // Each options button shows that plug-in's generated control; OK closes the dialog
            // only when SaveChanges returns true.
            foreach (ToolsOptionsDialogPlugin options in definition.ToolsOptionsDialogPlugins)
            {
                buttons.Controls.Add(NewButton("Options: " + options.Name, (s, e) => RunDialog(options.Name, options.GenerateUserControl(), options.SaveChanges)));
            }
            buttons.Controls.Add(NewButton("Configuration report", OnReport));
            _save.Click += OnSave;

            SplitContainer admin = new SplitContainer { Dock = DockStyle.Fill };
            admin.Panel1.Controls.Add(_tree);
            admin.Panel2.Controls.Add(_detailPanel);
            _tree.AfterSelect += (s, e) => ShowDetail(e.Node);

            // The host's cameras and trigger events, and the event texts that the device server reads.
            FlowLayoutPanel post = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            _source.Items.AddRange(Configuration.Instance.GetItemsByKind(Kind.Camera).ToArray());
            _source.Items.AddRange(Configuration.Instance.GetItemsByKind(Kind.TriggerEvent).ToArray());
            // Preselects the first source so that Post event has a source whenever the host has
            // any cameras or trigger events.
            if (_source.Items.Count > 0)
            {
                _source.SelectedIndex = 0;
            }
            _message.Items.AddRange(new object[] { "Motion Detected", "Motion Stopped", "Responding", "Not Responding" });
            post.Controls.Add(new Label { Text = "Host event:", AutoSize = true, Anchor = AnchorStyles.Left });
            post.Controls.Add(_source);
            post.Controls.Add(_message);
            post.Controls.Add(NewButton("Post event", OnPostEvent));
            GroupBox events = new GroupBox { Text = "Events posted by the plug-in", Dock = DockStyle.Fill };
            events.Controls.Add(_events);

            SplitContainer main = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            main.Panel1.Controls.Add(admin);
            main.Panel2.Controls.Add(events);
            main.Panel2.Controls.Add(post);
            Controls.Add(main);
            Controls.Add(buttons);

            // A change reported by any manager enables Save; ShowDetail disables it again whenever
            // the page is replaced.
            foreach (ItemNode node in Program.ItemNodes(definition))
            {
                node.ItemManager.UserChanged += (s, e) => _save.Enabled = true;
            }
            // Splitter distances are set once the form has its size, and the event receiver is
            // registered in the same handler.
            Load += (s, e) =>
            {
                admin.SplitterDistance = 300;
                main.SplitterDistance = 480;
                EnvironmentManager.Instance.RegisterReceiver(OnNewEvent, new MessageIdFilter(MessageId.Server.NewEventCommand));
            };
            // No item matches an empty id, so the top node is selected, and through AfterSelect
            // the definition's own page is shown.
            ReloadTree(Guid.Empty);
        }

        private static Button NewButton(string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        /// <summary>
        /// The top node (the definition's page), a node per item node, and below it the items of its
        /// item manager with their children's items.
        /// </summary>
        private void ReloadTree(Guid selectObjectId)
        {
            // Rebuilding clears every node; setting SelectedNode at the end raises AfterSelect,
            // which regenerates the detail page.
            _tree.Nodes.Clear();
            TreeNode top = _tree.Nodes.Add(_definition.Name);
            foreach (ItemNode itemNode in _definition.ItemNodes)
            {
                TreeNode node = top.Nodes.Add(itemNode.NamePlural);
                // Group nodes are tagged with (ItemNode, null) and item nodes with (ItemNode,
                // Item); the top node has no tag, and ShowDetail relies on that.
                node.Tag = Tuple.Create(itemNode, (Item)null);
                AddItems(node.Nodes, itemNode, null);
            }
            _tree.ExpandAll();
            _tree.SelectedNode = Find(_tree.Nodes, selectObjectId) ?? top;
        }

        private void AddItems(TreeNodeCollection nodes, ItemNode itemNode, Item parent)
        {
            // Top-level items come from GetItems() and child items from GetItems(parent); the
            // recursion walks every child ItemNode under every item.
            foreach (Item item in parent == null ? itemNode.ItemManager.GetItems() : itemNode.ItemManager.GetItems(parent))
            {
                TreeNode node = nodes.Add(item.Name);
                node.Tag = Tuple.Create(itemNode, item);
                foreach (ItemNode child in itemNode.Children)
                {
                    AddItems(node.Nodes, child, item);
                }
            }
        }

        private static TreeNode Find(TreeNodeCollection nodes, Guid objectId)
        {
            foreach (TreeNode node in nodes)
            {
                Tuple<ItemNode, Item> tag = node.Tag as Tuple<ItemNode, Item>;
                // Depth-first search that checks a node before its children and returns the first
                // node whose item has the id.
                TreeNode found = tag != null && tag.Item2 != null && tag.Item2.FQID.ObjectId == objectId ? node : Find(node.Nodes, objectId);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private void ShowDetail(TreeNode node)
        {
            // The previous manager's control is cleared and released before another page is
            // generated.
            if (_manager != null)
            {
                _manager.ClearUserControl();
                _manager.ReleaseUserControl();
                _manager = null;
            }
            if (_detail != null)
            {
                // An ItemNodeUserControl is closed before it is disposed.
                if (_detail is ItemNodeUserControl)
                {
                    ((ItemNodeUserControl)_detail).Close();
                }
                _detail.Dispose();
                _detail = null;
            }
            // Three cases: no tag (the top node) shows the definition's control; a group node
            // (Item2 null) leaves the panel empty; an item shows its manager's detail control
            // filled with that item.
            Tuple<ItemNode, Item> tag = node.Tag as Tuple<ItemNode, Item>;
            if (tag == null)
            {
                _detail = _definition.GenerateUserControl();
                if (_detail is ItemNodeUserControl)
                {
                    ((ItemNodeUserControl)_detail).Init(null);
                }
                // The definition decides whether its page fills the panel or keeps its own size.
                _detail.Dock = _definition.UserControlFillEntirePanel ? DockStyle.Fill : DockStyle.None;
            }
            else if (tag.Item2 != null)
            {
                _manager = tag.Item1.ItemManager;
                _detail = _manager.GenerateDetailUserControl();
                _manager.FillUserControl(tag.Item2);
            }
            if (_detail != null)
            {
                _detailPanel.Controls.Add(_detail);
            }
            // Save stays disabled until a later UserChanged.
            _save.Enabled = false;
        }

        /// <summary>
        /// Null when nothing is selected or the top node is selected.
        /// </summary>
        private Tuple<ItemNode, Item> Selected
        {
            get { return _tree.SelectedNode == null ? null : _tree.SelectedNode.Tag as Tuple<ItemNode, Item>; }
        }

        private void OnSave(object sender, EventArgs e)
        {
            // Saves only while an item page is shown and validation passes, then rebuilds the tree
            // and reselects the saved item.
            if (_manager != null && _manager.ValidateAndSaveUserControl())
            {
                ReloadTree(Selected.Item2.FQID.ObjectId);
            }
        }

        private void OnDelete(object sender, EventArgs e)
        {
            Tuple<ItemNode, Item> selected = Selected;
            // Deleting works only on item nodes; afterwards the tree returns to the top node.
            if (selected != null && selected.Item2 != null)
            {
                selected.Item1.ItemManager.DeleteItem(selected.Item2);
                ReloadTree(Guid.Empty);
            }
        }

        /// <summary>
        /// On an item node's node: adds an item of that node; on an item: adds a child item (or, where
        /// the item's node has no children, a sibling under the same parent).
        /// </summary>
        private void OnAdd(object sender, EventArgs e)
        {
            Tuple<ItemNode, Item> selected = Selected;
            if (selected == null)
            {
                return;
            }
            ItemNode itemNode = selected.Item1;
            Item parent = null;
            // Traces: an item whose node has children gets a child of the first child node; an
            // item with no children gets a sibling, whose parent comes from the parent tree node's
            // tag (null under a group node); a group node gets a top-level item with a null
            // parent.
            if (selected.Item2 != null && itemNode.Children.Count > 0)
            {
                itemNode = itemNode.Children[0];
                parent = selected.Item2;
            }
            else if (selected.Item2 != null)
            {
                parent = ((Tuple<ItemNode, Item>)_tree.SelectedNode.Parent.Tag).Item2;
            }
            // The new item gets a fresh object id; the parent id is the parent's object id, or
            // Guid.Empty without a parent.
            FQID fqid = new FQID(parent == null ? Guid.Empty : parent.FQID.ObjectId, Guid.NewGuid(), itemNode.Kind);
            UserControl addControl = itemNode.ItemManager.GenerateAddUserControl(parent, fqid);
            Item created = null;
            // The accept step validates and then creates the item, storing it in created; the
            // dialog stays open until both succeed, so a true result means created is set.
            if (addControl != null && RunDialog("Add " + itemNode.Name, addControl, () => itemNode.ItemManager.ValidateAddUserControl(addControl) && (created = itemNode.ItemManager.CreateItem(parent, fqid, addControl)) != null))
            {
                ReloadTree(created.FQID.ObjectId);
            }
        }

        private void OnReport(object sender, EventArgs e)
        {
            // The report lists the event groups offered per item node, then the options sections,
            // then each item's properties in tree order.
            StringBuilder report = new StringBuilder();
            // The event groups and types that each item node offers for alarm definitions.
            foreach (ItemNode node in Program.ItemNodes(_definition))
            {
                Collection<EventGroup> groups = node.ItemManager.GetKnownEventGroups(CultureInfo.CurrentCulture);
                Collection<EventType> types = node.ItemManager.GetKnownEventTypes(CultureInfo.CurrentCulture);
                // A node with no event groups gets a single line ending in ": none".
                report.AppendLine(node.NamePlural + " - events for alarms" + (groups.Count == 0 ? ": none" : ""));
                foreach (EventGroup group in groups)
                {
                    report.AppendLine("    " + group.Name);
                    foreach (EventType type in types)
                    {
                        // Types are listed under the group whose ID matches their GroupID; a type
                        // in no listed group is not printed.
                        if (type.GroupID == group.ID)
                        {
                            report.AppendLine("        " + type.Message);
                        }
                    }
                }
            }
            foreach (ToolsOptionsDialogPlugin options in _definition.ToolsOptionsDialogPlugins)
            {
                foreach (KeyValuePair<Guid, string> section in options.GetConfigurationReportSections())
                {
                    report.AppendLine(options.Name + " - " + section.Value);
                    foreach (KeyValuePair<string, string> row in options.GetConfigurationReportProperties(section.Key))
                    {
                        report.AppendLine("    " + row.Key + ": " + row.Value);
                    }
                }
            }
            AppendReport(report, _tree.Nodes);
            RunDialog("Configuration report", new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Text = report.ToString() }, () => true);
        }

        private static void AppendReport(StringBuilder report, TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                Tuple<ItemNode, Item> tag = node.Tag as Tuple<ItemNode, Item>;
                // Rows stay null for the top and group nodes, and for items whose manager returns
                // none; their children are still visited.
                Dictionary<string, string> rows = tag == null || tag.Item2 == null ? null : tag.Item1.ItemManager.GetConfigurationReportProperties(tag.Item2);
                if (rows != null)
                {
                    report.AppendLine(tag.Item2.Name);
                    foreach (KeyValuePair<string, string> row in rows)
                    {
                        report.AppendLine("    " + row.Key + ": " + row.Value);
                    }
                }
                AppendReport(report, node.Nodes);
            }
        }

        /// <summary>
        /// Shows the control in a dialog; OK closes it when accept returns true.
        /// </summary>
        private bool RunDialog(string title, Control content, Func<bool> accept)
        {
            // Disposing the dialog disposes its content as well, including generated options
            // controls.
            using (Form dialog = new Form { Text = title, StartPosition = FormStartPosition.CenterParent })
            {
                FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                Button ok = new Button { Text = "OK" };
                // OK has no DialogResult of its own, so the dialog closes only when accept returns
                // true; Cancel or Escape closes it with Cancel.
                ok.Click += (s, e) => { if (accept()) dialog.DialogResult = DialogResult.OK; };
                bar.Controls.Add(cancel);
                bar.Controls.Add(ok);
                dialog.CancelButton = cancel;
                // Minimum size is 640 by 480, with 40 pixels more height for the button bar; for
                // example, a 520 by 300 control gets 640 by 480.
                dialog.ClientSize = new Size(Math.Max(640, content.Width), Math.Max(480, content.Height + 40));
                content.Dock = DockStyle.Fill;
                dialog.Controls.Add(content);
                dialog.Controls.Add(bar);
                return dialog.ShowDialog(this) == DialogResult.OK;
            }
        }

        /// <summary>
        /// A host event as the host raises it: the device server reads the text of camera events.
        /// </summary>
        private void OnPostEvent(object sender, EventArgs e)
        {
            Item source = (Item)_source.SelectedItem;
            if (source == null)
            {
                return;
            }
            // The header mimics a host event: a new id, Type "Event", a UTC timestamp, the combo
            // text as Message and Name, and the chosen item as Source.
            EventHeader header = new EventHeader { ID = Guid.NewGuid(), Type = "Event", Timestamp = DateTime.UtcNow, Message = _message.Text, Name = _message.Text, Source = new EventSource { FQID = source.FQID, Name = source.Name } };
            // Posted under the name "Server.NewEventIndication" with the header wrapped in a
            // BaseEvent.
            EnvironmentManager.Instance.PostMessage(new Message("Server.NewEventIndication") { Data = new BaseEvent { EventHeader = header } });
        }

        private object OnNewEvent(Message message, FQID destination, FQID sender)
        {
            EventHeader header = ((BaseEvent)message.Data).EventHeader;
            // Each line shows local time, source name, message and CustomTag, as in "09:15:02
            // Door: Motion Detected (tag)".
            string line = string.Format("{0:HH:mm:ss} {1}: {2} ({3})", header.Timestamp.ToLocalTime(), header.Source.Name, header.Message, header.CustomTag);
            // BeginInvoke moves the insert onto the form's thread; inserting at index 0 keeps the
            // newest event on top.
            BeginInvoke(new Action(() => _events.Items.Insert(0, line)));
            return null;
        }
    }
}
