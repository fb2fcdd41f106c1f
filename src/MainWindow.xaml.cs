/*
 * Hosts a borderless help viewer that shows topics from a help database in an embedded web
 * browser, and keeps the contents tree, the index list and the other lists pointing at the same
 * topic. Construction fills the title and banner from an optional culture-specific ini file or
 * from resource strings, creates the view model, and wires the list and browser events. The
 * selection handlers set both the view model's CurrentSelectItem and this window's
 * CurrentSelectItem, then call ShowHtmContent, which loads the HTML and appends the topic to the
 * view model's history. The CurrentSelectItem change callback and the tree's visibility handler
 * expand the tree from the root down to the chosen topic. A window-procedure hook supplies resize
 * hit testing for the frameless window, and answers a custom message by re-reading topic arguments
 * and raising the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using mshtml;
using System.Resources;

namespace HelpSystem
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Widths, in device-independent units, of the corner and edge zones that WndProc tests.
        /// The mouse position is divided by the screen scale before comparison, so both sides use
        /// the same units.
        /// </summary>
        private readonly int cornerSize = 8;
        private readonly int borderThickness = 4;
        /// <summary>
        /// Backing list for the index context menu built by showMenu. It is cleared and refilled
        /// each time, and MenuItem_Click reads its entries back through each menu item's Header.
        /// </summary>
        private List<MenuItemModel> MenuList = new List<MenuItemModel>();
        /// <summary>
        /// While true, htmContent_Navigating_1 returns at once. InitWindow holds it true only
        /// around attaching the zoom invoker, so any navigation raised then is ignored.
        /// </summary>
        private bool bInitWebBrowser = true;
        
        /// <summary>
        /// Id that marks index entries standing for a keyword rather than a single topic. For
        /// these, OnSelectIndexItem gathers every file with the same FileName and offers them in a
        /// menu instead of opening one.
        /// </summary>
        private const int DummyID = 100000;

        /// <summary>
        /// Topic requested by the caller. RedirectTreeTopic overwrites it from the argument file
        /// before asking the view model to expand to it.
        /// </summary>
        public string strTopic;      

        /// <summary>
        /// Fragment captured from the last intercepted link, with "%20" turned into spaces.
        /// OnDocumentComplete uses it to jump to the anchor once the new page loads, then clears
        /// it.
        /// </summary>
        private string strFragment;

        const string strOemFileName = "ZwHelp.ini";
        /// <summary>
        /// Win32 WM_NCHITTEST result codes. WndProc casts the chosen value to IntPtr as the message
        /// result. The aliases share numbers, so HTSIZE equals HTGROWBOX and HTREDUCE equals
        /// HTMINBUTTON.
        /// </summary>
        public enum HitTest : int
        {
            HTERROR = -2,
            HTTRANSPARENT = -1,
            HTNOWHERE = 0,
            HTCLIENT = 1,
            HTCAPTION = 2,
            HTSYSMENU = 3,
            HTGROWBOX = 4,
            HTSIZE = HTGROWBOX,
            HTMENU = 5,
            HTHSCROLL = 6,
            HTVSCROLL = 7,
            HTMINBUTTON = 8,
            HTMAXBUTTON = 9,
            HTLEFT = 10,
            HTRIGHT = 11,
            HTTOP = 12,
            HTTOPLEFT = 13,
            HTTOPRIGHT = 14,
            HTBOTTOM = 15,
            HTBOTTOMLEFT = 16,
            HTBOTTOMRIGHT = 17,
            HTBORDER = 18,
            HTREDUCE = HTMINBUTTON,
            HTZOOM = HTMAXBUTTON,
            HTSIZEFIRST = HTLEFT,
            HTSIZELAST = HTBOTTOMRIGHT,
            HTOBJECT = 19,
            HTCLOSE = 20,
            HTHELP = 21,
        }


        const int WM_NCHITTEST = 0x0084;
        const int WM_KEYDOWN = 0x100;

        /// <summary>
        /// Window style bits cleared in Window_Loaded through GetWindowLong and SetWindowLong with
        /// GWL_STYLE.
        /// </summary>
        const int GWL_STYLE = -16;
        const int WS_BORDER = 0x800000;
        const int WS_SYSMENU = 0x80000;
        const int WS_THICKFRAME = 0x40000;

        /// <summary>
        /// Physical pixels per device-independent unit on the primary screen, recomputed on every
        /// hooked message. For example, 1920 pixels over 1280 units gives 1.5.
        /// </summary>
        double douScreenScaleX;
        double douScreenScaleY;

        /// <summary>
        /// Cursor position in device-independent units, reused across WM_NCHITTEST messages.
        /// </summary>
        Point mousePoint =new Point();

        /// <summary>
        /// Order matters here. InitializeComponent must create the named controls before InitWindow
        /// touches them, and m_helpExeName must be set before InitWindow because OemProductSet and
        /// the title logic read it.
        /// </summary>
        public MainWindow(string mdbFileName, string helpExeTitle="")
        {
            InitializeComponent();

            m_mdbFileName = mdbFileName;
            m_helpExeName = helpExeTitle;

            InitWindow();

        }
        /// <summary>
        /// Both fields are overwritten by either constructor before InitWindow runs.
        /// </summary>
        public string m_mdbFileName = "ZwHelp.mdb";
        public string m_helpExeName = "ZALDELIX Help";

        /// <summary>
        /// Same as the other constructor, but stores the requested topic first, so strTopic is
        /// already set when InitWindow creates the view model, which receives this window.
        /// </summary>
        public MainWindow(string mdbFileName,string strTopic, string helpExeTitle="")
        {
            InitializeComponent();
            this.strTopic = strTopic;
            m_mdbFileName = mdbFileName;
            m_helpExeName = helpExeTitle;
           
            InitWindow();

        }


        /// <summary>
        /// Created in InitWindow and set as DataContext. It holds the file list, history and
        /// selection that the handlers here read and update.
        /// </summary>
        ViewModel _viewModel;

        private void InitWindow()
        {
            // Runs before the view model is created and before the title logic below, whose branch
            // depends on the same OEM file check.
            OemProductSet();

            _viewModel = new ViewModel(this);

            DataContext = _viewModel;

            // Registered with handledEventsToo true because ListBox marks left-button presses
            // handled while selecting, so a plain += handler would not run on item clicks. The
            // index list goes to OnIndexList_LeftClick and the other two lists to OnLeftClickList.
            HelpIndexList.AddHandler(ListBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnIndexList_LeftClick), true);

            HelpFavorList.AddHandler(ListBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnLeftClickList), true);

            ResultList.AddHandler(ListBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnLeftClickList), true);

            // Script errors in help pages are not shown as dialogs. The PreviewKeyDown handler
            // switches browser shortcuts on and off around F5.
            htmContent.ScriptErrorsSuppressed = true;
            htmContent.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(htmContent_PreviewKeyDown);

            // Zoom in and zoom out


            bInitWebBrowser = true;

            WebBrowserZoomInvoker.AddZoomInvoker(htmContent);

            bInitWebBrowser = false;

            // Without the OEM file, the title is chosen from the exe title argument. An empty
            // value gives the default help title; two product codes, compared ignoring case, get
            // their own resource titles; any other value gets the help suffix appended, so "Foo"
            // becomes "Foo" plus IDS_HELP_TITLE. With the file present, OemProductSet has already
            // set title and banner.
            if (File.Exists(System.Windows.Forms.Application.StartupPath + "\\" + App.m_Culture + "\\" + strOemFileName) != true)
            {
                if (m_helpExeName == String.Empty)
                    this.Title = HelpSystemResourceUtil.GetString("IDS_ZWCADHELP_TITLE");
                else if (string.Compare("ZWCADA", m_helpExeName, StringComparison.OrdinalIgnoreCase) == 0)
                    this.Title = HelpSystemResourceUtil.GetString("IDS_ZWCADAHELP_TITLE");
                else if (string.Compare("ZWCADM", m_helpExeName, StringComparison.OrdinalIgnoreCase) == 0)
                    this.Title = HelpSystemResourceUtil.GetString("IDS_ZWCADMHELP_TITLE");
                else
                    this.Title = m_helpExeName + HelpSystemResourceUtil.GetString("IDS_HELP_TITLE");

                ProductName.Text = HelpSystemResourceUtil.GetString("IDS_ZALDELIX_BANNER");
                CopyRight.Text = HelpSystemResourceUtil.GetString("IDS_ZALDELIX_COPTRIGHT");
            }

            // Tooltips, panel headers and context-menu headers are always taken from resource
            // strings, whether or not the OEM file exists.
            HomeButton.ToolTip = HelpSystemResourceUtil.GetString("IDS_HOME");
            BackButton.ToolTip = HelpSystemResourceUtil.GetString("IDS_BACK");
            ForwordButton.ToolTip = HelpSystemResourceUtil.GetString("IDS_FORWARD");
            AddFavoriteButton.ToolTip = HelpSystemResourceUtil.GetString("IDS_FAVORITE");
            PrintButton.ToolTip = HelpSystemResourceUtil.GetString("IDS_PRINT");


            ContentPanel.Header = HelpSystemResourceUtil.GetString("IDS_CONTENT");
            IndexPanel.Header = HelpSystemResourceUtil.GetString("IDS_INDEX");
            FavoritePanel.Header = HelpSystemResourceUtil.GetString("IDS_FAVORITE");
            ResultPanel.Header = HelpSystemResourceUtil.GetString("IDS_RESULT");

            MenuItemAddToFavorite.Header = HelpSystemResourceUtil.GetString("IDS_ADD_FAVORITE");
            MenuItemDelete.Header= HelpSystemResourceUtil.GetString("IDS_DELETE");
        }

        /// <summary>
        /// CurrentSelectItem is a dependency property so that assigning it raises
        /// OnCurrentSelectItenChanged, which expands the contents tree to the new topic. Handlers
        /// set it right after the view model's own CurrentSelectItem.
        /// </summary>
        public static readonly DependencyProperty CurrentSelectItemProperty =
            DependencyProperty.Register("CurrentSelectItem", typeof(TreeViewModel), typeof(MainWindow), new PropertyMetadata(OnCurrentSelectItenChanged));

        #region Simple

        public TreeViewModel CurrentSelectItem
        {
            get
            {
                return (TreeViewModel)GetValue(CurrentSelectItemProperty);
            }
            set
            {
                SetValue(CurrentSelectItemProperty, value);
            }
        }
        #endregion


        #region bring popup window in front of zaldelix
        // Bring popup window in front of zaldelix
        private void BringWindowToFront(Window window)
        {
            // Attaching the input of the thread that owns the current foreground window to this
            // window's thread lets the window be raised even when another process holds the
            // foreground. Setting Topmost on and then off brings the window to the top of the
            // z-order without leaving it always on top. The threads are detached again afterwards.
            WindowInteropHelper helper = new WindowInteropHelper(window);
            var foreThreadId = NativeMethods.GetWindowThreadProcessId(helper.Handle, IntPtr.Zero);
            var currentForeWindow = NativeMethods.GetForegroundWindow();
            var currentForeThreadId = NativeMethods.GetWindowThreadProcessId(currentForeWindow, IntPtr.Zero);

            NativeMethods.AttachThreadInput(currentForeThreadId, foreThreadId, true);
            window.Topmost = true;
            window.Topmost = false;
            NativeMethods.AttachThreadInput(currentForeThreadId, foreThreadId, false);
        }
        #endregion

        /// <summary>
        /// Runs once the window handle exists. After the frame and system menu are stripped, edge
        /// resizing comes from the hit-test codes that WndProc returns.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Get this window's handle
            IntPtr hwnd = new WindowInteropHelper(this).Handle;

            // Remove the border, system menu and sizing frame from the window style.
            int style = NativeMethods.GetWindowLong(hwnd, GWL_STYLE);
            NativeMethods.SetWindowLong(hwnd, GWL_STYLE, style & ~WS_BORDER & ~(WS_SYSMENU | WS_THICKFRAME) & ~WS_THICKFRAME);

            BringWindowToFront(this);
        }


        /// <summary>
        /// Hooks WndProc into the window's HwndSource so that WM_NCHITTEST and the single-instance
        /// message reach it. The source only exists from this point on.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }

        protected virtual IntPtr WndProc(IntPtr hwnd, int msg,
                                         IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Refreshed on every message. With a scale of 1.5, a cursor at physical x 300 becomes
            // 200 units, which is comparable with Left, Top, ActualWidth and ActualHeight.
            douScreenScaleX = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / SystemParameters.PrimaryScreenWidth;
            douScreenScaleY = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / SystemParameters.PrimaryScreenHeight;

            // Screen holding the window. Its working area decides below whether the window already
            // fills it.
            System.Windows.Forms.Screen sc = System.Windows.Forms.Screen.FromHandle(hwnd);

            if (msg == WM_NCHITTEST)
            {

                mousePoint.X = System.Windows.Forms.Control.MousePosition.X / douScreenScaleX;
                mousePoint.Y = System.Windows.Forms.Control.MousePosition.Y / douScreenScaleY;

                // When the window is at least as tall and as wide as its screen's working area,
                // measured in units, no resize zone is reported and default processing decides.
                if (this.Height >= sc.WorkingArea.Height / douScreenScaleY && this.Width >= sc.WorkingArea.Width / douScreenScaleX)
                    {
                        handled = false;
                        return IntPtr.Zero;
                    }
                    
                
 
                // Corners use the wider cornerSize band (8 units) and are checked before the edges
                // (borderThickness, 4 units), so a point near a corner resolves to the corner. The
                // top-left and top-right corners return zero with handled false, so they give no
                // resize.
                if (mousePoint.Y- this.Top <= cornerSize
                    && mousePoint.X - this.Left <= cornerSize)
                {
                    handled = false;
                    return IntPtr.Zero;
                }
                else if ((this.ActualHeight + this.Top - mousePoint.Y <= cornerSize)
                    && mousePoint.X - this.Left <= cornerSize)
                {
                    handled = true;
                    return (IntPtr)HitTest.HTBOTTOMLEFT;
                }
                else if (mousePoint.Y- this.Top <= cornerSize
                    && (this.ActualWidth + this.Left - mousePoint.X <= cornerSize))
                {
                    handled = false;
                    return IntPtr.Zero;
                }
                else if ((this.ActualWidth + this.Left - mousePoint.X <= cornerSize)
                    && this.ActualHeight + this.Top - mousePoint.Y <= cornerSize)
                {
                    handled = true;
                    return (IntPtr)HitTest.HTBOTTOMRIGHT;
                }
                else if (mousePoint.X - this.Left <= borderThickness)
                {
                    // Edge tests come after the corner tests. Example: with Left 100, ActualWidth
                    // 800 and the cursor at x 897, away from top and bottom, 897 - 100 = 797 is
                    // over 4. But 800 + 100 - 897 = 3 is within 4, so HTRIGHT is returned.
                    handled = true;
                    return (IntPtr)HitTest.HTLEFT;
                }
                else if (this.ActualWidth + this.Left - mousePoint.X <= borderThickness)
                {
                    handled = true;
                    return (IntPtr)HitTest.HTRIGHT;
                }
                else if (mousePoint.Y - this.Top <= borderThickness)
                {
                    handled = false;
                    return (IntPtr)HitTest.HTTOP;
                }
                else if (this.ActualHeight + this.Top - mousePoint.Y <= borderThickness)
                {
                    handled = true;
                    return (IntPtr)HitTest.HTBOTTOM;
                }
                else
                {
                    // Outside every zone the message is left unhandled, so normal client-area
                    // processing continues.
                    handled = false;
                    return IntPtr.Zero;
                }
            }
            if (msg == OneInstance.WmShowfirstinstance)
            {
                // The single-instance message reads the topic arguments again from the temp file,
                // restores a minimized window, then raises and activates it.
                RedirectTreeTopic();
                if (HelpUI.WindowState == WindowState.Minimized)
                {
                    HelpUI.WindowState = WindowState.Normal;
                }
                BringWindowToFront(HelpUI);
                HelpUI.Activate();
                handled = true;
            }

            return IntPtr.Zero;
        }

        private void OemProductSet()
        {
            // Each key is read into one 1024-character buffer. A missing or empty key returns 0
            // and leaves the current text as is; the value "NULL", in any letter case, blanks the
            // field. For example, ProductTitle=NULL gives an empty title, while ProductTitle=My
            // Help sets that title. Without the file, only the window title is set, from the exe
            // title argument.
            string oemFileName = System.Windows.Forms.Application.StartupPath + "\\" + App.m_Culture + "\\" + strOemFileName;
            if (File.Exists(oemFileName))
            {
                StringBuilder tmpStr = new StringBuilder(1024);
                string productStr;
                if (NativeMethods.GetPrivateProfileString("Product", "ProductTitle", "", tmpStr, 1024, oemFileName) > 0)
                {
                    productStr = tmpStr.ToString();
                    if (string.Compare(productStr, "NULL", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        this.HelpUI.Title = productStr;
                    }
                    else
                        this.HelpUI.Title = "";
                }

               if (NativeMethods.GetPrivateProfileString("Product", "ProductName", "", tmpStr, 1024, oemFileName) > 0)
                {
                    productStr = tmpStr.ToString();
                    if (string.Compare(productStr, "NULL", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        ProductName.Text = productStr;
                    }
                    else
                        ProductName.Text = "";
                }

                productStr = null;
                if (NativeMethods.GetPrivateProfileString("Product", "CopyRight", "", tmpStr, 1024, oemFileName) > 0)
                {
                    productStr = tmpStr.ToString();
                    if (string.Compare(productStr, "NULL", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        CopyRight.Text = productStr;
                    }
                    else
                        CopyRight.Text = "";
                }

                // TitleLogo is a file name relative to the culture folder; for example, logo.png
                // resolves to StartupPath\<culture>\logo.png. The image is used only if that file
                // exists.
                if (NativeMethods.GetPrivateProfileString("Images", "TitleLogo", "", tmpStr, 1024, oemFileName) > 0)
                {
                    productStr = tmpStr.ToString();
                    var logoPath = System.Windows.Forms.Application.StartupPath + "\\" + App.m_Culture + "\\" + productStr;
                    if (File.Exists(logoPath))
                    {
                        BitmapImage logoImage = new BitmapImage(new Uri(logoPath, UriKind.Absolute));
                        TitleLogo.Source = logoImage;
                    }
                }

            }
            else
            {
                if (string.IsNullOrEmpty(m_helpExeName))
                    this.Title = HelpSystemResourceUtil.GetString("IDS_ZWCADHELP_TITLE");
                else
                {
                    if (string.Compare("ZWCADA", m_helpExeName, StringComparison.OrdinalIgnoreCase) == 0)
                        this.Title = HelpSystemResourceUtil.GetString("IDS_ZWCADAHELP_TITLE");
                    else if (string.Compare("ZWCADM", m_helpExeName, StringComparison.OrdinalIgnoreCase) == 0)
                        this.Title = HelpSystemResourceUtil.GetString("IDS_ZWCADMHELP_TITLE");
                    else
                        this.Title = m_helpExeName + HelpSystemResourceUtil.GetString("IDS_HELP_TITLE");
                   
                }
            }
        }



     private void RedirectTreeTopic()
        {
            // Reads key=value lines from an argument file in the TEMP folder. For each line whose
            // key is "topic" in any case, the text after the first '=' becomes strTopic and the
            // view model expands to it, so "topic=a=b" yields "a=b" and a later topic line wins.
            // Lines without '=' are skipped. The file is deleted after reading, so the next show
            // message does not apply the same arguments again.
            string arg_fileName = System.Environment.GetEnvironmentVariable("TEMP") + "\\zwhelpargs.txt";
            if (File.Exists(arg_fileName))
            {
                StreamReader sr = new StreamReader(arg_fileName);
                string inputString;
                string tmpString = null;
                while ((inputString = sr.ReadLine()) != null)
                {
                    int tmpIndex = inputString.IndexOf("=");
                    if (tmpIndex != -1)
                    { 
                        tmpString = inputString.Substring(0, tmpIndex);
                        if (string.Compare("topic", tmpString, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            this.strTopic = inputString.Substring(tmpIndex + 1, inputString.Length - tmpIndex - 1);
                            _viewModel.ExpandToTopic();
                        }
                    }
                }
                sr.Close();
                File.Delete(arg_fileName);
            }

        }

        private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // Selects the first index entry whose FileName starts with the typed text, ignoring
            // case, then stops. An empty box matches the first entry, since every string starts
            // with the empty string; no match leaves the selection unchanged.
            string strSearchString = (sender as TextBox).Text;
            foreach (TreeViewModel item in HelpIndexList.ItemsSource)
            {
                if (item.FileName.StartsWith(strSearchString, StringComparison.OrdinalIgnoreCase))
                {
                    HelpIndexList.SelectedItem = item;
                    
                    // The ScrollViewer is taken two levels below the ListBox in its visual tree,
                    // so this depends on the list's template. The selected index is passed as the
                    // offset, which lines up with items when the list scrolls by item.
                    var scrollViewer = (ScrollViewer)VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(HelpIndexList, 0), 0);

                    //Value是要滚动到的位置，
                    scrollViewer.ScrollToVerticalOffset(HelpIndexList.SelectedIndex);
                    return;
                }
            }
           
        }

        private void OnClick_PrintButton(object sender, RoutedEventArgs e)
        {
            // Builds a WinForms context menu whose Print and Print Preview items share
            // PrintMenuItem_Click. It is shown at the button's top-left corner in screen
            // coordinates, moved 32 pixels down so it opens below the button.
            System.Windows.Forms.ContextMenuStrip printMenu = new System.Windows.Forms.ContextMenuStrip();
            printMenu.Items.Add(HelpSystemResourceUtil.GetString("IDS_PRINT"), null, PrintMenuItem_Click);
            printMenu.Items.Add(HelpSystemResourceUtil.GetString("IDS_PRINT_PREVIEW"), null, PrintMenuItem_Click);


            Window window = Window.GetWindow(PrintButton);
            GeneralTransform generalTransform = PrintButton.TransformToAncestor(window);
            Point tranPoint = generalTransform.Transform(new Point(0, 0));
            Point point = HelpUI.PointToScreen(tranPoint);
            printMenu.Show((int)point.X, (int)point.Y + 32);
        }

        private void PrintMenuItem_Click(object sender, EventArgs e)
        {
            (sender as System.Windows.Forms.ToolStripMenuItem).Checked = true;
            System.Windows.Forms.ToolStripMenuItem selItem = sender as System.Windows.Forms.ToolStripMenuItem;
            // Tells the two items apart by comparing the clicked text, ignoring case, with the
            // same resource strings used to build them, then opens the browser's print or
            // print-preview dialog.
            if (string.Compare(selItem.Text, HelpSystemResourceUtil.GetString("IDS_PRINT"), StringComparison.OrdinalIgnoreCase) == 0)
            {
                htmContent.ShowPrintDialog();
            }
            if (string.Compare(selItem.Text, HelpSystemResourceUtil.GetString("IDS_PRINT_PREVIEW"), StringComparison.OrdinalIgnoreCase) == 0)
            {
                htmContent.ShowPrintPreviewDialog();
            }
        }
        private void OnClick_HomeButton(object sender, RoutedEventArgs e)
        {
            // Switches to the contents view, then selects and expands the first tree node. If that
            // node's container has not been generated yet, ContainerFromIndex returns null and
            // nothing else happens. Selecting the node also raises OnSelectTreeItemChanged.
            _viewModel.IsShowContent = true;
            TreeViewItem homeItem = (TreeViewItem)HelpFileTree.ItemContainerGenerator.ContainerFromIndex(0);
            if (homeItem != null)
            {
                homeItem.IsSelected = true;
                homeItem.IsExpanded = true;
                HelpFileTree.Focus();
                ShowHtmContent(HelpFileTree.SelectedItem as TreeViewModel);
            }
        }

        public void ShowHtmContent(TreeViewModel item)
        {

            // Loads the topic's HTML from the database through the view model as DocumentText, so
            // the page has no file URL of its own. The topic is then appended to the history,
            // whose current entry htmContent_Navigating_1 uses to resolve relative links.
            string htmlText = _viewModel.ReadHtmlFromDB(item);
            htmContent.DocumentText = htmlText;
            htmContent.Update();

            _viewModel.AddHistoryList(item);
        }
        private void OnSelectIndexItem(TreeViewModel selectItem)
        {
            List<TreeViewModel> findList;                  //遍历查找后的序列
            // Entries with id DummyID open a menu of every file that shares their FileName. Other
            // entries are shown only when they have a FilePath, after both selection properties
            // are updated so the tree follows. A null item does nothing.
            if (selectItem != null && selectItem.id == DummyID)
            {
                findList = _viewModel.AllFileList.FindAll(FindItem => FindItem.FileName == selectItem.FileName);
                if (findList != null)
                {
                    showMenu(findList);
                    return;
                }
            }
            else
            {
                string tmpPath = null;

                if (selectItem != null)
                {
                    tmpPath = selectItem.FilePath;
                }
                if (tmpPath != null)
                {
                    _viewModel.CurrentSelectItem = selectItem;
                     CurrentSelectItem = selectItem; 
                    this.ShowHtmContent(selectItem);
                 }
            }

        }

        private void showMenu(List<TreeViewModel> ShowList)
        {
            // Builds a fresh ContextMenu on the index list with one MenuItemModel per matching
            // topic. When an entry has no Title, the title is fetched from the database. Each
            // label is the title plus the Position of the nearest ancestor that has one, found by
            // walking ParentId links until a Position, a root (ParentId 0) or a missing parent
            // stops the walk.
            var NewContextMenu = new ContextMenu();

            HelpIndexList.ContextMenu = NewContextMenu;
            MenuList.Clear();

            string titleString = null;
            foreach (var item in ShowList)
            {
                var menuItemModel = new MenuItemModel();  //辅助显示用后台模型
                var tmpItem = new TreeViewModel();
                if (item.Title == null)
                {
                    if (item.FilePath != null)
                    {
                        tmpItem = _viewModel.GetFileInfoFromDB(item);
                        titleString = tmpItem.Title;
                        menuItemModel.FilePath = tmpItem.FilePath;
                    }
                }
                else
                {
                    titleString = item.Title;
                    menuItemModel.FilePath = item.FilePath;
                    tmpItem = item;
                }
                TreeViewModel posModel;
                // Example: a topic whose parent 5 has no Position, and whose grandparent 2 has
                // Position "Drawing". The first step finds 5 and continues; the second finds 2 and
                // stops, giving "Title - - Drawing".
                do
                {
                    posModel = _viewModel.AllFileList.Find(pItem => pItem.id == tmpItem.ParentId);
                    tmpItem = posModel;
                }
                while (posModel != null && posModel.Position == null && posModel.ParentId != 0);
                if (posModel != null)
                {
                    if (posModel.Position != null)
                    {
                        menuItemModel.FileDisplayName = titleString + " - - " + posModel.Position;
                    }
                    else
                    {
                        menuItemModel.FileDisplayName = titleString + " - - " + posModel.Position;
                    }
                }
                menuItemModel.Id = item.id;
                MenuList.Add(menuItemModel);
            }

            NewContextMenu.ItemsSource = MenuList;
            NewContextMenu.DisplayMemberPath = "FileDisplayName";
            // Anchors the menu just below the container of the currently selected index row.
            HelpIndexList.ContextMenu.PlacementTarget = HelpIndexList.ItemContainerGenerator.ContainerFromIndex(HelpIndexList.SelectedIndex) as ListBoxItem;
            HelpIndexList.ContextMenu.Placement = PlacementMode.Bottom;
            HelpIndexList.ContextMenu.IsOpen = true;


            // Handlers are attached after IsOpen is set, because the menu's item containers are
            // generated when it is displayed. handledEventsToo is true so the click still arrives
            // if a control has already marked it handled.
            int nMenuItemCount = MenuList.Count;
            for (int menuItemIdx = 0; menuItemIdx < nMenuItemCount; menuItemIdx++)
            {
                (NewContextMenu.ItemContainerGenerator.ContainerFromIndex(menuItemIdx) as MenuItem).AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(MenuItem_Click), true);
            }
        }
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // A generated MenuItem's Header is the bound MenuItemModel, so its Id leads back to
            // the topic in AllFileList. The page is shown only if the model has a FilePath, and
            // then the menu is closed.
            var item = sender as MenuItem;

            var menuItemModel = item.Header as MenuItemModel;

            var selectContent = _viewModel.AllFileList.Find(pItem => pItem.id == menuItemModel.Id);
            if (selectContent != null)
            {
                _viewModel.CurrentSelectItem = selectContent;

                CurrentSelectItem = selectContent;
                
            }

            if (menuItemModel != null && menuItemModel.FilePath != null)
            {
                ShowHtmContent(selectContent);
            }

            HelpIndexList.ContextMenu.IsOpen = false;
        }

        private void OnSelectTreeItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Keeps the view model and the dependency property in step with the tree. Nodes whose
            // FilePath is null or empty are only selected, not displayed.
            _viewModel.CurrentSelectItem = (e.NewValue as TreeViewModel);
            CurrentSelectItem = e.NewValue as TreeViewModel;
            var tmpFilePath = (e.NewValue as TreeViewModel).FilePath;
            if (tmpFilePath!=null && tmpFilePath!="")
            {
                ShowHtmContent(_viewModel.CurrentSelectItem);
            }
            return;

        }


        private void OnIndexList_LeftClick(object sender, MouseButtonEventArgs e)
        {
            // Reads the list from e.Source and passes its selected entry on; a click that leaves
            // nothing selected is ignored.
            ListBox indexList = (e.Source as ListBox);
            TreeViewModel selectItem = indexList.SelectedItem as TreeViewModel;
            if (selectItem != null)
            {
                OnSelectIndexItem(selectItem);
            }
            return;
        }

     
        private void SelectItemChanged(object sender, SelectionChangedEventArgs e)
        {
            // Lists with one item or none are skipped here. Clicking an already selected single
            // item raises no SelectionChanged, so OnLeftClickList handles that case on the mouse
            // press instead. Items without a FilePath are ignored.
            if ((sender as ListBox).Items.Count <= 1)
                return;
            var selectItem = (sender as ListBox).SelectedItem as TreeViewModel;
            if (selectItem != null && selectItem.FilePath != null)
            {
                try
                {
                    ShowHtmContent(selectItem);
                    _viewModel.CurrentSelectItem = selectItem;
                    CurrentSelectItem = selectItem;
                }
                catch
                {
                    throw;
                }
            }
        }

        private void OnPressEnterKey(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            { 
                // Return in the search box runs the view model's SearchCommand with a null
                // parameter.
                _viewModel.SearchCommand.Execute(null);
            }
                
        }

        private void OnIndexSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The selected index entry is replaced by the first AllFileList entry with the same
            // FileName, so a DummyID keyword resolves to its first topic. That topic is shown only
            // if it has a FilePath.
            var selectItem = (sender as ListBox).SelectedItem as TreeViewModel;
            try
            {
                if (selectItem != null)
                {
                    var findList = _viewModel.AllFileList.FindAll(FindItem => FindItem.FileName == selectItem.FileName);
                    if (findList != null)
                    {
                        selectItem = findList.First();                    }
                }
                    if (selectItem?.FilePath!=null)
                    {
                        _viewModel.CurrentSelectItem=selectItem;

                    CurrentSelectItem = selectItem;
                        ShowHtmContent(selectItem);
                    }
                
            }
            catch
            {
                throw;
            }
        }

        private void OnIndexListPressKey(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return on the index list acts like a left click on the selected entry, including
                // the keyword menu.
                OnSelectIndexItem(HelpIndexList.SelectedItem as TreeViewModel);
            }
        }

        private void HelpIndexList_Initialized(object sender, EventArgs e)
        {
            // The index list starts with no context menu; showMenu assigns one only when a keyword
            // entry is chosen.
            HelpIndexList.ContextMenu = null;
        }
        #region "Html内容区的跳转"

        private void htmContent_Navigating_1(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            // Intercepts link navigation in pages loaded by ShowHtmContent and maps each target
            // onto a topic in AllFileList. Setup navigations, about:blank (which loading
            // DocumentText produces) and targets with an empty path are ignored.
            if (bInitWebBrowser == true)
                return;
            Uri uri = e.Url;
            string strUrl = uri.ToString();
            string localPath = null;

            if (htmContent.DocumentText == null)
                return;
            if (string.Compare(strUrl, "about:blank", StringComparison.OrdinalIgnoreCase) == 0)
                return;
            else
            {
                localPath = uri.LocalPath;
                if (localPath == "" || string.Compare(localPath, "blank", StringComparison.OrdinalIgnoreCase)==0)
                    return;
                // A path that starts with "blank" loses those five letters, so "blanktopic.htm"
                // becomes "topic.htm"; the bare "blank" has already returned above.
                if (localPath.StartsWith("blank", StringComparison.OrdinalIgnoreCase))
                {
                    if (string.Compare(localPath, "blank", StringComparison.OrdinalIgnoreCase) != 0)
                        localPath = localPath.Substring(5, localPath.Length - 5);
                }
                strFragment = uri.Fragment.Replace("%20", " ");
                if (localPath.IndexOf("/") == -1)
                {
                    
                    var strLastFilePath = _viewModel.HistoryList[_viewModel.NcurrrentIndex].FilePath;
                    if (strLastFilePath.LastIndexOf("\\") != -1)
                    {
                        strLastFilePath = strLastFilePath.Substring(0, strLastFilePath.LastIndexOf("\\"));
                        strLastFilePath = strLastFilePath + "\\" + localPath;

                        strLastFilePath = strLastFilePath.Replace("file:///" + _viewModel.HelpOriginPath + "\\", "");
                        localPath = strLastFilePath;
                    }

                }
                
                // Slashes become backslashes, then "..\" is removed before ".\". The other order
                // would turn "..\a.htm" into ".a.htm". For example, "../cmds/arc.htm" ends up as
                // "cmds\arc.htm".
                localPath = localPath.Replace("/", "\\");
                localPath = localPath.Replace("..\\", "");
                localPath = localPath.Replace(".\\", "");

                // The first file whose FilePath contains the result, both compared in lower case,
                // is selected and shown. If no file matches, nothing is changed here.
                TreeViewModel searchItem = _viewModel.AllFileList.Find(FindItem => (FindItem.FilePath == null) == false && FindItem.FilePath.ToLower().Contains(localPath.ToLower()));
                if (searchItem != null)
                {

                    _viewModel.CurrentSelectItem = searchItem;

                    CurrentSelectItem = searchItem;

                    ShowHtmContent(searchItem);

                }
            }
        }
        #endregion
        private void htmContent_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            // Browser shortcuts are turned off while F5 is the key being pressed, so the control's
            // own refresh does not run on the loaded page. They are turned back on for any other
            // key.
            if (e.KeyCode == System.Windows.Forms.Keys.F5)
            {
                this.htmContent.WebBrowserShortcutsEnabled = false;
            }
            else
            {
                this.htmContent.WebBrowserShortcutsEnabled = true;
            }
        }

        private void OnLeftClickList(object sender, MouseButtonEventArgs e)
        {
            // Acts only on lists holding exactly one entry, where a repeated click raises no
            // SelectionChanged. That entry is shown if it has a FilePath; longer lists are left to
            // SelectItemChanged.
            if ((sender as ListBox).Items.Count ==1)
            {
                var selectItem = (sender as ListBox).SelectedItem as TreeViewModel;
                try
                {
                    if (selectItem!=null && selectItem.FilePath!=null)
                    { 
                        ShowHtmContent(selectItem);
                        _viewModel.CurrentSelectItem = selectItem;

                        CurrentSelectItem = selectItem;

                    }
                }
                catch
                {
                    throw;
                }
            }
        }

        private void OnDocumentComplete(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            // When the Results tab is active and the search box has text, each whole-word match in
            // the page body is wrapped in a highlighted span through an mshtml text range. Pastes
            // that fail are skipped.
            if (ResultPanel.IsSelected == true && SearchContent.Text.Trim() != "")
            {
                string findString = SearchContent.Text.Trim();
                string highlightStart = "<span style='background-color:#0c7de1;color:white'>";
                string highlightEnd = "</span>";
                IHTMLDocument2 doc = (mshtml.IHTMLDocument2)htmContent.Document.DomDocument;// 把document文档传到mshtml接口
                IHTMLTxtRange range = ((mshtml.IHTMLBodyElement)doc.body).createTextRange();

                // findText with a positive count searches forward. collapse(false) moves the range
                // to the end of the current match, so the next search starts after it instead of
                // finding the same text again.
                while (range.findText(findString, 1, (int)FindOptionFlags.Whole_Words))
                {
                    try
                    {
                        range.pasteHTML(highlightStart + range.text + highlightEnd);
                    }
                    catch
                    {
                    }
                    range.collapse(false);
                }
            }

            //完成跳转
            if (strFragment != ""&&strFragment!=null)
            {
                // A fragment left by htmContent_Navigating_1 is honoured by clicking the anchor
                // whose href equals the page URL plus the fragment, for example "about:blank" plus
                // "#Options". strFragment is then cleared so later loads do not jump again.
                System.Windows.Forms.HtmlElementCollection links = htmContent.Document.GetElementsByTagName("a");
                foreach (System.Windows.Forms.HtmlElement link in links)
                {
                    if (link.GetAttribute("href") == htmContent.Url.OriginalString + strFragment)
                    {
                        link.InvokeMember("click");
                        strFragment = null;
                    }
                }
            }
        }


        private static void OnCurrentSelectItenChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Runs when CurrentSelectItem changes, but only while the tree is visible;
            // HelpFileTree_VisibleChanged repeats the same walk when the tree becomes visible
            // again. The work is queued at Loaded priority so that bindings and layout have
            // produced the tree's item containers first. It is skipped when the tree already shows
            // a topic with the same id.
            var mw = (MainWindow)obj;
            if (mw.HelpFileTree.IsVisible )
            {
                mw.HelpUI.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new ThreadStart(() =>
                {

                    TreeViewModel currentItem = args.NewValue as TreeViewModel;
                    if (currentItem != null && currentItem.id != (mw.HelpFileTree.SelectedItem as TreeViewModel)?.id)
                    {
                        //从当前节点往上层查找
                        var arrayItems = new List<TreeViewModel>();
                        // arrayItems lists the topic first and its ancestors after it, ending at
                        // the root (ParentId 0). For example, topic 42 under 7 under root 1 gives
                        // [42, 7, 1].
                        var tmpModel = currentItem;
                        var findElement = mw._viewModel.AllFileList.Find(pItem => pItem.id == tmpModel.id);
                        arrayItems.Add(findElement);
                        while (tmpModel.ParentId != 0)
                        {
                            findElement = mw._viewModel.AllFileList.Find(pItem => pItem.id == tmpModel.ParentId);
                            arrayItems.Add(findElement);
                            tmpModel = findElement;
                        }

                        var tmpTreeItem = (TreeViewItem)mw.HelpFileTree.ItemContainerGenerator.ContainerFromIndex(0);


                        if (arrayItems.Count != 0)
                        {
                            // The walk goes from the root down. The root's container comes from
                            // the tree, and each lower container from its parent container's
                            // generator. Intermediate nodes are expanded and laid out so their
                            // children's containers exist before the next lookup, and the last
                            // entry (i == 0) is selected. With [42, 7, 1], node 1 expands, 7
                            // expands and 42 is selected. A missing container leaves later steps
                            // without a parent, so those lookups are skipped.
                            for (int i = arrayItems.Count - 1; i >= 0; i--)
                            {
                                if (arrayItems[i] != null)
                                {
                                    if (arrayItems[i].ParentId == 0)
                                    {
                                        tmpTreeItem = mw.HelpFileTree.ItemContainerGenerator.ContainerFromItem(arrayItems[i]) as TreeViewItem;
                                    }
                                    else if (tmpTreeItem != null)
                                    {
                                        tmpTreeItem = tmpTreeItem.ItemContainerGenerator.ContainerFromItem(arrayItems[i]) as TreeViewItem;
                                    }
                                }

                                if (tmpTreeItem != null && tmpTreeItem.HasItems)
                                {
                                    if (i != 0)
                                    {
                                        tmpTreeItem.IsExpanded = true;
                                        tmpTreeItem.BringIntoView();
                                        tmpTreeItem.UpdateLayout();
                                    }
                                    else
                                    {
                                        tmpTreeItem.IsSelected = true;
                                        tmpTreeItem.BringIntoView();
                                    }
                                }
                                else if (tmpTreeItem != null && i == 0)
                                {
                                    tmpTreeItem.IsSelected = true;
                                    tmpTreeItem.BringIntoView();
                                }
                            }
                        }

                    }
                }));
            }
        }



        private void HelpFileTree_VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Counterpart of OnCurrentSelectItenChanged for when the tree becomes visible. It acts
            // only when both the view model's selection and the tree's selection are set and their
            // ids differ. Intermediate nodes are expanded without BringIntoView.
            if ((sender as TreeView).IsVisible)
            {

                HelpUI.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new ThreadStart(() =>
                {

                    if (_viewModel.CurrentSelectItem != null && (sender as TreeView).SelectedItem != null)
                    {
                        if (CurrentSelectItem.id != ((sender as TreeView).SelectedItem as TreeViewModel).id)
                        {
                            //从当前节点往上层查找
                            var arrayItems = new List<TreeViewModel>();
                            var tmpModel = CurrentSelectItem;
                            var findElement = _viewModel.AllFileList.Find(pItem => pItem.id == tmpModel.id);
                            arrayItems.Add(findElement);
                            while (tmpModel.ParentId != 0)
                            {
                                findElement = _viewModel.AllFileList.Find(pItem => pItem.id == tmpModel.ParentId);
                                arrayItems.Add(findElement);
                                tmpModel = findElement;
                            }

                            var tmpTreeItem = (TreeViewItem)HelpFileTree.ItemContainerGenerator.ContainerFromIndex(0);
                            if (arrayItems.Count != 0)
                            {
                                for (int i = arrayItems.Count - 1; i >= 0; i--)
                                {
                                    if (arrayItems[i] != null)
                                    {
                                        if (arrayItems[i].ParentId == 0)
                                        {
                                            tmpTreeItem = HelpFileTree.ItemContainerGenerator.ContainerFromItem(arrayItems[i]) as TreeViewItem;
                                        }
                                        else if (tmpTreeItem != null)
                                        {
                                            tmpTreeItem = tmpTreeItem.ItemContainerGenerator.ContainerFromItem(arrayItems[i]) as TreeViewItem;
                                        }
                                    }

                                    if (tmpTreeItem != null && tmpTreeItem.HasItems)
                                    {
                                        if (i != 0)
                                        {
                                            tmpTreeItem.IsExpanded = true;
                                            tmpTreeItem.UpdateLayout();
                                        }
                                        else
                                        {
                                            tmpTreeItem.IsSelected = true;
                                        }
                                    }
                                    else if (tmpTreeItem != null && i == 0)
                                    {
                                        tmpTreeItem.IsSelected = true;
                                        tmpTreeItem.BringIntoView();
                                    }

                                }
                            }
                        }
                    }
                }));
            }

        }


        private void OnHelpIndexList_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When the index list becomes visible, selects and scrolls to the entry whose id
            // matches the tree's selected topic, once bindings finish at Loaded priority. It acts
            // only when ItemsSource is a List<TreeViewModel>.
            var listView = sender as ListBox;
            if (listView != null)
            {
                if (listView.IsVisible)
                {
                    //viewmodel的数据绑定完成
                    HelpUI.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new ThreadStart(() =>
                    {
                        var listViewSource = listView.ItemsSource as List<TreeViewModel>;
                        if (listViewSource != null)
                        {
                            TreeViewModel findElement = listViewSource.Find(pItem => pItem.id == (HelpFileTree.SelectedItem as TreeViewModel)?.id);
                            if (findElement != null)
                            {
                                listView.SelectedItem = findElement;
                                listView.UpdateLayout();
                                var scrollViewer = (ScrollViewer)VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(listView, 0), 0);

                                //Value是要滚动到的位置，
                                scrollViewer.ScrollToVerticalOffset(listView.SelectedIndex);
                                
                            }
                              
                        }
                    }));
                }
            }
        }

        private void OnListView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same as the index version, for lists bound to an
            // ObservableCollection<TreeViewModel>. The items are copied into a List so they can be
            // searched with Find.
            var listView = sender as ListBox;
            if (listView != null)
            {
                if (listView.IsVisible)
                {
                    HelpUI.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new ThreadStart(() =>
                    {
                        var listViewSource = (listView.ItemsSource as ObservableCollection<TreeViewModel>).ToList<TreeViewModel>();
                        if (listViewSource != null)
                        {
                            TreeViewModel findElement = listViewSource.Find(pItem => pItem.id == (HelpFileTree.SelectedItem as TreeViewModel)?.id);
                            if (findElement != null)
                            {
                                listView.SelectedItem = findElement;
                                listView.UpdateLayout();

                                var scrollViewer = (ScrollViewer)VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(listView, 0), 0);

                                //Value是要滚动到的位置，
                                scrollViewer.ScrollToVerticalOffset(listView.SelectedIndex);
                               
                            }
                          
                        }
                    }));
                }
            }
        }

        private void HelpUI_Closed(object sender, EventArgs e)
        {
            // On close, deletes the temporary image folder that ImageHelper reports.
            var imageHelper = new ImageHelper();
            imageHelper.DeleteDir(imageHelper.HelpImageTempDir);
        }

    }
}
