// Stand-in for ActiproSoftware's WPF Docking: a dock site that hosts tool and document windows as tabs
// and raises the opening/closing/activated events ParatiePlus handles; only the members ParatiePlus uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>Arguments of an event about one docking window.</summary>
    public class DockingWindowEventArgs : EventArgs
    {
        public DockingWindowEventArgs(DockingWindow window)
        {
            Window = window;
        }

        public DockingWindow Window { get; }
    }

    /// <summary>Arguments of an event about several docking windows; Cancel stops a closing.</summary>
    public class DockingWindowsEventArgs : EventArgs
    {
        public DockingWindowsEventArgs(IList<DockingWindow> windows)
        {
            Windows = windows;
        }

        public IList<DockingWindow> Windows { get; }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// The dock site: hosts its layout (split containers, tool window containers, a workspace with the
    /// tabbed document host), keeps the open document windows and raises the window events.
    /// </summary>
    public class DockSite : Decorator
    {
        public DockSite()
        {
            DocumentWindows.CollectionChanged += OnDocumentWindowsChanged;
        }

        public ObservableCollection<DocumentWindow> DocumentWindows { get; } = new ObservableCollection<DocumentWindow>();

        public event EventHandler<DockingWindowsEventArgs> WindowsOpening;

        public event EventHandler<DockingWindowsEventArgs> WindowsClosing;

        public event EventHandler<DockingWindowsEventArgs> WindowsClosed;

        public event EventHandler<DockingWindowEventArgs> WindowActivated;

        /// <summary>The tool windows declared in the layout, found by walking it.</summary>
        internal IEnumerable<ToolWindow> ToolWindows => Descendants(Child).OfType<ToolWindow>();

        internal TabbedMdiHost MdiHost => Descendants(Child).OfType<TabbedMdiHost>().FirstOrDefault();

        internal static IEnumerable<object> Descendants(object parent)
        {
            if (parent is DependencyObject d)
            {
                foreach (object child in LogicalTreeHelper.GetChildren(d))
                {
                    yield return child;
                    foreach (object grandChild in Descendants(child))
                    {
                        yield return grandChild;
                    }
                }
            }
        }

        internal void Open(DockingWindow window)
        {
            if (window is DocumentWindow document && !DocumentWindows.Contains(document))
            {
                WindowsOpening?.Invoke(this, new DockingWindowsEventArgs(new DockingWindow[] { window }));
                DocumentWindows.Add(document);
            }
            window.Visibility = Visibility.Visible;
        }

        internal void Close(DockingWindow window)
        {
            var args = new DockingWindowsEventArgs(new DockingWindow[] { window });
            WindowsClosing?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }
            if (window is DocumentWindow document)
            {
                DocumentWindows.Remove(document);
            }
            else
            {
                window.Visibility = Visibility.Collapsed;
                WindowsClosed?.Invoke(this, args);
            }
        }

        internal void OnActivated(DockingWindow window)
        {
            WindowActivated?.Invoke(this, new DockingWindowEventArgs(window));
        }

        private void OnDocumentWindowsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            TabbedMdiHost host = MdiHost;
            if (e.OldItems != null)
            {
                foreach (DocumentWindow window in e.OldItems)
                {
                    host?.Items.Remove(window);
                }
                WindowsClosed?.Invoke(this, new DockingWindowsEventArgs(e.OldItems.Cast<DockingWindow>().ToList()));
            }
            if (e.NewItems != null && host != null)
            {
                foreach (DocumentWindow window in e.NewItems)
                {
                    host.Items.Add(window);
                }
            }
        }
    }

    /// <summary>A tool or document window: a tab whose header is its title.</summary>
    public abstract class DockingWindow : TabItem
    {
        private DockSite dockSite;

        protected DockingWindow()
        {
        }

        protected DockingWindow(DockSite dockSite)
        {
            this.dockSite = dockSite;
        }

        internal DockSite DockSite => dockSite ??= FindDockSite();

        public string Title
        {
            get => Header as string;
            set => Header = value;
        }

        /// <summary>Opens the window if needed, brings its tab to the front and raises WindowActivated.</summary>
        public void Activate()
        {
            DockSite?.Open(this);
            if (IsSelected)
            {
                DockSite?.OnActivated(this);
            }
            IsSelected = true;
        }

        /// <summary>Closes the window, unless a WindowsClosing handler cancels it.</summary>
        public void Close()
        {
            DockSite?.Close(this);
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            DockSite?.OnActivated(this);
        }

        private DockSite FindDockSite()
        {
            DependencyObject parent = LogicalTreeHelper.GetParent(this);
            while (parent != null && !(parent is DockSite))
            {
                parent = LogicalTreeHelper.GetParent(parent);
            }
            return parent as DockSite;
        }
    }

    /// <summary>A tool window, declared in a tool window container.</summary>
    public class ToolWindow : DockingWindow
    {
    }

    /// <summary>A document window, shown as a tab of the dock site's tabbed document host.</summary>
    public class DocumentWindow : DockingWindow
    {
        public DocumentWindow(DockSite dockSite) : base(dockSite)
        {
        }
    }

    /// <summary>Lays its children out side by side.</summary>
    public class SplitContainer : UniformGrid
    {
        public SplitContainer()
        {
            Rows = 1;
        }
    }

    /// <summary>Shows its tool windows as tabs.</summary>
    public class ToolWindowContainer : TabControl
    {
    }

    /// <summary>The area of the dock site that holds the documents.</summary>
    public class Workspace : ContentControl
    {
    }

    /// <summary>Shows the dock site's document windows as tabs.</summary>
    public class TabbedMdiHost : TabControl
    {
    }
}
