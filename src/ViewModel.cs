/*
 * Drives a help viewer window: it reads the topic table of a Jet (.mdb) database into AllFileList,
 * builds the contents tree (Nodes) and the deduplicated index (IndexFileList) from that flat list,
 * and returns page HTML with script files, images and stylesheet links rewritten so the page can
 * be shown from the local help folder. The constructor picks the database and help folder from
 * root.m_mdbFileName and hooks the window's Loaded and Closing events, which select the requested
 * topic, load favourites from the IsFavorite column and later write them back. Full-text search
 * runs on a separate thread and hands each list change to the window's Dispatcher. Navigation
 * history is a list plus a current index shared by AddHistoryList and the back and forward
 * commands. An XML-driven tree loader and a database builder (CreateDatabase, AddData) fill the
 * same lists and table by a separate route.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Threading;
using System.Data.OleDb;
using System.Data;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Text.RegularExpressions;
using mshtml;
using System.Net;
using System.Xml;
using HelpSystem.Command;
using ADOX;
using MessageBox = System.Windows.Forms.MessageBox;



namespace HelpSystem
{
    /// <summary>
    /// Most setters compare the new value first and call OnPropertyChanged only on a real change.
    /// HelpOriginPath, HistoryList, NcurrrentIndex and FavoriteList assign without raising any
    /// notification, SearchText neither compares nor notifies, and SearchResultCount notifies on
    /// every assignment.
    /// </summary>
    internal class ViewModel : PropertyNotifyBase
    {

        #region private param
        //files
        private const string HelpListFileIndexFile = "ZALDELIXHelp.xml";
        /// <summary>
        /// Set as the id of each merged placeholder entry that RemoveDuplicateItem creates when
        /// several Index rows share a FileName; because the value is fixed, all such placeholders
        /// carry the same id and none matches a database row id.
        /// </summary>
        private const int DummyID = 100000;

        /// <summary>
        /// Flat list of every topic row, with parent links held in ParentId. Tree building, index
        /// building, topic lookup in ExpandToTopic and the XML loaders all read it or append to it,
        /// so its contents must be in place before getTrees or RemoveDuplicateItem runs.
        /// </summary>
        public List<TreeViewModel> AllFileList;
        /// <summary>
        /// Cache of script rows (file name plus full text). ReadJS fills it on the first
        /// ReadHtmlFromDB call, and ReadHtmlFromDB splices every entry into each page it returns.
        /// </summary>
        private List<OneFileContent> jsFiles;
        /// <summary>
        /// Counter from which GetSingleNodeInfo hands out ids in XML load order. It starts at 1, so
        /// 0 stays free as the parent id of top-level nodes, which is the value getTrees(0, ...)
        /// looks for.
        /// </summary>
        int nListIndex = 1;

        //search
        private string SearchedText;
        /// <summary>
        /// Checked in ReadHtmlFromDB: while it is false, each call after the first re-reads the
        /// contents of the cached scripts by file name, costing one query per script per page.
        /// </summary>
        private bool isReadjs = false;
        #endregion

        #region public param
        //files
        public List<TreeViewModel> Nodes
        {
            get
            {
                return m_Nodes;
            }
            set
            {
                if (m_Nodes != value)
                {
                    m_Nodes = value;
                    OnPropertyChanged("Nodes");
                }
            }
        }
        public string HelpOriginPath
        {
            get
            {
                return m_helpOriginPath;
            }
            set
            {
                if (m_helpOriginPath != value)
                {
                    m_helpOriginPath = value;
                }
            }
        }

        public List<TreeViewModel> HistoryList
        {
            get
            {
                return m_HistoryList;
            }
            set
            {
                if (m_HistoryList != value)
                {
                    m_HistoryList = value;
                }
            }
        }
        
        /// <summary>
        /// Index into HistoryList of the page now shown, or -1 while the history is empty.
        /// AddHistoryList and the back and forward commands change the backing field directly, so
        /// no change notification is raised for it.
        /// </summary>
        public int NcurrrentIndex
        {
            get
            {
                return nCurrentIndex;
            }
            set
            {
                if(nCurrentIndex!=value)
                {
                    nCurrentIndex = value;
                }
            }
        }
        //search
        public TreeViewModel CurrentSelectItem
        {
            get
            {
                return _currentSelectItem;
            }
            set
            {
                if (_currentSelectItem != value)
                {
                    _currentSelectItem = value;
                    OnPropertyChanged("CurrentSelectItem");

                }
            }
        }

        /// <summary>
        /// Kept in memory while the window is open: SearchFavoriteList refills it from rows whose
        /// IsFavorite is true, and UpdateFavorite writes its contents back to that column when the
        /// window closes.
        /// </summary>
        public ObservableCollection<TreeViewModel> FavoriteList
        {
            get
            {
                return m_FavoriteList;
            }
            set
            {
                if (m_FavoriteList != value)
                {
                    m_FavoriteList = value;

                }
            }
        }
        /// <summary>
        /// The search thread never touches this collection directly; every Clear and Add goes
        /// through Dispatcher.Invoke, because WPF expects a bound collection to be changed on the
        /// thread that owns the control.
        /// </summary>
        public ObservableCollection<TreeViewModel> SearchList
        {
            get
            {
                return m_SearchList;
            }
            set
            {
                if (m_SearchList != value)
                {
                    m_SearchList = value;
                    OnPropertyChanged("SearchList");
                }
            }
        }
        /// <summary>
        /// Built once in the constructor by RemoveDuplicateItem from the Index-category rows of
        /// AllFileList, so its entries are not the same objects as the contents tree for names that
        /// occur more than once.
        /// </summary>
        public List<TreeViewModel> IndexFileList
        {
            get
            {
                return m_IndexFileList;
            }
            set
            {
                if (m_IndexFileList != value)
                {
                    m_IndexFileList = value;
                    OnPropertyChanged("IndexFileList");
                }
            }
        }
        public string SearchResultMessage
        {
            get
            {
                return m_SearchResultMessage; 
            }
            set
            {
                if (m_SearchResultMessage != value)
                {

                    m_SearchResultMessage = value;
                    OnPropertyChanged("SearchResultMessage");
                }
            }
        }
        /// <summary>
        /// The search thread reads the backing field while it runs. SeachText refuses to start
        /// while it is an empty string, and the value is placed inside LIKE wildcards and a regular
        /// expression pattern.
        /// </summary>
        public string SearchText
        {
            get
            { 
                return m_SearchText;
            }
            set
            {
                m_SearchText = value;
            }
        }
        public string SearchResultCount
        {
            get
            {
                return m_SearchResultCount;
            }
            set
            {
                m_SearchResultCount = value;
                OnPropertyChanged("SearchResultCount");
            }
        }

        /// <summary>
        /// Hidden when a search starts and shown again, together with the formatted
        /// SearchResultCount, in the final dispatcher callback of SearchTextInAllFiles.
        /// </summary>
        public bool ShowSearchResultCount
        {
            set
            {
                if (m_ShowSearchResultCount != value)
                {
                    m_ShowSearchResultCount = value;
                    OnPropertyChanged("ShowSearchResultCount");
                }
            }
            get { return m_ShowSearchResultCount; }
        }
        /// <summary>
        /// Set true together with each new SearchResultMessage, both when a search starts and when
        /// it finds nothing, and false while results are listed.
        /// </summary>
        public bool IsSearching
        {
            get { return m_IsSearching; }
            set
            {
                if (m_IsSearching != value)
                {
                    m_IsSearching = value;
                    OnPropertyChanged("IsSearching");
                }
            }
        }

        /// <summary>
        /// False from the moment SeachText starts a search thread until that thread's final
        /// dispatcher callback sets it back to true.
        /// </summary>
        public bool IsSearchEnable
        {
            get
            {
                return m_IsSearchEnable; 
            }
            set
            {
                if (m_IsSearchEnable != value)
                {
                    m_IsSearchEnable = value;
                    OnPropertyChanged("IsSearchEnable");
                }
            }
        }




        public bool IsMenuSelecetd
        {
            get { return _isMenuSelecetd; }
            set
            {
                if (_isMenuSelecetd != value)
                {
                    _isMenuSelecetd = value;
                    OnPropertyChanged("IsMenuSelecetd");
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// IsShowContent, IsShowIndex, IsShowFavorite and IsShowSearchResult act as one selection:
        /// each Show...Command sets one of them true and the other three false, and
        /// AddFavoriteCommand does the same for favourites. Only IsShowContent starts out true.
        /// </summary>
        public bool IsShowIndex
        {
            get { return _isShowIndex; }
            set
            {
                if (_isShowIndex != value)
                {
                    _isShowIndex = value;
                    OnPropertyChanged("IsShowIndex");
                }
            }
        }

        public bool IsShowContent
        {
            get { return _isShowContent; }
            set
            {
                if (_isShowContent != value)
                {
                    _isShowContent = value;
                    OnPropertyChanged("IsShowContent");
                }
            }
        }

        public bool IsShowFavorite
        {
            get { return _isShowFavorite; }
            set
            {
                if (_isShowFavorite != value)
                {
                    _isShowFavorite = value;
                    OnPropertyChanged("IsShowFavorite");
                }
            }
        }
        public bool IsShowSearchResult
        {
            get { return _isShowSearchResult; }
            set
            {
                if (_isShowSearchResult != value)
                {
                    _isShowSearchResult = value;
                    OnPropertyChanged("IsShowSearchResult");
                }
            }
        }

        /// <summary>
        /// Cleared while the search thread is reading rows and set again in its final dispatcher
        /// callback.
        /// </summary>
        public bool IsEnableSearchList
        {
            get { return _isEnableSearchList; }
            set
            {
                if (_isEnableSearchList != value)
                {
                    _isEnableSearchList = value;
                    OnPropertyChanged("IsEnableSearchList");
                }
            }
        }
        #endregion
        //files
        #region onetime variable
        private List<TreeViewModel> m_Nodes;
        private string m_helpOriginPath;
        private List<TreeViewModel> m_HistoryList;
        /// <summary>
        /// Starts at -1 so that the first AddHistoryList call increments it to 0, pointing at the
        /// single entry in the list.
        /// </summary>
        private int nCurrentIndex = -1;
        #endregion
        #region database variable
        /// <summary>
        /// The leading backslash lets this default be appended to a folder path; the constructor
        /// overwrites it in both of its branches, so this default only lasts until construction
        /// ends.
        /// </summary>
        public string DatabaseName = "\\EvdeRa.mdb";
        public string DataTableName = "HelpFileList";
        public string ImageTableName = "ImageList";
        /// <summary>
        /// Maps an image reference, as listed in a page's ImagePath column, to either a file path
        /// returned by ImageHelper or a data URI. It lives as long as the view model, so each image
        /// is read from the database once and reused on later pages.
        /// </summary>
        Dictionary<string, string> DicImage = new Dictionary<string, string>();
        #endregion

        #region files

        private TreeViewModel _currentSelectItem;
        private ObservableCollection<TreeViewModel> m_FavoriteList;
        private ObservableCollection<TreeViewModel> m_SearchList;
        private List<TreeViewModel> m_IndexFileList;
        private string m_SearchResultMessage = "";
        private string m_SearchText = "";
        private string m_SearchResultCount = "";
        private bool m_ShowSearchResultCount = false;
        private bool m_IsSearching = false;
        private bool m_IsSearchEnable = true;
        //element bool
        private bool _isMenuSelecetd;
        private bool _isSelected;
        private bool _isExpanded;
        private bool _isShowIndex;
        private bool _isShowFavorite;
        private bool _isShowContent = true;
        private bool _isShowSearchResult;
        private bool _isEnableSearchList = true;
        private MainWindow root;//该控件所属Window实例

        //commands
        private RelayCommand _addFavoriteCommand;
        /// <summary>
        /// Each command below is created on the first read of its property and then reused, so
        /// bindings and code calling Execute share one instance.
        /// </summary>
        private RelayCommand _deletefromFavoritCommand;
        private RelayCommand _showContentCommand;
        private RelayCommand _showIndexCommand;
        private RelayCommand _showFavoriteCommand;
        private RelayCommand _showSearchResultCommand;
        private RelayCommand _goBackCommand;
        private RelayCommand _goFowardCommand;
        private RelayCommand _searchCommand;



        
        #region
        //文件列表初始化函数
        public ViewModel(MainWindow root)
        {
            // The window is kept for the rest of the object's life: tree lookups, list focus, page
            // display and every Dispatcher call go through it.
            this.root = root;               
            m_Nodes = new List<TreeViewModel>();
            _currentSelectItem = new TreeViewModel();
            m_FavoriteList = new ObservableCollection<TreeViewModel>();
            m_IndexFileList = new List<TreeViewModel>();
            AllFileList = new List<TreeViewModel>();
            m_HistoryList = new List<TreeViewModel>();
            m_SearchList = new ObservableCollection<TreeViewModel>();
            jsFiles = new List<OneFileContent>();
            //databse
            if(File.Exists(root.m_mdbFileName))
            {
                // When m_mdbFileName names an existing file it is used as the database and its
                // folder becomes the help root for every path built later.
                DatabaseName = root.m_mdbFileName;
                HelpOriginPath = Path.GetDirectoryName(root.m_mdbFileName);
            }
            else
            {
            // Otherwise m_mdbFileName is taken as a name under <startup folder>\<culture>\Help;
            // for example StartupPath C:\App and culture en-US give the help root
            // C:\App\en-US\Help, and the database C:\App\en-US\Help\ followed by that name.
            HelpOriginPath = System.Windows.Forms.Application.StartupPath + "\\" + App.m_Culture + "\\Help";
            DatabaseName = HelpOriginPath + "\\" + root.m_mdbFileName;
            }
            // Assigned through the field, so no change notification is raised for the initial
            // message.
            m_SearchResultMessage = null;

            // Must run before getTrees and RemoveDuplicateItem, since both read AllFileList. Its
            // conn.Open lies outside its try block, so a database that cannot be opened throws out
            // of the constructor.
            GetFileListFromDB();
            // Rows whose ParentID is 0 become the top level of the tree, and every other row hangs
            // under the row whose id equals its ParentID.
            m_Nodes = getTrees(0, AllFileList);
            // Closing saves the favourites through UpdateFavorite; Loaded selects the requested
            // topic and reloads the favourites.
            this.root.HelpUI.Closing += new System.ComponentModel.CancelEventHandler(HelpUI_Closing);
            this.root.HelpUI.Loaded += new RoutedEventHandler(HelpUI_Loaded);
            // Goes through the property setter, so bound controls are told the index list has
            // changed.
            IndexFileList = RemoveDuplicateItem(AllFileList);
        }

        /// <summary>
        /// Depth-first search for the container of itemToFind below parentItem. Each level is
        /// expanded and UpdateLayout forced first, because a TreeViewItem creates its child
        /// containers only once it is expanded and laid out, and ContainerFromItem returns null
        /// before that. Branches where nothing is found are collapsed again on the way back, so
        /// only the path leading to the hit stays open.
        /// </summary>
        private TreeViewItem GetItemFromHelpTree(TreeViewItem parentItem, TreeViewModel itemToFind)
        {
            TreeViewItem item = null;
            // Expanding every visited level makes the cost grow with the size of the searched
            // subtree, since each level lays out its children before it is checked.
            parentItem.IsExpanded = true;
            parentItem.UpdateLayout();
            item = parentItem.ItemContainerGenerator.ContainerFromItem(itemToFind) as TreeViewItem;
            if (item != null)
            {
                return item;
            }
            else
            {
                TreeViewItem nItem;
                for (int i = 0; i < parentItem.Items.Count; i++)
                {
                    nItem = parentItem.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                    if (nItem != null)
                    {
                        item = GetItemFromHelpTree(nItem, itemToFind);
                        if (item != null)
                            break;
                    }
                }
            }
            // A branch that did not contain the item is collapsed again, undoing the expansion
            // done at the top of this call.
            if (item == null && parentItem.IsExpanded)
            {
                parentItem.IsExpanded = false;
            }
            return item;
        }

        /// <summary>
        /// Checks the top-level containers first, then descends only into top-level items that have
        /// children. Returns null when the item is in no generated container, for example when it
        /// is not part of the tree at all.
        /// </summary>
        public TreeViewItem FindItemInHelptree(TreeViewModel itemToFind)
        {
            TreeViewItem root_item = root.HelpFileTree.ItemContainerGenerator.ContainerFromItem(itemToFind) as TreeViewItem;
            if (root_item == null)
            {
                // Only top-level containers that have already been generated can be searched;
                // ContainerFromIndex returns null for the others, and those are skipped.
                for (int i = 0; i < root.HelpFileTree.Items.Count; i++)
                {
                    root_item = root.HelpFileTree.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                    if (root_item != null && root_item.Items.Count > 0)
                    {
                        root_item = GetItemFromHelpTree(root_item, itemToFind);
                        if (root_item != null) break;
                    }
                }
            }
            return root_item;
        }
        /// <summary>
        /// Selects and focuses the page named by root.strTopic, or the first top-level item when no
        /// topic was given. When several rows share the topic key, they are shown in the search
        /// result list instead.
        /// </summary>
        public void ExpandToTopic()
        {
            TreeViewItem item = null;

            // The contents tab must be visible before its tree containers can be found and
            // focused.
            if (!IsShowContent)
            {
                ShowContentCommand.Execute(null);

            }
            // With no topic, the first generated top-level container is selected and expanded; if
            // the tree has not generated it yet, nothing is selected.
            if (root.strTopic == null || root.strTopic == "")
            {
                item = root.HelpFileTree.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                if (item != null)
                {
                    item.IsSelected = true;
                    item.IsExpanded = true;
                    item.Focus();
                }
            }
            else
            {
                // Queued at Loaded priority so that it runs after the layout and render work
                // already queued, by which time the tree has produced its top-level containers.
                root.HelpUI.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new System.Threading.ThreadStart(delegate
                {
                    if (root.strTopic != null)
                    {
                        //寻找匹配目录
                        var fileFinded = AllFileList.FindAll(pItem => pItem.KeyName == root.strTopic.ToUpper());
                     // Matching compares KeyName with the topic upper-cased. GetSingleNodeInfo
                     // upper-cases keys from XML, while GetFileListFromDB keeps them as stored, so
                     // only keys stored in upper case can match there. Zero or one match uses the
                     // contents tree; two or more go to the result list.
                     if (fileFinded.Count <= 1)
                     {
                         ShowContentCommand.Execute(null);
                         if (fileFinded.Count == 1)
                         {
                             item = FindItemInHelptree(fileFinded[0]);
                         }
                         // With no match, or a match whose container was not found, the first
                         // top-level item is selected instead.
                         item = item == null ? root.HelpFileTree.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem : item;
                         if (item != null)
                         {
                             item.IsSelected = true;
                             item.IsExpanded = true;
                             item.Focus();
                         }
                        }
                        else if (fileFinded.Count > 1)
                        {
                            // Each match is shown as its own result row, and the first row is
                            // selected and focused.
                            SearchList.Clear();
                           
                            foreach(TreeViewModel item2 in fileFinded)
                            {
                                // The Title fallback is written onto the shared AllFileList object
                                // itself, so the contents tree sees the changed Title as well.
                                item2.Title = item2.Title != null ? item2.Title : item2.FileName;
                                SearchList.Add(item2);
                            }
                            ShowSearchResultCommand.Execute(null);

                             root.ResultList.SelectedIndex = 0;
                             root.ResultList.Focus();
                        }
                    }

                }));
            }
        }

        #endregion
        #region event function
        /// <summary>
        /// ExpandToTopic may queue its own work at Loaded priority; the favourites reload is queued
        /// at Normal, which outranks Loaded, so it runs before that deferred topic lookup.
        /// </summary>
        private void HelpUI_Loaded(object sender, RoutedEventArgs e)
        {
            ExpandToTopic();

            root.HelpUI.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                //Update the Favorite List 
                SearchFavoriteList();
            }));
        }
        /// <summary>
        /// The in-memory favourites are written to the database only here, so favourite changes
        /// last only if the window closes through this event.
        /// </summary>
        private void HelpUI_Closing(object sender, CancelEventArgs e)
        {
            UpdateFavorite();
        }

        #endregion
        //判断是否有子文件
        public List<TreeViewModel> getTrees(int parentId, List<TreeViewModel> nodes)
        {
            // Rows of category Procedure are left out of the tree at every level.
            List<TreeViewModel> rootnodes = nodes.Where(x => x.ParentId == parentId && x.Category != Categories.Procedure).ToList();


            // Rows already placed at this level are taken out of the pool handed to the next call,
            // so each deeper call scans fewer rows.
            List<TreeViewModel> childnodes = nodes.Where(x => x.ParentId != parentId && x.Category != Categories.Procedure).ToList();
            foreach (TreeViewModel node in rootnodes)

            {

                // Example: rows (id 1, parent 0), (2, 1), (3, 2). getTrees(0) keeps [1] with pool
                // [2,3]; getTrees(1, [2,3]) keeps [2] with pool [3]; getTrees(2, [3]) keeps [3]
                // with an empty pool, giving the chain 1 > 2 > 3.
                node.Nodes = getTrees(node.id, childnodes);

            }


            return rootnodes;

        }






        /// <summary>
        /// Builds the tree from an XML index file in the help folder instead of the database. The
        /// root element's Type decides the route: "Folder" means the topic list lives in the file
        /// named by its Local attribute, whose top element is CommandRoot. Nodes are appended to
        /// both Nodes and AllFileList. A missing index file leaves both lists untouched.
        /// </summary>
        public void getFilesFromXML()
        {
            string strFilePath = HelpOriginPath + "\\" + HelpListFileIndexFile;
            if (File.Exists(strFilePath))
            {
                XmlDocument listXmlFile = new XmlDocument();
                listXmlFile.Load(strFilePath);
                XmlNode rootNode = listXmlFile.SelectSingleNode("root");


                // A root element without a Type attribute makes Attributes["Type"] null, and
                // reading its Value throws.
                TreeViewModel FileInfo = new TreeViewModel();
                if (rootNode.Attributes["Type"].Value == "Folder")
                {
                    strFilePath = HelpOriginPath + "\\" + rootNode.Attributes["Local"].Value;
                    if (File.Exists(strFilePath))
                    {
                        listXmlFile = new XmlDocument();
                        listXmlFile.Load(strFilePath);
                        XmlNode IndexRoot = listXmlFile.SelectSingleNode("CommandRoot");
                        GetSingleNodeInfo(FileInfo, IndexRoot, 0);
                        Nodes.Add(FileInfo);
                        AllFileList.Add(FileInfo);
                        if (IndexRoot.ChildNodes.Count > 0)
                        {
                            // Nodes.Last() is the node just added, so the children are attached
                            // under it with its freshly issued id as their parent id.
                            GetChildNodeInfo(Nodes.Last().Nodes, IndexRoot, FileInfo.id);
                        }
                    }
                }
                else
                {
                    GetSingleNodeInfo(FileInfo, rootNode, 0);
                    Nodes.Add(FileInfo);
                    AllFileList.Add(FileInfo);
                    if (rootNode.ChildNodes.Count > 0)
                    {
                        GetIndexInfo(Nodes.Last().Nodes, rootNode, Nodes[0].id);
                    }
                }
            }
        }
        /// <summary>
        /// get the detail of help file from ZALDELIXHelp.xml;
        /// </summary>
        /// <param name="FileList"> a totle file List ,it will contain all the file in the help file;</param>
        /// <param name="parentNode">a treenode of the ZALDELIXHelp.xml</param>
        /// <param name="nParentIndex">the parent ID of the node</param>
        private void GetIndexInfo(List<TreeViewModel> FileList, XmlNode parentNode, int nParentIndex)
        {
            // Each child element becomes a node under FileList, with nParentIndex as its parent
            // id.
            foreach (XmlNode nNode in parentNode.ChildNodes)
            {
                // A Folder element pulls its subtree from a separate file named by Local; when
                // that file does not exist, the element and everything under it are skipped. That
                // file's contents go through GetChildNodeInfo, which ignores Type, so a folder
                // nested inside it is not followed.
                if (nNode.Attributes["Type"].Value == "Folder")
                {
                    string strFilePath = HelpOriginPath + "\\" + nNode.Attributes["Local"].Value;
                    if (File.Exists(strFilePath))
                    {
                        TreeViewModel FileInfo = new TreeViewModel();
                        XmlDocument listXmlFile = new XmlDocument();
                        listXmlFile.Load(strFilePath);
                        XmlNode IndexRoot = listXmlFile.SelectSingleNode("CommandRoot");
                        GetSingleNodeInfo(FileInfo, IndexRoot, nParentIndex);
                         FileList.Add(FileInfo);
                        AllFileList.Add(FileInfo);
                        if (IndexRoot.ChildNodes.Count > 0)
                            GetChildNodeInfo(FileList.Last().Nodes, IndexRoot, FileInfo.id);
                    }
                }
                else
                {
                    TreeViewModel FileInfo = new TreeViewModel();
                    GetSingleNodeInfo(FileInfo, nNode, nParentIndex);
                    FileList.Add(FileInfo);
                    AllFileList.Add(FileInfo);
                    if (nNode.ChildNodes.Count > 0)
                    {
                        // Plain elements recurse through this method rather than GetChildNodeInfo,
                        // so nested Folder elements at any depth of the main index are still
                        // followed.
                        GetIndexInfo(FileList.Last().Nodes, nNode, FileInfo.id);
                    }
                }

            }
        }

        private string GetFullPath(string path)
        {
            string strHelpPath = null;
            if (path != "")
            {
                strHelpPath = "file:///" + HelpOriginPath + "\\" + path;
            }

            else
                strHelpPath = null;
            return strHelpPath;
        }
        private string GetRelativePath(string path)
        {
            string strRealativePath = null;
            if (path != null)
            {
                // Slashes are swapped before the folder prefix is removed, so a URL written with
                // forward slashes still matches the backslashed HelpOriginPath.
                strRealativePath = path.Replace("file:///", "");
                strRealativePath = strRealativePath.Replace("/", "\\");
                strRealativePath = strRealativePath.Replace(HelpOriginPath + "\\", "");
            }
            return strRealativePath;
        }

        private void GetSingleNodeInfo(TreeViewModel NodeInfo, XmlNode nNode, int nParentIndex)
        {
            // Ids follow load order across all XML files read by this object, so a node's id is
            // always larger than its parent's.
            NodeInfo.id = nListIndex++;
            NodeInfo.ParentId = nParentIndex;
            // Convert.ToInt32 throws FormatException when ImageNumber or Category holds text that
            // is not a number; a missing attribute gives 0.
            NodeInfo.ImageType = nNode.Attributes["ImageNumber"] != null ? Convert.ToInt32(nNode.Attributes["ImageNumber"].Value) : 0;
            NodeInfo.FileName = nNode.Attributes["Name"] != null ? nNode.Attributes["Name"].Value : null;
            NodeInfo.FilePath = GetFullPath(nNode.Attributes["Local"] != null ? nNode.Attributes["Local"].Value : null);
            NodeInfo.Position = nNode.Attributes["Position"] != null ? nNode.Attributes["Position"].Value : null;
            // A missing Category attribute gives the Categories member whose value is 0.
            NodeInfo.Category = (Categories)(nNode.Attributes["Category"] != null ? Convert.ToInt32(nNode.Attributes["Category"].Value) : 0);
            // KeyName is upper-cased so that ExpandToTopic, which upper-cases the requested topic,
            // can match it. The Title fallback keeps its original case.
            NodeInfo.KeyName = nNode.Attributes["KeyName"] != null ? nNode.Attributes["KeyName"].Value.ToUpper() : null;
            if (NodeInfo.KeyName == null)
            {
                NodeInfo.KeyName = nNode.Attributes["Title"] != null ? nNode.Attributes["Title"].Value : null;
            }
        }
        /// <summary>
        /// Recursive copy of an XML subtree read from a Folder file; Type attributes are not looked
        /// at here, so every child becomes a plain node.
        /// </summary>
        private void GetChildNodeInfo(List<TreeViewModel> FileList, XmlNode parentNode, int nParentIndex)
        {
            foreach (XmlNode nNode in parentNode.ChildNodes)
            {
                TreeViewModel FileInfo = new TreeViewModel();
                GetSingleNodeInfo(FileInfo, nNode, nParentIndex);
                FileList.Add(FileInfo);
                AllFileList.Add(FileInfo);
                if (nNode.ChildNodes.Count > 0)
                {
                    GetChildNodeInfo(FileList.Last().Nodes, nNode, FileInfo.id);
                }
            }
        }

        #endregion

        #region base function for application
        #region favorite item

        public ICommand AddFavoriteCommand
        {
            get
            {
                if (_addFavoriteCommand == null)
                {
                    // Adds the current page to the favourites and switches to the favourites tab
                    // with the new entry selected and focused.
                    _addFavoriteCommand = new RelayCommand(param =>
                      {
                          TreeViewModel item = new TreeViewModel();
                          // An item without Title is looked up in the database by its path.
                          // GetFileInfoFromDB returns a new object, so in that case the favourite
                          // is a different instance from CurrentSelectItem.
                          if (CurrentSelectItem.Title == null)
                          {
                              if (CurrentSelectItem.FilePath != null)
                              {
                                  item = GetFileInfoFromDB(CurrentSelectItem);
                              }
                          }
                          else
                              item = CurrentSelectItem;
                          // Falls back to FileName so that every favourite has display text, even
                          // when the database row had no Title.
                          if (item.Title == null)
                          {
                              item.Title = item.FileName;
                          }
                          FavoriteList.Add(item);
                          // Same tab switch as ShowFavoriteCommand, done inline so that the list
                          // selection below refers to the visible list.
                          IsShowFavorite = true;
                          IsShowContent = false;
                          IsShowIndex = false;
                          IsShowSearchResult = false;
                          root.HelpFavorList.SelectedItem = item;
                          root.HelpFavorList.Focus();


                      },
                     param => (!m_FavoriteList.Contains(CurrentSelectItem)) && (CurrentSelectItem != null) && (CurrentSelectItem.FilePath != null)
                    );

                }
                return _addFavoriteCommand;
            }
        }
        public ICommand DeletefromFavoritCommand
        {
            get
            {
                if (_deletefromFavoritCommand == null)
                {
                    // Removes the current item from the favourites. With two or more left, the
                    // first one is selected and focused; with one or none left, CurrentSelectItem
                    // is set to null.
                    _deletefromFavoritCommand = new RelayCommand(param =>
                      {
                          FavoriteList.Remove(CurrentSelectItem);
                          if (FavoriteList.Count() >= 2)
                          {
                              CurrentSelectItem = FavoriteList.First();
                              root.HelpFavorList.SelectedItem = CurrentSelectItem;
                              root.HelpFavorList.Focus();
                          }
                          else
                          {
                              CurrentSelectItem = null;
                          }
                      },
                     param => (m_FavoriteList.Contains(CurrentSelectItem)) && (CurrentSelectItem != null) && (CurrentSelectItem.FilePath != null)
                    );

                }
                return _deletefromFavoritCommand;
            }
        }
        #endregion
        #region skip to different element

        /// <summary>
        /// The four Show...Command properties switch the left-hand panel by setting one IsShow...
        /// flag and clearing the other three; none of them has a CanExecute condition.
        /// </summary>
        public ICommand ShowContentCommand
        {
            get
            {
                if (_showContentCommand == null)
                {
                    _showContentCommand = new RelayCommand(param =>
                      {
                          IsShowContent = true;
                          IsShowFavorite = false;
                          IsShowIndex = false;
                          IsShowSearchResult = false;
                      }
                    );

                }
                return _showContentCommand;
            }
        }

        public ICommand ShowIndexCommand
        {
            get
            {
                if (_showIndexCommand == null)
                {
                    _showIndexCommand = new RelayCommand(param =>
                    {

                        IsShowIndex = true;
                        IsShowFavorite = false;
                        IsShowContent = false;
                        IsShowSearchResult = false;

                    }
                    );

                }
                return _showIndexCommand;
            }
        }

        public ICommand ShowFavoriteCommand
        {
            get
            {
                if (_showFavoriteCommand == null)
                {
                    _showFavoriteCommand = new RelayCommand(param =>
                    {
                        IsShowFavorite = true;
                        IsShowContent = false;
                        IsShowIndex = false;
                        IsShowSearchResult = false;

                    }
                    );

                }
                return _showFavoriteCommand;
            }
        }

        public ICommand ShowSearchResultCommand
        {
            get
            {
                if (_showSearchResultCommand == null)
                {
                    _showSearchResultCommand = new RelayCommand(param =>
                    {
                        IsShowSearchResult = true;
                        IsShowFavorite = false;
                        IsShowContent = false;
                        IsShowIndex = false;
                    }
                    );

                }
                return _showSearchResultCommand;

            }
        }

        #endregion 
        public ICommand GoBackCommand
        {
            get
            {
                if (_goBackCommand == null)
                {
                    // Steps back one entry in HistoryList, shows that page through the window and
                    // makes it the current item both here and on the window.
                    _goBackCommand = new RelayCommand(param =>
                    {
                        // CanExecute already requires nCurrentIndex != 0; the inline check keeps
                        // the index at 0 when Execute is called directly. Example: history [A, B,
                        // C] at index 2 moves to 1 and shows B.
                        nCurrentIndex = nCurrentIndex == 0 ? nCurrentIndex : --nCurrentIndex;
                        root.ShowHtmContent(HistoryList[nCurrentIndex]);
                        CurrentSelectItem = HistoryList[nCurrentIndex];
                        root.CurrentSelectItem = HistoryList[nCurrentIndex];

                    },
                     param => (HistoryList.Count > 1) && nCurrentIndex != 0);

                }
                return _goBackCommand;
            }
        }
        public ICommand GoFowardCommand
        {
            get
            {
                if (_goFowardCommand == null)
                {
                    _goFowardCommand = new RelayCommand(param =>
                    {
                        // With CanExecute true the index is below Count - 1, so the increment
                        // lands on a valid entry; example: history [A, B, C] at index 0 moves to 1
                        // and shows B.
                        nCurrentIndex = nCurrentIndex == HistoryList.Count() ? nCurrentIndex : ++nCurrentIndex;
                        root.ShowHtmContent(HistoryList[nCurrentIndex]);
                        CurrentSelectItem = HistoryList[nCurrentIndex];
                        root.CurrentSelectItem = HistoryList[nCurrentIndex];

                    },
                     param => (HistoryList.Count > 1) && (nCurrentIndex < HistoryList.Count - 1)
                    );

                }
                return _goFowardCommand;
            }
        }

        /// <summary>
        /// Keeps only Index-category rows. A FileName that occurs once keeps its own row; a
        /// FileName that occurs more than once is replaced by a single placeholder with that
        /// FileName, DummyID and no FilePath. Example: Index rows "Open" (id 4), "Open" (id 9) and
        /// "Save" (id 5) give a placeholder "Open" with id 100000 plus the "Save" row with id 5,
        /// then sorted by DinoCompare.
        /// </summary>
        private List<TreeViewModel> RemoveDuplicateItem(List<TreeViewModel> FileList)
        {
            List<TreeViewModel> TotalFile = new List<TreeViewModel>();
            foreach (TreeViewModel nFile in FileList)
            {
                if (nFile.Category == Categories.Index)
                {
                    // The count runs over all rows in FileList, not only Index ones, so a name
                    // shared with a row of any other category also turns into a placeholder. Each
                    // row scans the whole list, so the cost grows with the square of the row
                    // count.
                    if ((FileList.FindAll(File => File.FileName == nFile.FileName)).Count > 1)
                    {
                        if (TotalFile.Find(oneItem => oneItem.FileName == nFile.FileName) == null)
                        {
                            TreeViewModel title = new TreeViewModel();
                            title.FileName = nFile.FileName;
                            title.id = DummyID;
                            TotalFile.Add(title);
                        }
                        else
                            continue;
                    }
                    else
                        TotalFile.Add(nFile);
                }
            }
            // The order of the result is whatever DinoCompare defines.
            DinoCompare dc = new DinoCompare();
            TotalFile.Sort(dc);
            return TotalFile;
        }
        #region search item function

        public ICommand SearchCommand//search button function implement
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new RelayCommand(param =>
                    {
                        SeachText();
                    }
                    );
                }
                return _searchCommand;
            }
        }
        /// <summary>
        /// Starts a search for m_SearchText: switches to the results tab, shows the searching
        /// message, blocks further searches and hands the work to SearchTextInAllFiles on a new
        /// thread.
        /// </summary>
        private void SeachText()//Search init
        {
            // An empty search text does nothing: the tab, flags and message stay as they were.
            if (m_SearchText == "")
                return;
            ShowSearchResultCommand.Execute(null);
            IsSearching = true;
            IsSearchEnable = false;
            SearchResultMessage = HelpSystemResourceUtil.GetString("IDS_SEARCHING_TEXT");
            // A new Thread is a foreground thread by default, so a running search keeps the
            // process alive until SearchTextInAllFiles returns.
            Thread SearchThread = new Thread(SearchTextInAllFiles);
            SearchThread.Start();
        }

        #endregion


        #endregion
        #region dabase function
        /// <summary>
        /// Runs only when the database file does not exist: it creates an empty Jet file through
        /// ADOX, defines the HelpFileList table on an ADODB connection, and then fills it from
        /// AllFileList and the scripts folder through AddData.
        /// </summary>
        public void CreateDatabase()
        {
            if (!File.Exists(DatabaseName))
            {
            Catalog ctl = new CatalogClass();
           String strConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseName + ";";
            
                try
                {
                    // Errors from Create are ignored; if no file was made, the ADODB Open below
                    // throws instead.
                    ctl.Create(strConnection);
               
                }
                catch 
                {
                }
                //创建表
               ADODB.Connection conn = new ADODB.Connection();
                conn.Open("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseName, null, null, -1);
                ctl.ActiveConnection = conn;
                ADOX.Table tbl = new ADOX.Table();
                tbl.ParentCatalog = ctl;
                tbl.Name = DataTableName;
                ADOX.Column col1 = new ADOX.Column();
                col1.ParentCatalog = ctl;
                col1.Type = ADOX.DataTypeEnum.adInteger;
                col1.Name = "ID";
                col1.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
                // ID is an auto-numbered integer and becomes the primary key, so rows added later
                // by AddData receive their ids from the database.
                col1.Properties["AutoIncrement"].Value = true;
                tbl.Columns.Append(col1, ADOX.DataTypeEnum.adInteger, 0);
                ADOX.Column col2 = new ADOX.Column();
                col2.ParentCatalog = ctl;
                col2.Name = "FilePath";
                col2.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
                tbl.Columns.Append(col2, ADOX.DataTypeEnum.adVarWChar, 256);
                ADOX.Column col3 = new ADOX.Column();
                col3.ParentCatalog = ctl;
                col3.Name = "FileName";
                col3.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
                tbl.Columns.Append(col3, ADOX.DataTypeEnum.adVarWChar, 0);
                ADOX.Column col4 = new ADOX.Column();
                col4.ParentCatalog = ctl;
                col4.Name = "KeyName";
                col4.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
                tbl.Columns.Append(col4, ADOX.DataTypeEnum.adVarWChar, 0);
                ADOX.Column col5 = new ADOX.Column();
                col5.ParentCatalog = ctl;
                col5.Name = "Title";
                col5.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
                tbl.Columns.Append(col5, ADOX.DataTypeEnum.adVarWChar, 0);
                tbl.Columns.Append("Body", ADOX.DataTypeEnum.adVarWChar, 2048);
                tbl.Columns.Append("Html", ADOX.DataTypeEnum.adVarWChar, 2048);
                tbl.Columns.Append("ParentID", ADOX.DataTypeEnum.adInteger, 9);
                tbl.Columns.Append("IsFavorite", ADOX.DataTypeEnum.adBoolean, 0);
                tbl.Keys.Append("PrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, "ID", "", "");

                try
                {
                    // An error while appending the table, for example because it already exists,
                    // is ignored and AddData still runs.
                    ctl.Tables.Append(tbl);
                }
                catch
                { }
                // Release objects.
                tbl = null;
                ctl = null;
                conn.Close();
                // Called after the ADODB connection is closed; AddData opens its own OleDb
                // connection to the same file.
                AddData();
            }
        }

        /// <summary>
        /// Adds one row per topic file that exists on disk, holding its relative path, key, parent,
        /// extracted title, plain body text and raw HTML, plus one row per .js file in the scripts
        /// folder. All rows are sent in a single Update at the end; any error shows a message box,
        /// and if it occurs before Update nothing is written.
        /// </summary>
        public void AddData()
        {
            OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseName);
            OleDbDataAdapter oledbda = new OleDbDataAdapter("select * from " + DataTableName, conn);
           DataSet ds = new DataSet();
            try
            {
               conn.Open();
                oledbda.Fill(ds,DataTableName);
                // The command builder derives the INSERT statement that Update uses from the
                // select statement of the adapter.
                OleDbCommandBuilder builder = new OleDbCommandBuilder(oledbda);
                foreach (TreeViewModel OneFile in AllFileList)
                {
                    if (OneFile.FilePath != null && File.Exists(OneFile.FilePath.Replace("file:///", "")))
                    {
                        DataRow newtask = ds.Tables[DataTableName].NewRow();
                        // Populate values.
                        newtask["FileName"] = OneFile.FileName;
                        newtask["KeyName"] = OneFile.KeyName;
                        newtask["ParentID"] = OneFile.ParentId;

                        // The stored path is relative to the help folder, which is the form
                        // ReadHtml, GetFileInfoFromDB and UpdateFavorite later search for.
                        string RelativePath = OneFile.FilePath.Replace("file:///" + HelpOriginPath + "\\", "");
                        newtask["FilePath"] = RelativePath;
                        newtask["IsFavorite"] = false;
                        //读取文件并将其写入数据库
                        WebClient getOneFile = new WebClient();
                        // WebClient reads the file URL straight from disk, so the Html column
                        // holds the page text exactly as the file contains it.
                        string wholeHtmlText = getOneFile.DownloadString(OneFile.FilePath);
                        // The page is parsed through MSHTML so that its title and the plain text
                        // of its body can be read; Body holds that plain text for the LIKE search
                        // in SearchTextInAllFiles.
                        IHTMLDocument2 htmlDoc2 = new HTMLDocumentClass();
                        htmlDoc2.write(wholeHtmlText);
                        // The title is also written back onto the in-memory item, so the tree
                        // shows it without reloading.
                        newtask["Title"] = OneFile.Title = htmlDoc2.title;
                        newtask["Body"] = htmlDoc2.body.innerText;
                        newtask["Html"] = wholeHtmlText;
                        htmlDoc2.close();
                        ds.Tables[DataTableName].Rows.Add(newtask);

                    }
                }
                // A missing scripts folder makes GetFiles throw, and the message box in the catch
                // is shown.
                DirectoryInfo theFolder = new DirectoryInfo(HelpOriginPath+"\\scripts");
                foreach (FileInfo NextFile in theFolder.GetFiles())
                {
                    // The extension check is case-sensitive, so a file ending in ".JS" gets no
                    // row.
                    if (NextFile.Name != ".\\" && NextFile.Name != "..\\" && NextFile.Extension == ".js")
                    {
                        // Reads as UTF-8 line by line and joins the lines with CRLF, so every
                        // line, the last one included, ends with CRLF; an empty file leaves
                        // fileContent null.
                        StreamReader m_reader = new StreamReader(new FileStream(NextFile.FullName,
                                                    FileMode.Open, FileAccess.Read), System.Text.Encoding.UTF8);
                        string fileContent = null;
                        string readline;
                        while ((readline = m_reader.ReadLine()) != null)
                        {
                            fileContent = fileContent + readline + "\r\n";
                        }
                        m_reader.Close();
                        DataRow newtask = ds.Tables[DataTableName].NewRow();
                        //填充值
                        newtask["FileName"] = NextFile.Name;
                        newtask["KeyName"] = NextFile.Name;
                        // ParentID 65535 marks script rows: GetFileListFromDB leaves them out of
                        // the topic list, and the Body value "js" is what ReadJS selects them by.
                        newtask["ParentID"] = 65535; 

                        newtask["FilePath"] = "scripts\\" + NextFile.Name;
                        newtask["Title"] =  NextFile.Name;
                        newtask["Body"] = "js";
                        newtask["Html"] = fileContent;
                        ds.Tables[DataTableName].Rows.Add(newtask);

                    }
                }
                oledbda.Update(ds, DataTableName);
                ds.AcceptChanges();
            }
            catch (Exception ex)
            {
               MessageBox.Show(ex.Message);
            }
            finally
            {
                oledbda.Dispose();
                conn.Dispose();
                conn.Close();
               
            }
        }


        /// <summary>
        /// In-memory search over AllFileList: a case-insensitive substring match on Title, or
        /// failing that on strHtmlInnerText, adds the item to SearchList through the UI thread.
        /// </summary>
        private void SearchInAllFiles2()
        {
            root.HelpUI.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                     {
                         IsSearching = false;
                         SearchList.Clear();
                     }
            ));
            
            foreach (TreeViewModel oFile in AllFileList)
            {
                // Both sides are lowered before Contains, so "Print" matches a title "Printing
                // Options".
                if (oFile.Title != null && oFile.Title.ToLower().Contains(m_SearchText.ToLower()))
                {
                    
                    AddItemtoResultList(oFile);
                }
                else
                    if (oFile.strHtmlInnerText != null && oFile.strHtmlInnerText.ToLower().Contains(m_SearchText.ToLower()))
                    {
                        AddItemtoResultList(oFile);
                    }
            }
            // When nothing matched, the search message is switched to the "none found" text.
            if (SearchList.Count == 0)
            {
                IsSearching = true;
                SearchResultMessage = HelpSystemResourceUtil.GetString("IDS_SEARCH_NONE");
            }

            SearchedText = m_SearchText;
            IsSearchEnable = true;
        }
        /// <summary>
        /// Invoke waits for the UI thread, so the item is already in SearchList when this method
        /// returns.
        /// </summary>
        private void AddItemtoResultList(TreeViewModel item)
        {
            root.HelpUI.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                SearchList.Add(item);
            }
            ));

        }



        /// <summary>
        /// Add a visited page to the navigation history
        /// </summary>
        public void AddHistoryList(TreeViewModel item)
        {
            // A null item leaves the history unchanged.
            if (item != null)
            {
                if (HistoryList.Count != 0)
                {
                    // A page whose path differs from the current entry (ordinal, ignoring case)
                    // drops every entry after the current one, then is appended and becomes
                    // current. Example: [A, B, C] at index 1, opening D gives [A, B, D] at index
                    // 2. Reopening the current path adds nothing.
                    if (string.Compare(item.FilePath, m_HistoryList[nCurrentIndex].FilePath, StringComparison.OrdinalIgnoreCase) != 0 && nCurrentIndex != m_HistoryList.Count)
                    {
                        m_HistoryList.RemoveRange(nCurrentIndex + 1, m_HistoryList.Count - nCurrentIndex - 1);
                        m_HistoryList.Add(item);
                        ++nCurrentIndex;
                    }
                    else if ((item != m_HistoryList[nCurrentIndex]) && nCurrentIndex == m_HistoryList.Count)
                    {
                        m_HistoryList.Add(item);
                        ++nCurrentIndex;
                    }
                }
                else
                {
                    // The first entry moves the index from -1 to 0.
                    m_HistoryList.Add(item);
                    ++nCurrentIndex;
                }
            }


        }

        //read the file and their sibling file
        public string ReadHtmlFromDB(TreeViewModel item)
        {
            string ImagePath = "";
            // ReadHtml returns the stored page markup and, through ImagePath, a comma-separated
            // list of image references for that page; both are null when no row matched.
            string html = ReadHtml(item, out ImagePath);
            // An empty cache means the scripts were never loaded, so every script row is read;
            // afterwards only the contents of the cached scripts are refreshed, by file name.
            if (jsFiles.Count == 0)//first time to read js files 
            {
                ReadJS();
            }
            else//already read js files
            {
                if (!isReadjs)
                {
                    ReadJS(true);
                }
            }
            string injectHtml = null;
            // Each cached script replaces the script element that references it, so the page no
            // longer needs the separate .js file when it is shown.
            for (int i = 0; html != null && i < (jsFiles.Count); i++)
            {
                injectHtml = "\r\n<Script>" + jsFiles[i].strFileContent + "</Script>";//得到需要代替的对等文件
                // Only the first occurrence of the script's file name is used as the anchor, so at
                // most one element per script is replaced in each pass.
                int pos = html.IndexOf(jsFiles[i].strFileName, StringComparison.OrdinalIgnoreCase);//取得js文件位置
                int pos1 = 0; int pos2 = 0;
                if (pos != -1)
                {
                    // The replacement only happens when the name appears somewhere on the page
                    // after "/", a double quote or a backslash; this test runs over the whole
                    // page, not only at pos.
                    if (html.IndexOf("/" + jsFiles[i].strFileName, StringComparison.OrdinalIgnoreCase) != -1 ||
                        html.IndexOf("\"" + jsFiles[i].strFileName, StringComparison.OrdinalIgnoreCase) != -1 ||
                        html.IndexOf("\\" + jsFiles[i].strFileName, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        // The element replaced runs from the nearest "<script" before the name to
                        // the first "</script>" after it. Example: <head><script
                        // src="js/a.js"></script></head> with cached a.js text f() becomes <head>,
                        // then CRLF, then <Script>f()</Script></head>.
                        pos1 = html.LastIndexOf("<script", pos, StringComparison.OrdinalIgnoreCase);//获取“<script”的下标
                        if (pos1 != -1)
                        {
                            pos2 = html.IndexOf("</script>", pos, StringComparison.OrdinalIgnoreCase);
                            if (pos2 != -1)
                            {
                                string part1 = html.Substring(0, pos1);//获取头部不相关片段
                                // 9 is the length of "</script>", so part2 starts right after the
                                // closing tag.
                                string part2 = html.Substring(pos2 + 9, (html.Length - pos2 - 9));//获取尾部不相关片段
                                html = part1 + injectHtml + part2;//将不相关片段与需要代替的文件片段连缀
                            }
                            else
                            {
                                // Without a closing tag the inline script is appended to the end
                                // of the page, and the original opening tag stays where it is.
                                html = html + injectHtml;
                            }
                        }
                    }
                }
            }
            HelpOriginPath.Replace("\\", "/");

            if (item.FilePath != null)
            {
                string path = HelpOriginPath + "\\" + item.FilePath.Replace("file:///" + HelpOriginPath + "\\", "");
            }
            else if (html != null)//最近访问或者收藏列表等对FilePath没有进行赋值
            {
                TreeViewModel temItem = GetFileInfoFromDB(item);
                string path = HelpOriginPath + "\\" + temItem.FilePath.Replace("file:///" + HelpOriginPath + "\\", "");
            }
            //添加图片
            if (html != null)
            {
                if (!(string.IsNullOrEmpty(ImagePath)))
                {
                    // Each reference is the text as it appears inside the page, so it can be
                    // replaced literally in the markup.
                    string[] nameTemp = ImagePath.Split(',');
                    List<string> newImageNames = new List<string>();
                    for (int i = 0; i < nameTemp.Length; i++)
                    {
                        // Only references not cached yet are fetched, all in one database pass;
                        // empty entries produced by stray commas are dropped.
                        if (!(string.IsNullOrEmpty(nameTemp[i])) && !DicImage.ContainsKey(nameTemp[i]))
                        {
                            newImageNames.Add(nameTemp[i]);
                        }
                    }
                    if (newImageNames.Count > 0)
                        ReadImageFromDB(newImageNames);//将还没有读取的图片读取出来
                    // References that the database could not supply stay out of DicImage and are
                    // left unchanged in the page.
                    for (int i = 0; i < nameTemp.Length; i++)
                    {
                        if (DicImage.ContainsKey(nameTemp[i]))
                        {
                            string aim = DicImage[nameTemp[i]];
                            if (!string.IsNullOrEmpty(aim))
                            {
                                // Every occurrence of the reference text is replaced, for example
                                // "img/a.png" by a data:image/png;base64 URI or by a saved file
                                // path.
                                html = html.Replace(nameTemp[i], aim);
                            }
                        }
                    }
                }
                //替换css引用
                Regex regex = new Regex("href=\".*?\\.css\"", RegexOptions.IgnoreCase);
                // Each match of href="....css" (ignoring case) is pointed at the styles folder
                // under HelpOriginPath, keeping only the file name. Example with HelpOriginPath
                // C:\Help: href="../styles/main.css" becomes href="C:/Help/styles/main.css".
                foreach (var tmpitem in regex.Matches(html))
                {
                    string str1 = tmpitem.ToString();
                    string Replace = "";
                    // A forward slash is checked before a backslash, so a mixed path is cut at its
                    // last forward slash.
                    if (str1.Contains("/"))
                    {
                        int start = str1.LastIndexOf(@"/");
                        string csspath = str1.Substring(start + 1);
                        Replace = "href=\"" + HelpOriginPath + "/styles/" + csspath;
                    }
                    else
                        if (str1.Contains("\\"))
                    {
                        int start = str1.LastIndexOf(@"\");
                        string csspath = str1.Substring(start + 1);
                        Replace = "href=\"" + HelpOriginPath + "/styles/" + csspath;
                    }
                    else
                    {
                        // A bare file name gets the folder inserted after the opening quote; this
                        // form writes "href =" with a space, which HTML parsers accept.
                        Replace = str1.Replace("href=\"", ("href =\"" + HelpOriginPath + "/styles/"));
                    }
                    // Backslashes from HelpOriginPath are turned into forward slashes so the link
                    // is a valid URL path.
                    Replace = Replace.Replace("\\", "/");
                    // String.Replace changes every identical occurrence, so repeated links to the
                    // same stylesheet are handled by the first match, and later identical matches
                    // find nothing left to replace.
                    html = html.Replace(str1, Replace);
                }
                // Links into the articles_registration and categories_registration folders are
                // sent to the plain articles and categories folders, for both "../" and "./"
                // prefixes.
                html = html.Replace("href=\"../articles_registration", "href=\"../articles");
                html = html.Replace("href=\"./articles_registration", "href=\"./articles");
                html = html.Replace("href=\"../categories_registration", "href=\"../categories");
                html = html.Replace("href=\"./categories_registration", "href=\"./categories");
            }
            return html;
        }
        //根据数据库IMG表存入的本地图片文件路径读取图片数据
        private void ReadImageFromDB(List<string> ImgPathList)
        {
            // A missing database leaves DicImage unchanged, so every requested reference stays as
            // it is in the page.
            if (File.Exists(DatabaseName))
            {
                OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseName);
                try
                {
                    conn.Open();
                    OleDbCommand command = conn.CreateCommand();

                    for (int i = 0; i < ImgPathList.Count; i++)
                    {
                        command.Parameters.Clear();
                        // One parameterised query per reference, reusing the same command with its
                        // parameters cleared each time.
                        command.CommandText = "select * from " + ImageTableName + " where ImagePath = ?";
                        command.Parameters.AddWithValue("@ImagePath", ImgPathList[i]);
                        OleDbDataReader reader = command.ExecuteReader(CommandBehavior.Default);
                        if (reader != null)
                        {
                            while (reader.Read())
                            {
                                // Slashes become underscores so the stored path can serve as a
                                // flat file name, e.g. "img/big.png" becomes "img_big.png".
                                string iFileName = ((string)reader["ImagePath"]).Replace("/", "_");
                                byte[] datas = (byte[])reader["ImageData"];
                                // Images over 20 KB (20480 bytes) are saved through ImageHelper
                                // and referenced by the path it returns; smaller ones are inlined
                                // as data URIs. Several rows with the same ImagePath add only the
                                // first one.
                                if (datas.Length > 1024 * 20)
                                {
                                    ImageHelper imageHelper = new ImageHelper();
                                    string realpath = imageHelper.SaveImage(datas, iFileName);
                                    if (!string.IsNullOrEmpty(realpath) && !DicImage.ContainsKey(ImgPathList[i]))
                                    {
                                        DicImage.Add(ImgPathList[i], realpath);
                                    }
                                }
                                else
                                {
                                    if (!DicImage.ContainsKey(ImgPathList[i]))
                                    {
                                        // The text after the last dot is used as the image
                                        // subtype, so "logo.gif" of 3000 bytes becomes
                                        // data:image/gif;base64, followed by the Base64 bytes.
                                        string eString = ImgPathList[i].Substring(ImgPathList[i].LastIndexOf(".") + 1);
                                        string strImage = "data:image/" + eString + ";base64," + Convert.ToBase64String(datas);
                                        DicImage.Add(ImgPathList[i], strImage);
                                    }
                                }
                            }
                            reader.Close();
                        }

                    }
                    command.Dispose();
                }
                catch (Exception e1)
                {
                    // After an error the remaining references are not read; they stay out of
                    // DicImage and are requested again for the next page.
                    MessageBox.Show(e1.Message);
                }
                finally
                {
                    conn.Close();
                }




            }

        }
        //根据数据库HelpFileList表读取通过图片链接名读取图片信息
        private string ReadHtml(TreeViewModel item, out string strImagePath)
        {
            // Searches in three steps and stops at the first step that finds a row: path and key
            // together, then path alone, then key alone. Inside a step every row is read and the
            // last one wins.
            strImagePath = null;
            string strResult = null;
            if (File.Exists(DatabaseName))
            {
                OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseName);
                conn.Open();
                OleDbCommand command = conn.CreateCommand();
                try
                {
                    //Query the result which has the same FilePath and KeyName
                    string strRealativePath = item.FilePath.Replace("file:///" + HelpOriginPath + "\\", "");
                    command.CommandText = "SELECT * FROM " + DataTableName + " Where [FilePath]=? AND [KeyName]=?";
                    command.Parameters.AddWithValue("@FilePath", strRealativePath);
                    // A null key is sent as an empty string, which only matches rows whose KeyName
                    // is empty.
                    command.Parameters.AddWithValue("@KeyName", item.KeyName ?? "");
                    OleDbDataReader reader = command.ExecuteReader(CommandBehavior.Default);
                    while (reader.Read())
                    {
                        strResult = reader["Html"].ToString();
                        strImagePath = reader["ImagePath"].ToString();

                    }
                    reader.Close();
                    //if no match filepath and keyword,just query the match filepath
                    if (strResult == null)
                    {
                        // The parameters are cleared because the same command object is reused
                        // with fewer placeholders.
                        command.Parameters.Clear();
                        command.CommandText = "SELECT * FROM " + DataTableName + " Where [FilePath]=?";
                        command.Parameters.AddWithValue("@FilePath", strRealativePath);
                        OleDbDataReader reader1 = command.ExecuteReader(CommandBehavior.Default);
                        while (reader1.Read())
                        {

                            strResult = reader1["Html"].ToString();
                            strImagePath = reader1["ImagePath"].ToString();

                        }
                        reader1.Close();
                    }

                    //If no match any of the filepath and keyword, just query the match keyword
                    if (strResult == null)
                    {
                        command.Parameters.Clear();
                        command.CommandText = "SELECT * FROM " + DataTableName + " Where [KeyName]=?";
                        command.Parameters.AddWithValue("@KeyName", item.KeyName ?? "");
                        // CloseConnection closes the connection together with this reader; the
                        // Close in finally then does nothing further.
                        OleDbDataReader reader2 = command.ExecuteReader(CommandBehavior.CloseConnection);
                        while (reader2.Read())
                        {
                            strResult = reader2["Html"].ToString();
                            strImagePath = reader2["ImagePath"].ToString();

                        }
                        reader2.Close();
                    }
                }
                catch (Exception e1)
                {
                    MessageBox.Show(e1.Message);
                }
                finally
                {
                    conn.Close();
                }
            }
            return strResult;
        }
        /// <summary>
        /// read js files from database;
        /// </summary>
        /// <param name="readbyOrder">true to read order, false to read all the js files;</param>
        private void ReadJS(bool readbyOrder = false)
        {
            // With readbyOrder false every row whose Body is 'js' is appended to jsFiles, so
            // calling it that way twice would list each script twice; ReadHtmlFromDB only does so
            // while the list is empty.
            if (File.Exists(DatabaseName))
            {
                OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseName);
                conn.Open();
                OleDbCommand command = conn.CreateCommand();
                try
                {
                    if (!readbyOrder)//read all js File
                    {
                        command.CommandText = "SELECT * FROM " + DataTableName + " Where [Body]='js'";
                        OleDbDataReader reader = command.ExecuteReader(CommandBehavior.Default);
                        while (reader.Read())
                        {

                            OneFileContent oneFile = new OneFileContent();
                            oneFile.strFileContent = reader["Html"].ToString();
                            oneFile.strFileName = reader["FileName"].ToString();
                            jsFiles.Add(oneFile);
                        }
                        reader.Close();
                    }
                    else// read by order
                    {
                        // Refreshes the text of each cached script from the first row with the
                        // same FileName; a script whose row is gone keeps its old text.
                        for (int i = 0; i < (jsFiles.Count); i++)
                        {
                            command.Parameters.Clear();
                            command.CommandText = "SELECT * FROM " + DataTableName + " Where [FileName]=?";
                            command.Parameters.AddWithValue("@FileName", jsFiles[i].strFileName ?? "");
                            OleDbDataReader reader = command.ExecuteReader(CommandBehavior.Default);
                            // Database errors anywhere in this method are swallowed without a
                            // message, leaving jsFiles with whatever was read so far.
                            if (reader.Read())
                            {
                                jsFiles[i].strFileContent = reader["Html"].ToString();
                            }
                            reader.Close();
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    conn.Close();
                }
            }
        }
        //search from the all files;
        private void SearchTextInAllFiles()
        {
            // Runs on the search thread: the database work happens here, and every change to bound
            // state is handed to the UI thread through Dispatcher.Invoke.
            OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseName);
            conn.Open();
            OleDbCommand command = conn.CreateCommand();
            // Clears the previous results on the UI thread before any new row is added.
            root.HelpUI.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                IsSearching = false;
                SearchList.Clear();
                ShowSearchResultCount = false;
            }
            ));
            IsEnableSearchList = false;
            try
            {
                // LIKE with % on both sides is a cheap first filter on the plain-text Body column;
                // "%" or "_" typed in the search text act as wildcards. Each row it returns is
                // checked again below.
                command.CommandText = "SELECT * FROM " + DataTableName + " Where [Body] like ? order by Title asc";
                command.Parameters.AddWithValue("@Body", "%" + m_SearchText + "%");
                OleDbDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                // The title test needs a non-letter on each side of the text and is
                // case-sensitive. Searching "save": "How to save it" matches, while "Save file"
                // does not, because of both the case and the missing character before the word.
                string pattern = string.Format(@"[^a-zA-Z]{0}[^a-zA-Z]", Regex.Escape(m_SearchText));
                while (reader.Read())
                {
                    string wholeHtml = reader["Html"].ToString();
                    // Each candidate page is parsed through MSHTML so the text range can search
                    // the rendered text rather than the markup.
                    IHTMLDocument2 htmlDoc2 = new HTMLDocumentClass();
                    htmlDoc2.write(wholeHtml);
                    // A row is kept when the whole-word body search or the title pattern succeeds.
                    IHTMLTxtRange range = ((IHTMLBodyElement)htmlDoc2.body).createTextRange();
                    Match eMatch = Regex.Match(htmlDoc2.title, pattern);
                    // findText searches forward once, matching whole words in the body text.
                    if (range.findText(m_SearchText, 1, (int)FindOptionFlags.Whole_Words) || eMatch.Success)
                    {
                        TreeViewModel oneItem = new TreeViewModel();
                        oneItem.FilePath = reader["FilePath"].ToString();
                        // An empty Title falls back to FileName so that each result has display
                        // text.
                        oneItem.Title = reader["Title"].ToString() != "" ? reader["Title"].ToString() : reader["FileName"].ToString();
                        oneItem.KeyName = reader["KeyName"].ToString();
                        oneItem.FileName = reader["FileName"].ToString();
                        oneItem.FilePath = reader["FilePath"].ToString();
                        oneItem.ParentId = Convert.ToInt32(reader["ParentID"].ToString());
                        oneItem.id = Convert.ToInt32(reader["ID"].ToString());
                        // Invoke blocks until the UI thread has added the row, so results appear
                        // in the query's Title order.
                        root.HelpUI.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                        {
                            SearchList.Add(oneItem);//Add result to Search Result listView

                        }
                        ));
                    }
                }
                reader.Close();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            finally
            {
                conn.Close();
            }
            //Set the search Result Count
            root.HelpUI.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // An empty result shows the "none found" message; otherwise the message is hidden.
                // The count is filled into the {0} slot of the resource string, and the search and
                // result-list controls are enabled again.
                if (SearchList.Count == 0)
                {
                    IsSearching = true;
                    SearchResultMessage = HelpSystemResourceUtil.GetString("IDS_SEARCH_NONE");
                }
                else
                {
                    IsSearching = false;
                }
                SearchResultCount = string.Format(HelpSystemResourceUtil.GetString("IDS_SEARCHRESULT_COUNT"), m_SearchList.Count);
                ShowSearchResultCount = true;
                IsSearchEnable = true;
                IsEnableSearchList = true;
            }));
        }
        /// <summary>
        /// Update the favorite List form  database
        /// </summary>
        public void SearchFavoriteList()
        {
            // With no database file the list keeps its current contents.
            if (!File.Exists(DatabaseName))
                return;

            OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseName);
            conn.Open();
            OleDbCommand command = conn.CreateCommand();
            // The list is cleared before the query, so a failure after this point leaves it empty.
            FavoriteList.Clear();//Init Favorite List
            try
            {
                // true.ToString() gives "True", which Jet SQL reads as a boolean literal.
                command.CommandText = "SELECT * FROM " + DataTableName + " Where [IsFavorite]=" + true.ToString();
                OleDbDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                while (reader.Read())
                {
                    TreeViewModel oneItem = new TreeViewModel();
                    oneItem.FilePath = reader["FilePath"].ToString();
                    oneItem.FileName = reader["FileName"].ToString();
                    oneItem.Title = reader["Title"].ToString() != "" ? reader["Title"].ToString() : reader["FileName"].ToString();
                    oneItem.KeyName = reader["KeyName"].ToString();
                    oneItem.ParentId = Convert.ToInt32(reader["ParentID"].ToString());
                    // UpdateFavorite matches a favourite's row by its ID as well as its path.
                    oneItem.id = Convert.ToInt32(reader["ID"].ToString());
                    FavoriteList.Add(oneItem);
                }
                reader.Close();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            finally
            {
                conn.Close();
            }
        }
        /// <summary>
        /// input all of the data needed to the database;
        /// </summary>
        private void UpdateFavorite()
        {
            OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseName);
            try
            {
                conn.Open();
                OleDbCommand command = conn.CreateCommand();
                // Every flag is cleared first and then set again for each favourite, so an entry
                // removed from the list in memory loses its flag too.
                command.CommandText = "UPDATE " + DataTableName + " Set IsFavorite=" + false.ToString() + " Where [IsFavorite]=" + true.ToString();
                command.ExecuteNonQuery();
                foreach (TreeViewModel oFile in FavoriteList)
                {
                    string realPath = oFile.FilePath.Replace("file:///" + HelpOriginPath + "\\", "");
                    command.Parameters.Clear();
                    // A row is marked only when both its relative path and its ID match the
                    // favourite, so each favourite needs the id read from the database by
                    // SearchFavoriteList.
                    command.CommandText = "UPDATE " + DataTableName + " Set IsFavorite=" + true.ToString() + " Where FilePath=? AND [ID]=?";
                    command.Parameters.AddWithValue("@FilePath", realPath);
                    command.Parameters.AddWithValue("@ID", oFile.id);
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            finally
            {
                conn.Close();
            }
        }
        private void DeleteData(string filepath)
        {
            // Deletes every row stored with the given relative path; a null path is sent as "".
            // Nothing here catches errors, so any database error reaches the caller.
            OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseName);
            conn.Open();
            OleDbCommand command = conn.CreateCommand();
            command.CommandText = "DELETE FROM " + DataTableName + " Where [FilePath]=?";
            command.Parameters.AddWithValue("@FilePath", filepath ?? "");
            command.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Returns a new object filled from the row stored under the item's path; with no matching
        /// row it carries only the original FilePath. On a match, FilePath becomes the relative
        /// stored form, the last matching row wins, and id is left unset.
        /// </summary>
        public TreeViewModel GetFileInfoFromDB(TreeViewModel Item)
        {
            OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseName);
            conn.Open();
            OleDbCommand command = conn.CreateCommand();
            TreeViewModel FileInfo = new TreeViewModel();
            // Copied first so the result still carries a path when no row matches or the query
            // fails.
            FileInfo.FilePath = Item.FilePath;
            try
            {
                //查询指定路径的文件的信息
                string strRealativePath = Item.FilePath.Replace("file:///" + HelpOriginPath + "\\", "");

                command.CommandText = "SELECT * FROM " + DataTableName + " Where [FilePath]=?";
                command.Parameters.AddWithValue("@FilePath", strRealativePath);
                OleDbDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                while (reader.Read())
                {

                    FileInfo.Title = reader["Title"].ToString() != "" ? reader["Title"].ToString() : reader["FileName"].ToString();
                    FileInfo.KeyName = reader["KeyName"].ToString();
                    FileInfo.FileName = reader["FileName"].ToString();
                    FileInfo.FilePath = reader["FilePath"].ToString();
                    FileInfo.ParentId = Convert.ToInt32(reader["ParentID"].ToString());
                }
                reader.Close();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            finally
            {
                conn.Close();
            }
            return FileInfo;

        }
        private void GetFileListFromDB()
        {
            // Fills AllFileList from the topic table in the order the database returns the rows;
            // the tree and index are both built from this list afterwards.
            OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseName);
            conn.Open();
            OleDbCommand command = conn.CreateCommand();
            try
            {
                m_SearchText = m_SearchText.Replace("'", "''");
                // Script rows, marked with ParentID 65535 by AddData, are left out of the topic
                // list.
                command.CommandText = "SELECT * FROM " + DataTableName + " Where [ParentID]<>65535";
                OleDbDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                while (reader.Read())
                {
                    TreeViewModel oneItem = new TreeViewModel();
                    oneItem.Title = reader["Title"].ToString() != "" ? reader["Title"].ToString() : reader["FileName"].ToString();
                    oneItem.KeyName = reader["KeyName"].ToString();
                    oneItem.FileName = reader["FileName"].ToString();
                    oneItem.FilePath = reader["FilePath"].ToString();
                    oneItem.ParentId = Convert.ToInt32(reader["ParentID"].ToString());
                    oneItem.id = Convert.ToInt32(reader["ID"].ToString());
                    // Convert.ToInt32 throws on an empty or non-numeric Category; the catch then
                    // shows a message and AllFileList keeps only the rows read before that one.
                    oneItem.Category = (Categories)Convert.ToInt32(reader["Category"].ToString());
                    // SubTitle feeds Position, with an empty value stored as null.
                    oneItem.Position = reader["SubTitle"].ToString() != "" ? reader["SubTitle"].ToString() : null;
                    AllFileList.Add(oneItem);
                }
                reader.Close();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            finally
            {
                conn.Close();
            }
        }
        #endregion
    }

}
