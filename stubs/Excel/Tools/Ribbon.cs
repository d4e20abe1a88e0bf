// Stand-in of the host program (Excel's Office add-in runtime): the ribbon controls the Excel
// add-in (014) builds and listens to. There is no ribbon UI here: a console host plays the user
// with PerformClick() on a button or split button and Select(label) on a drop-down.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControlEventArgs(RibbonControl control) { Control = control; }

        public RibbonControl Control { get; }
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public abstract class RibbonComponent
    {
        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public string Label { get; set; } = "";
        public RibbonComponent Parent { get; internal set; }
    }

    public abstract class RibbonControl : RibbonComponent
    {
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;

        /// <summary>Whether the user can reach the control: it and every control holding it are enabled and visible.</summary>
        internal bool Reachable
        {
            get { return Enabled && Visible && (!(Parent is RibbonControl p) || p.Reachable); }
        }
    }

    /// <summary>Items of a split button; each knows the split button that holds it.</summary>
    public class RibbonControlCollection : Collection<RibbonControl>
    {
        private readonly RibbonControl _owner;

        internal RibbonControlCollection(RibbonControl owner) { _owner = owner; }

        protected override void InsertItem(int index, RibbonControl item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
        }
    }

    public class RibbonButton : RibbonControl
    {
        public string OfficeImageId { get; set; } = "";
        public string ScreenTip { get; set; } = "";
        public string SuperTip { get; set; } = "";

        public event RibbonControlEventHandler Click;

        /// <summary>The user clicks the button: raises Click unless the button cannot be reached. Returns whether it ran.</summary>
        public bool PerformClick()
        {
            if (!Reachable) return false;
            Click?.Invoke(this, new RibbonControlEventArgs(this));
            return true;
        }
    }

    public class RibbonSplitButton : RibbonControl
    {
        public RibbonSplitButton() { Items = new RibbonControlCollection(this); }

        public RibbonControlCollection Items { get; }
        public bool ButtonEnabled { get; set; } = true;
        public string OfficeImageId { get; set; } = "";

        public event RibbonControlEventHandler Click;

        /// <summary>The user clicks the split button's face (not its menu): raises Click when it and its face are enabled.</summary>
        public bool PerformClick()
        {
            if (!Reachable || !ButtonEnabled) return false;
            Click?.Invoke(this, new RibbonControlEventArgs(this));
            return true;
        }
    }

    public class RibbonDropDownItem : RibbonComponent
    {
        public string ScreenTip { get; set; } = "";
        public string SuperTip { get; set; } = "";
    }

    public class RibbonDropDown : RibbonControl
    {
        public IList<RibbonDropDownItem> Items { get; } = new List<RibbonDropDownItem>();

        /// <summary>Set by the code without raising SelectionChanged, as in Office.</summary>
        public int SelectedItemIndex { get; set; }

        public RibbonDropDownItem SelectedItem
        {
            get { return SelectedItemIndex >= 0 && SelectedItemIndex < Items.Count ? Items[SelectedItemIndex] : null; }
        }

        public event RibbonControlEventHandler SelectionChanged;

        /// <summary>The user picks the item with this label: raises SelectionChanged. Returns false when
        /// the drop-down cannot be reached or has no such item.</summary>
        public bool Select(string label)
        {
            int index = -1;
            for (int i = 0; i < Items.Count && index < 0; i++)
            {
                if (Items[i].Label == label) index = i;
            }
            if (!Reachable || index < 0) return false;
            SelectedItemIndex = index;
            SelectionChanged?.Invoke(this, new RibbonControlEventArgs(this));
            return true;
        }
    }

    public class RibbonFactory
    {
        public RibbonButton CreateRibbonButton() { return new RibbonButton(); }

        public RibbonSplitButton CreateRibbonSplitButton() { return new RibbonSplitButton(); }

        public RibbonDropDown CreateRibbonDropDown() { return new RibbonDropDown(); }

        public RibbonDropDownItem CreateRibbonDropDownItem() { return new RibbonDropDownItem(); }
    }

    /// <summary>Base of a ribbon class; the host raises Load once the ribbon is built and Close when it goes.</summary>
    public class RibbonBase : Component
    {
        protected RibbonBase(RibbonFactory factory) { Factory = factory; }

        public RibbonFactory Factory { get; }
        public string Name { get; set; } = "";

        public event RibbonUIEventHandler Load;
        public event EventHandler Close;

        /// <summary>Office loads the ribbon: raises Load.</summary>
        public void PerformLoad()
        {
            Load?.Invoke(this, new RibbonUIEventArgs());
        }

        /// <summary>Office closes the ribbon (add-in unloaded): raises Close.</summary>
        public void PerformClose()
        {
            Close?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Office.Tools
{
    /// <summary>Base of the add-in class; the host raises Startup when it has loaded the add-in and
    /// Shutdown when it unloads it.</summary>
    public class AddInBase : Component
    {
        public event EventHandler Startup;
        public event EventHandler Shutdown;

        public virtual void OnStartup() { Startup?.Invoke(this, EventArgs.Empty); }

        public virtual void OnShutdown() { Shutdown?.Invoke(this, EventArgs.Empty); }
    }
}

namespace Microsoft.Office.Tools.Excel
{
    /// <summary>What the add-in's Globals.Factory gives: the ribbon factory.</summary>
    public class ApplicationFactory
    {
        private readonly Microsoft.Office.Tools.Ribbon.RibbonFactory _ribbonFactory = new Microsoft.Office.Tools.Ribbon.RibbonFactory();

        public Microsoft.Office.Tools.Ribbon.RibbonFactory GetRibbonFactory() { return _ribbonFactory; }
    }
}

// Imported by the add-in's files but not used: only the namespaces have to exist.
namespace Microsoft.Office.Core
{
    internal static class NamespacePlaceholder { }
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    internal static class NamespacePlaceholder { }
}
