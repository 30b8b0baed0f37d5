/*
 * Runs a WPF control window for an on-screen overlay. It gathers system, CPU and graphics-card
 * readings into a grouped tree, lets the user pick rows, and writes the picked rows plus any
 * running countdowns as text into a shared-memory overlay reached through MapView. Window_Loaded
 * sets things up in a fixed order: theme and registry watchers, the overlay map, the profile in
 * pfile.xml, the language file, the global key hook, and then the tree groups and three timers.
 * The one-second timer refreshes readings on a pool thread and calls UpdateInfo on the UI thread
 * to rebuild g_str. The half-second dispatcher timer ages the countdowns and pushes g_str, with
 * one countdown line per entry, to the overlay. The hotkey, countdown entries, application list
 * and text settings are edited in the window, held in collections whose last item is an add
 * placeholder once a profile is loaded, and saved back to pfile.xml.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;
using System.Drawing;
using Microsoft.Win32;
using System.Management;
using System.Timers;
using System.Globalization;
using System.ComponentModel;
using System.Threading;
using System.Reflection;
using System.Security.AccessControl;
using Run.HelpFunc;


using Norrano.EnvironmentControl;
using Norrano.GraphicsCard.Common;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Diagnostics;




namespace Run
{
    public partial class MainWindow : Window
    {
        #region DLL
              

        /// <summary>
        /// Native export from PCIv.dll whose first argument selects an action. Mode 0 writes a
        /// count as decimal text into Var3, and that count becomes pcicount. Mode 2 writes the text
        /// of entry Var2, which is shown as a PCI-E speed row. Mode 3 is called once during
        /// loading. Var3 serves as both the input buffer and the output buffer.
        /// </summary>
        [DllImport("PCIv.dll", EntryPoint = "GBFunc", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GBFunc(int Var1, int Var2, StringBuilder Var3);

        #endregion

        /// <summary>
        /// Win32 SendMessage, used to post the custom show message and WM_CLOSE (0x10) to other
        /// windows found by their title.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, uint Msg, int wParam, IntPtr lParam);

        /// <summary>
        /// Win32 FindWindow looks a window up by its title alone. It returns 0 when no window has
        /// that title.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int FindWindow(string strclassName, string strWindowName);

        #region properties
        /// <summary>
        /// Read-only accessors over the collections the window fills: MainInfo holds the tree
        /// groups, CDF the countdown entries and ApplyTo the application list.
        /// </summary>
        public ObservableCollection<TreeInfo> MainInfo
        {
            get { return _MainInfo; }
        }

        public ObservableCollection<CDFeature> CDF
        {
            get { return _cdFeature; }
        }
        public ObservableCollection<ApplyToClass> ApplyTo
        {
            get { return _applyto; }
        }

        /// <summary>
        /// Scratch selection of one card. Vendor and AdapterIndex are set just before each group is
        /// initialized or refreshed, and UpdateHardwareMonitorGroup reads them. Vendor All or a
        /// negative index means nothing is chosen.
        /// </summary>
        public GraphicsHardwareVendor Vendor { get; protected set; }
        public int AdapterIndex { get; protected set; }
        #endregion

        /// <summary>
        /// eg gathers mainboard and CPU data. Its InitObjects runs on a pool task started in the
        /// constructor, and time_Elapsed reads eg only once Support_Flag is set. cpuu holds the
        /// latest CPU usage text written by timer2_Elapsed.
        /// </summary>
        EasyGet eg = new EasyGet();
        string cpuu = "";
        /// <summary>
        /// Theme name and background code read from the color settings and exposed through UIRes.
        /// </summary>
        UIAssocate _UIRES = new UIAssocate();
        public UIAssocate UIRes
        {
            get { return _UIRES; }
        }

        /// <summary>
        /// Three clocks drive the window. time (1 s) refreshes the readings and rebuilds the
        /// overlay text. timer2 (2 s) samples CPU usage. dtimer (500 ms, on the UI thread) ages
        /// countdowns and writes to the overlay. System.Timers events arrive on pool threads, so
        /// time's handler reaches the UI through the dispatcher.
        /// </summary>
        System.Timers.Timer time = new System.Timers.Timer(1000);
        System.Timers.Timer timer2 = new System.Timers.Timer(2000);
        DispatcherTimer dtimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };

        /// <summary>
        /// Wrapper over the shared-memory overlay. It is usable once InitMap succeeds, which
        /// mapFlag records.
        /// </summary>
        MapView map = new MapView();
       
        /// <summary>
        /// Count reported by GBFunc mode 0. It bounds the GBFunc(2, i) loops in both ToDisplayText
        /// overloads.
        /// </summary>
        private int pcicount;
        
        /// <summary>
        /// Set once the mainboard and BIOS text has been appended to the title, so time_Elapsed
        /// appends it only the first time.
        /// </summary>
        private bool mbinfoflag = false;

        /// <summary>
        /// mapFlag gates the overlay shutdown in Window_Closing. bLangChanged is true while
        /// wqlLang_RegChanged rebuilds the tree, and time_Elapsed skips its work during that time.
        /// langDebug is set by a lang command-line argument and makes ImplementMultiLanguage show
        /// the chosen code.
        /// </summary>
        private bool mapFlag = false;
        private bool bLangChanged = false;
        private bool langDebug = false;

        /// <summary>
        /// Registry watchers for the color and Lang values, plus the global keyboard hook. All
        /// three are created in Window_Loaded.
        /// </summary>
        private WqlEventChange wql;
        private WqlEventChange wqlLang;
        private KeyHook kh;

        /// <summary>
        /// On/off hotkey with its modifiers, defaulting to F12 with none. LoadProfile(2) and the
        /// OnOffOSD key box replace it. cdTmpKey holds the combination typed for a new countdown
        /// until CD_OK_Btn uses it.
        /// </summary>
        private GKeyEventArgs onoffkey = new GKeyEventArgs(Key.F12, false, false, false);
        private GKeyEventArgs cdTmpKey = null;

        /// <summary>
        /// Win32 source of this window, kept so the WndProc hook stays attached.
        /// </summary>
        private HwndSource hsource;

        /// <summary>
        /// Name of the named mutex that detects a second instance. The static field keeps the mutex
        /// handle referenced while the process runs.
        /// </summary>
        static private string appGuid = "{789414C1-E35F-4FC2-884F-6B3C974D02E9}";
        private static System.Threading.Mutex mtx;

        /// <summary>
        /// Application list and countdown entries. After LoadProfile(2), each ends with a
        /// placeholder whose add is "0". Clicking the placeholder starts the add flow, and the save
        /// and hook code skip it.
        /// </summary>
        private ObservableCollection<ApplyToClass> _applyto = new ObservableCollection<ApplyToClass>();
        private ObservableCollection<CDFeature> _cdFeature = new ObservableCollection<CDFeature>();
        #region variable
        /// <summary>
        /// Overlay text for the selected rows. UpdateInfo rebuilds it, and dtimer_Tick uses it as
        /// the start of every write.
        /// </summary>
        StringBuilder g_str = new StringBuilder(4096);
        #endregion

        /// <summary>
        /// Countdowns started by hotkeys. delay counts half-second ticks and goes negative while
        /// the finished message blinks.
        /// </summary>
        List<CDShowString> cdshowlist = new List<CDShowString>();

        #region hardware monitor group
        /// <summary>
        /// Graphics state: the integrated-GPU info, the card control module, and the AMD and NVIDIA
        /// wrapper lists the module fills. m_gpuChooseInfos holds one entry per discrete card, with
        /// AMD cards numbered before NVIDIA ones, and entry i feeds tree group 4 + i.
        /// </summary>
        Norrano.EnvironmentControl.Common.Mainboard.IntegratedGraphicsInfo igpInfo;
        Norrano.Engine.GraphicsCard.GraphicsCardControlModule m_graphicsCardControlMgr;
        List<Norrano.GraphicsCard.Common.Nvidia.INvidiaGeForceGraphicsWrapper> m_nvidiaGeForceGpus;
        List<Norrano.GraphicsCard.Common.Amd.IAmdRadeonGraphicsWrapper> m_amdRadeonGpus;

        private List<GraphicsCardChooseInfo> m_gpuChooseInfos;
        #endregion

        /// <summary>
        /// Mainboard info module, created on first use by InitGroup4IGP and later used to read the
        /// integrated-GPU clock.
        /// </summary>
        Norrano.Engine.EnvironmentControl.Mainboard.SystemInfoControlModule m_systemInfoMgr;

        /// <summary>
        /// Tree groups keyed by NickID: 1 is system information, 2 is hardware monitor, 3 is
        /// integrated VGA, and 4 + i is discrete card i. ListAdd locates a group by this id, so the
        /// ids must stay unique.
        /// </summary>
        ObservableCollection<TreeInfo> _MainInfo = new ObservableCollection<TreeInfo>();
        /// <summary>
        /// Runs before InitializeComponent, so it can end the process before any UI exists. The
        /// order is: single-instance check, optional close of a SmartHUD window, background and
        /// graphics initialization, starting osduictl.exe, theme values, then the controls and
        /// command-line arguments.
        /// </summary>
        public MainWindow()
        {
            bool createdNew;

            // 避免多開，用mutex
            mtx = new Mutex(false, MainWindow.appGuid, out createdNew);

           

            // Any exception during the instance checks closes the window.
            try
            { 
              
              
                // Another instance already holds the mutex. The window titled GBOSDWnd is sent
                // WM_USER + 513, the same show message WndProc handles, and this process exits
                // with code 1.
                if (!createdNew)
                    {
                        int GyOSDwindow = FindWindow(null, "GBOSDWnd");
                        SendMessage(GyOSDwindow, 1024 + 513, 0, IntPtr.Zero);

                        System.Environment.Exit(1);
                       
                    }
                else
                {
                    //判斷是否有SmartHUD
                    int GySmappwindow = FindWindow(null, "SmartHUD");

                    // A window titled SmartHUD exists, so MyMsg(1) asks the user what to do. A
                    // return of 0 exits the process. Any other value sends WM_CLOSE (0x10) to that
                    // window and waits half a second before continuing.
                    if (GySmappwindow != 0)
                    {
                        MyMsg msg = new MyMsg(1);
                        msg.ShowDialog();

                        if (msg.GetRetValue() == 0)
                        {
                            System.Environment.Exit(1);
                        }
                        else
                        {
                            SendMessage(GySmappwindow, 0x10, 0, IntPtr.Zero);
                            System.Threading.Thread.Sleep(500);   
                        }
                    }

                }    
                 
            }
            catch { Close(); }
                  
            try
            {
                try
                {
                    // eg.InitObjects runs on a pool thread so the constructor can go on. The inner
                    // catch covers creating and starting the task.
                    Action work = () =>
                    {
                        eg.InitObjects();
                    };

                    Task t = new Task(work);
                    t.Start();
                }
                catch
                {
                    MyMsg msg = new MyMsg(101);
                    msg.ShowDialog();

                    Close();
                }

                // Creates the graphics-card module on this thread. An exception here, which
                // InitObjects rethrows, shows MyMsg(102) and closes the window.
                InitObjects();
            }
            catch
            {
                 MyMsg msg = new MyMsg(102);
                 msg.ShowDialog();
                 Close();
            }

            //檢查OSD程式是否啟動
            Process[] GYProcess = Process.GetProcessesByName("OSDUICtl");
            // Starts osduictl.exe from the startup folder when no process with that name is
            // running.
            if (GYProcess.Length == 0)
            {
                string path = System.Windows.Forms.Application.StartupPath;
                path += "\\osduictl.exe";

                Process.Start(path);
            }

            // Theme values are read here and read again in Window_Loaded, where a Type of 2 also
            // overrides the background.
            _UIRES.themeName = MyHelper.GetColorSetting("color");
            _UIRES.backgColor = MyHelper.GetColorSetting("bg");

            

            InitializeComponent();

            // The color picker shows only the canvas, without alpha or the advanced button. Red is
            // the default until LoadProfile sets the stored color.
            _colorPicker.ColorMode = Xceed.Wpf.Toolkit.ColorMode.ColorCanvas; 
            _colorPicker.UsingAlphaChannel = false;
            _colorPicker.ShowAdvancedButton = false;
            _colorPicker.SelectedColor = Colors.Red;

            // Hooks the position selector and the close button. SAC_OnChangeValue copies the
            // selector position into the X and Y boxes.
            AddressSelector.OnChangeValue += new EventHandler<SACEventArgs>(SAC_OnChangeValue);

            commbtn.ClickEvent += new GYUIL.CommandButton.ClickEventHandler(commbtn_ClickEvent);

            #region 讀取輸入參數
            string[] argList = Environment.GetCommandLineArgs();

            // Arguments are checked only at positions 1, 3, 5 and so on. For example, "app.exe
            // lang" sets langDebug, while lang in position 2 is not seen.
            for (int argCounter = 1; argCounter < argList.Length; argCounter += 2)
            {
                if (argList[argCounter].Equals("lang"))
                    langDebug = true;
            }
            #endregion

        }

        private void commbtn_ClickEvent(object sender, EventArgs e)
        {
            Close();
        }

        #region Multi-way Control
        /// <summary>
        /// Writes the selector's percentages into the X and Y boxes through the dispatcher,
        /// truncated to whole numbers, so 42.7 shows as 42. Nothing is saved until SetOSDCtrl runs.
        /// </summary>
        private void SAC_OnChangeValue(object sender, SACEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                _Xpoint.Text = ((int)e.XPercent).ToString();
                _Ypoint.Text = ((int)e.YPercent).ToString();

            }));
        }
        #endregion

        /// <summary>
        /// Hooks WndProc once the window handle exists, which is when an HwndSource can first be
        /// obtained for this window.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            hsource = PresentationSource.FromVisual(this) as HwndSource;
            hsource.AddHook(WndProc);
        }
        /// <summary>
        /// Builds the running state in order. LoadProfile(2) must run before the hook starts so
        /// that onoffkey and the countdown keys are known. InitGpuTableComboBox must run before the
        /// per-card groups, which read m_gpuChooseInfos.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
            // The font size box takes two digits with a blank prompt, so sizes run from 0 to 99.
            _FontSize.Mask = "00";
            _FontSize.PromptChar = ' ';

            #region windows title
            // 讀取ver.xml 寫入主介面標題
            string tmp = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "ver.xml");
            // Only the date of the first Version element reaches the title, followed by a line
            // break. time_Elapsed later appends the mainboard and BIOS text after it.
            if (File.Exists(tmp))
            {                
                using StreamReader sr = new StreamReader(new FileStream(tmp, FileMode.Open));
                XmlDocument doc = new XmlDocument();
                doc.Load(sr);

                XmlNode node1 = doc.SelectSingleNode("descendant::Version");
                tmp = ((XmlElement)node1).GetAttribute("name");
                String date = ((XmlElement)node1).GetAttribute("date");
                tmp += " " + date;

                _MBName.Text = "3DOSD Ver " + date + '\n';
            }
            #endregion
           
            #region BACKGROUND & LED theme setting
            /////////////////////////////////////////////////////////

            _UIRES.themeName = MyHelper.GetColorSetting("color");
            _UIRES.backgColor = MyHelper.GetColorSetting("bg");
           
            // Type 1 swaps in the alternate logo. Type 2 hides GameBar, removes the border and
            // forces background code 2. Any other value keeps the XAML defaults.
            if(MyHelper.GetColorSetting("Type").Equals("1"))
            {
                BitmapImage logomove = new BitmapImage();
                logomove.BeginInit();
                logomove.UriSource = new Uri("pack://application:,,,/Img/seltevia.png");
                logomove.CacheOption = BitmapCacheOption.OnLoad;
                logomove.EndInit();
                MainLogo.Source = logomove;
            }
            else  if(MyHelper.GetColorSetting("Type").Equals("2"))
            { 
                GameBar.Visibility = System.Windows.Visibility.Hidden;
                MainBorder.BorderThickness = new Thickness(0);
                _UIRES.backgColor = "2";
            }
            
           

            // Copies the resolved theme and background into the application settings.
            Properties.Settings.Default["Color"] = _UIRES.themeName;
            Properties.Settings.Default["BG"] = _UIRES.backgColor;
           
            //actiove driver color change event
            wql = new WqlEventChange(("HKEY_LOCAL_MACHINE"),
               @"Software\norrano\appcenter", "color");

            // Watches the color value under HKLM\Software\norrano\appcenter. wql_RegChanged then
            // refreshes only the theme name.
            wql.RegChanged += new EventHandler(wql_RegChanged);
            wql.Start();

            //actiove language change  event
             wqlLang = new WqlEventChange(("HKEY_LOCAL_MACHINE"),
               @"Software\norrano\appcenter", "Lang");

            // Watches the Lang value under the same key. wqlLang_RegChanged reapplies the texts
            // and rebuilds the tree.
            wqlLang.RegChanged += new EventHandler(wqlLang_RegChanged);
            wqlLang.Start();
            #endregion
            #region OSD init
            /////////////////////////////////////////////////////////
            // OSD Init
            SetOSD.IsChecked = false;
            // Name of the shared-memory object in the Global namespace. The same StringBuilder is
            // later reused as GBFunc's output buffer, so its text changes after InitMap.
            StringBuilder shareStr = new StringBuilder("Global\\GBShareMemoryObject"); // share memory ctrl str
           
            // When the map opens, the check box mirrors the overlay's current enable state and
            // mapFlag allows the cleanup at close. When the map does not open, the check box is
            // disabled.
            if (map.InitMap(shareStr) == true)
            {
                if (map.MapChkEnable() == true)
                    SetOSD.IsChecked = true;
                else
                    SetOSD.IsChecked = false;

                mapFlag = true;
            }
            else
            {
                SetOSD.IsEnabled = false;

            }

        
             // Loads everything from pfile.xml: text settings, hotkey, application list and
             // countdowns.
             LoadProfile(2);
           
             ImplementMultiLanguage();
           
            #endregion
            /////////////////////////////////////////////////////////
            // Main Global key(OnOFF) Init
            kh = new KeyHook();
            // Only the key of each real countdown goes to the hook, and the placeholder is
            // skipped. Modifiers are compared later in kh_CDKeyPress.
            if(_cdFeature.Count !=0)
                foreach (CDFeature cdf in _cdFeature)
                {
                    if (cdf.add != "0")
                        kh.cdkey.Add(cdf.key.key);
                }

            // Hotkey handlers. Both compare the key and all three modifiers against the stored
            // combinations.
            kh.OnOnOffKeyPress += new EventHandler<GKeyEventArgs>(kh_OnOnOffKeyPress);
            kh.CDKeyPress += new EventHandler<GKeyEventArgs>(kh_CDKeyPress);

            // LoadProfile(2) above sets onoffkey from the profile, so it must run before the hook
            // starts. Without a profile the key stays F12, the hook's own default.
            kh.OnOffKey = onoffkey.key;
            kh.StartHook();

            #region Main Info
            ///////////////////////////////////////////////////////////////////////////////////
            //實作HW Monitor
            TreeInfo Ti0 = new TreeInfo();
            // Group 1 gets three fixed rows. time_Elapsed fills CPU information and CPU Usage,
            // while FPS is drawn by the overlay itself when selected, as UpdateInfo shows.
            Ti0.TName = "System Information";
            Ti0.NickID = 1; // setting prefix
            _MainInfo.Add(Ti0);

            ListAdd(1, "FPS", "");
            ListAdd(1, "CPU information", "");
            ListAdd(1, "CPU Usage", "1 %");           

                //增加 Hardware Monitor tree included Master info;
                TreeInfo Ti1 = new TreeInfo();
                Ti1.NickID = 2; // setting prefix
                Ti1.TName = "Hardware Monitor"; //setting title
                _MainInfo.Add(Ti1);

                // eg receives ListAdd as its callback, so any rows it reports go through the same
                // UI-thread update path.
                eg.externFuncObj = ListAdd; //填物件

                
                // GBFunc mode 0 overwrites shareStr with a count in decimal text. Convert.ToInt32
                // throws on any other text, which would end Window_Loaded at this point.
                GBFunc(0, 0, shareStr);
               
                string a = shareStr.ToString();
                pcicount = Convert.ToInt32(a);
                #region 取得GPU選單
                {
                    try
                    {
                        // Fills m_gpuChooseInfos from the card module. When InitObjects found no
                        // supported AMD or NVIDIA card, the list stays empty and no card groups
                        // are added.
                        InitGpuTableComboBox();
                    }
                    catch (System.IndexOutOfRangeException)
                    {
                        MyMsg msg = new MyMsg(103);

                        msg.ShowDialog();

                        Close();
                    }
                    catch (Exception ex)
                    {
                        MyMsg msg = new MyMsg();
                        msg.SetMsgType(ex.ToString(), 0);

                        msg.ShowDialog();

                        Close();
                    }
                #endregion
                #region 增加GPU 表格
                    {
                        // Adds one group per card with NickID 4 + i. The title carries a number
                        // only when there are several cards, so two cards give Vga Card 1 and Vga
                        // Card 2.
                        for (int i = 0; i < m_gpuChooseInfos.Count; ++i)
                        {
                            TreeInfo Ti2 = new TreeInfo();
                            Ti2.NickID = 4 +i;
                            if (m_gpuChooseInfos.Count != 1)
                                Ti2.TName = "Vga Card " + (i + 1).ToString(); //setting title
                            else
                                Ti2.TName = "Vga Card";

                            _MainInfo.Add(Ti2);
                            
                            // InitHardwareMonitorGroup sets Vendor and AdapterIndex for card i and
                            // adds its static rows. UpdateHardwareMonitorGroup then uses those
                            // values for the first readings, so the two calls must stay in this
                            // order.
                            InitHardwareMonitorGroup(i);
                            UpdateHardwareMonitorGroup(i + 4);
                        }

                        // The integrated-graphics group 3 is added after the card groups, so it
                        // appears below them in the tree.
                        InitGroup4IGP();

                        shareStr = shareStr.Clear();

                        // GBFunc mode 3 is called once with the cleared buffer before the timers
                        // start.
                        GBFunc(3, 0, shareStr);
                        a = shareStr.ToString();
                        #endregion

                        g_str.Clear();

                        // The timers start only after the tree is built, because their handlers
                        // walk _MainInfo and m_gpuChooseInfos.
                        timer2.Elapsed += new ElapsedEventHandler(timer2_Elapsed);
                        timer2.Enabled = true;

                        time.Elapsed += new ElapsedEventHandler(time_Elapsed);
                        time.Enabled = true;

                        dtimer.Tick += new EventHandler(dtimer_Tick);
                        dtimer.Start();

                        cdshowlist.Clear();
                    }
                }

                ///////////////////////////////////////////////////////////////////////////////////
                #endregion
           

        }

        /// <summary>
        /// Runs synchronously on the UI thread. bLangChanged makes time_Elapsed skip while the
        /// groups are cleared and rebuilt in the same order as Window_Loaded. Rows are re-created
        /// with IsSelected false, so the overlay shows no rows until the user selects them again.
        /// </summary>
        void wqlLang_RegChanged(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                bLangChanged = true;

                ImplementMultiLanguage();

                #region Main Info Refresh
                /////////////////////////////////////////////////////////////////////////////////////////////
                _MainInfo.Clear();

                TreeInfo Ti0 = new TreeInfo();
                Ti0.TName = "System Information";
                Ti0.NickID = 1; // setting prefix
                _MainInfo.Add(Ti0);

                ListAdd(1, "FPS", "");
                ListAdd(1, "CPU information", "");
                ListAdd(1, "CPU Usage", "1 %");

                //增加 Hardware Monitor tree included Master info;
                TreeInfo Ti1 = new TreeInfo();
                Ti1.NickID = 2; // setting prefix
                Ti1.TName = "Hardware Monitor"; //setting title
                _MainInfo.Add(Ti1);

                eg.externFuncObj = ListAdd; //填物件

                // Builds a fresh buffer and count for the rebuilt card groups, in the same way
                // Window_Loaded does.
                StringBuilder shareStr = new StringBuilder("Global\\GBShareMemoryObject"); 
                GBFunc(0, 0, shareStr);

                string a = shareStr.ToString();
                pcicount = Convert.ToInt32(a);

                #region 取得GPU選單
                try
                {
                    InitGpuTableComboBox();
                }
                catch (System.IndexOutOfRangeException)
                {
                    MyMsg msg = new MyMsg(103);

                    msg.ShowDialog();

                    Close();
                }
                catch (Exception ex)
                {
                    MyMsg msg = new MyMsg();
                    msg.SetMsgType(ex.ToString(), 0);

                    msg.ShowDialog();

                    Close();
                }
                #endregion

                for (int i = 0; i < m_gpuChooseInfos.Count; ++i)
                {
                    TreeInfo Ti2 = new TreeInfo();
                    Ti2.NickID = 4 + i;
                    if (m_gpuChooseInfos.Count != 1)
                        Ti2.TName = "Vga Card " + (i + 1).ToString(); //setting title
                    else
                        Ti2.TName = "Vga Card";

                    _MainInfo.Add(Ti2);


                    InitHardwareMonitorGroup(i);
                    UpdateHardwareMonitorGroup(i + 4);
                }

                InitGroup4IGP();
                #endregion

                // Lets time_Elapsed resume updating on its next tick.
                bLangChanged = false;

            }));
           
        }

        /// <summary>
        /// Stops the reading timers, then turns off and closes the shared overlay before the hook and
        /// the countdown timer stop. The registry watchers are disposed later on the dispatcher
        /// queue.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            try
            {
                // BeginInvoke queues the disposal, so it runs after this handler returns.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if(wql !=null)
                        wql.Dispose();

                    if (wqlLang != null)
                        wqlLang.Dispose();
                }));

            }
            catch { }

            time.Dispose();
            timer2.Dispose();

            // Only when the map opened: if the overlay is enabled, its text is replaced with an
            // empty string and it is disabled, and then the map is closed.
            if (mapFlag == true)
            {
                if (map.MapChkEnable() == true)
                {
                    StringBuilder osdoff = new StringBuilder("");
                    map.SetMapInfo(0, 1, osdoff);
                    map.MapSetEnable(false);
                }
                 
                map.CloseMap();

            }
            if (kh != null)
                kh.UnHook();

                  
            dtimer.Stop();

            // Sends WM_CLOSE to a window titled OSD when one exists.
            int OsdWindow = FindWindow(null, "OSD");
            if (OsdWindow != 0)
            {
                SendMessage(OsdWindow, 0x10, 0, IntPtr.Zero);
            }

        }

        /// <summary>
        /// Moves the window with the mouse while the left button is held.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }


        /// <summary>
        /// Reads pfile.xml, or the given path, into the controls and collections. A type of 1 reads
        /// only the TEXT element (font size, position and color), and any type above 1 also reads
        /// the hotkey, application list and countdowns. A missing file changes nothing. A missing
        /// element or a non-numeric attribute throws out of the method.
        /// </summary>
        private void LoadProfile(int type ,string path="")
        {
            string tmpfn = "";

            // KeyString
            bool bSame = false;
            StringBuilder Serial = new StringBuilder();
            // Icon used for listed applications whose file no longer exists.
            Uri myUri = new Uri("pack://application:,,,/Img/app.png", UriKind.RelativeOrAbsolute);
            ImageSource defaultIcon = BitmapFrame.Create(myUri);
            //////////////////////////////////////////////////////////////////////

            if (path != "")
                tmpfn = path;
            else
                tmpfn = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "pfile.xml");

          
            if (File.Exists(tmpfn))
            {
                using StreamReader sr = new StreamReader(new FileStream(tmpfn, FileMode.Open));
                XmlDocument doc = new XmlDocument();
                // With XmlResolver set to null, the loader does not fetch external entities or
                // DTDs.
                doc.XmlResolver = null;
                doc.Load(sr);

                XmlNode node1 = doc.SelectSingleNode("descendant::TEXT");
                tmpfn = ((XmlElement)node1).GetAttribute("size");
                _FontSize.Text = tmpfn;

                // position
                tmpfn = ((XmlElement)node1).GetAttribute("ofx");
                _Xpoint.Text = tmpfn;
                tmpfn = ((XmlElement)node1).GetAttribute("ofy");
                _Ypoint.Text = tmpfn;

                // Moves the position selector to the stored percentages, so X and Y must be
                // integers.
                AddressSelector.SetNewSAC2(int.Parse(_Xpoint.Text), int.Parse(_Ypoint.Text));

                // color holds the ARGB value as a decimal UInt32. For example, 4294901760 formats
                // as #FFFF0000, which is opaque red.
                tmpfn = ((XmlElement)node1).GetAttribute("color");
                UInt32 ui = UInt32.Parse(tmpfn);
                string strHexColor = string.Format("#{0:X8}", ui);
                _colorPicker.SelectedColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(strHexColor);

                if (type > 1) // load all
                {
                    // The scan attribute is read as a virtual-key code and converted to a WPF Key.
                    // Each modifier attribute counts as set for any value except "0".
                    node1 = doc.SelectSingleNode("descendant::TheKey");
                    tmpfn = ((XmlElement)node1).GetAttribute("scan");

                    Key ok = KeyInterop.KeyFromVirtualKey(int.Parse(tmpfn));
                    onoffkey = new GKeyEventArgs(ok, false, false, false);

                    tmpfn = ((XmlElement)node1).GetAttribute("ctrl");
                    if (!tmpfn.Equals("0"))
                    {
                        onoffkey.ctrl = true;
                        Serial.Append("Ctrl+");
                    }

                    tmpfn = ((XmlElement)node1).GetAttribute("alt");
                    if (!tmpfn.Equals("0"))
                    {
                        onoffkey.alt = true;
                        Serial.Append("Alt+");
                    }

                    tmpfn = ((XmlElement)node1).GetAttribute("shift");
                    if (!tmpfn.Equals("0"))
                    {
                        onoffkey.shift = true;
                        Serial.Append("Shift+");
                    }

                    // The key text is built in Ctrl, Alt, Shift order, for example Ctrl+Shift+F9.
                    // The countdown strings below are built the same way, so they can be compared
                    // with it.
                    Serial.Append(ok.ToString());

                    OnOffOSD.Text = Serial.ToString();

                    // The placeholder is added first and each item is inserted at index 0, so the
                    // placeholder stays last. Items appear in reverse file order: file items A
                    // then B give B, A, placeholder.
                    _applyto.Clear();
                    ApplyToClass a0 = new ApplyToClass("", "", null);
                    a0.add = "0";
                    _applyto.Add(a0);

                    node1 = doc.SelectSingleNode("descendant::Apply");
                    XmlNodeList nodeList = node1.ChildNodes;
                   
                    // Reading stops at the first child that is not an Item element. Existing files
                    // get their own associated icon, while missing paths keep the entry with the
                    // default icon.
                    foreach (XmlNode xn in nodeList)
                    {
                        XmlElement xe = (XmlElement)xn;
                        if(!xe.LocalName.Equals("Item"))
                            break;

                        tmpfn = xe.GetAttribute("Path");
                        if (System.IO.File.Exists(tmpfn))
                        {
                            ApplyToClass a = new ApplyToClass(tmpfn, System.IO.Path.GetFileName(tmpfn), System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.Icon.ExtractAssociatedIcon(tmpfn).Handle, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()));

                            _applyto.Insert(0, a);
                        }
                        else
                        {
                            var ata = new ApplyToClass(tmpfn, System.IO.Path.GetFileName(tmpfn), defaultIcon);

                            _applyto.Insert(0, ata);
                        }
                    }

                   _cdFeature.Clear();
                    CDFeature cf2 = new CDFeature();
                    cf2.add = "0";
                    _cdFeature.Add(cf2);

                    // Uses the same ordering as the application list. An entry whose key text
                    // equals the hotkey text is skipped. An entry whose key text is already
                    // present is also skipped, which keeps the first one read.
                    node1 = doc.SelectSingleNode("descendant::CDFEATURE");
                    nodeList = node1.ChildNodes;
                    foreach (XmlNode xn in nodeList)
                    {
                        XmlElement xe = (XmlElement)xn;
                        if (!xe.LocalName.Equals("Item"))
                            break;

                        var cdf = new CDFeature();
                        Serial.Clear();

                        tmpfn = xe.GetAttribute("scan");

                        Key ck = KeyInterop.KeyFromVirtualKey(int.Parse(tmpfn));

                        cdf.key = new GKeyEventArgs(ck, false, false, false);

                        tmpfn = xe.GetAttribute("ctrl");
                        if (!tmpfn.Equals("0"))
                        {
                            cdf.key.ctrl = true;
                            Serial.Append("Ctrl+");
                        }

                        tmpfn = xe.GetAttribute("alt");
                        if (!tmpfn.Equals("0"))
                        {
                            cdf.key.alt = true;
                            Serial.Append("Alt+");
                        }

                        tmpfn = xe.GetAttribute("shift");
                        if (!tmpfn.Equals("0"))
                        {
                            cdf.key.shift = true;
                            Serial.Append("Shift+");
                        }

                        Serial.Append(cdf.key.key.ToString());

                        cdf.keyString = Serial.ToString();

                        if (!OnOffOSD.Text.Equals(cdf.keyString))
                        {
                            tmpfn = xe.GetAttribute("hours");
                            cdf.hours = int.Parse(tmpfn);

                            tmpfn = xe.GetAttribute("mins");
                            cdf.mins = int.Parse(tmpfn);

                            tmpfn = xe.GetAttribute("secs");
                            cdf.secs = int.Parse(tmpfn);

                            // showTime is plain text without padding, for example 0 : 5 : 30. The
                            // message to show is the element's inner text.
                            cdf.showTime = cdf.hours + " : " + cdf.mins + " : " + cdf.secs;
                            cdf.inform = xe.InnerText;

                            bSame = false;
                            foreach (CDFeature cdf2 in _cdFeature)
                            {
                                if (cdf2.keyString.Equals(cdf.keyString))
                                {
                                    bSame = true;
                                    break;
                                }
                            }

                            if (bSame == false)
                            {
                                _cdFeature.Insert(0, cdf);
                            }
                        }
                    }

                    
                }

                sr.Close();
            }
        }

        /// <summary>
        /// Applies the settings panel to the overlay and writes it to the TEXT element of
        /// pfile.xml: font size, position and color. Nothing is applied or saved when pfile.xml is
        /// missing.
        /// </summary>
        private void SetOSDCtrl()
        {
            #region Font Size,Color

            string tmpfn = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "pfile.xml");
            if (File.Exists(tmpfn))
            {
               
                XmlDocument doc = new XmlDocument();
                doc.Load(tmpfn);

                // Font size
                XmlNode node1 = doc.SelectSingleNode("OSD/Main/TEXT");
  
                XmlElement xe = (XmlElement)node1; 
                xe.SetAttribute("size", _FontSize.Text);
                
                int fontSize = int.Parse(_FontSize.Text);
                map.MapSetFontSize(fontSize); //set font size

                // position
                xe.SetAttribute("ofx", _Xpoint.Text);
                xe.SetAttribute("ofy", _Ypoint.Text);

                 // setting adress
                UInt32 adrA =0;

                // Position is packed with X in the high 16 bits and Y in the low 16 bits. For
                // example, X 90 and Y 10 give 90 × 65536 + 10 = 5898250. Both boxes must hold
                // non-negative integers, or UInt32.Parse throws.
                adrA = (UInt32.Parse(_Xpoint.Text) << 16);
                adrA += UInt32.Parse(_Ypoint.Text);

                map.MapSetAdr(adrA);

                System.Windows.Media.Color tmpColor = _colorPicker.SelectedColor;   

                String hex = string.Empty;
                try
                {
                    // The color is formatted as eight hex digits in AARRGGBB order and read back
                    // as a UInt32, the same decimal form LoadProfile parses.
                    hex = tmpColor.A.ToString("X2") + tmpColor.R.ToString("X2") + tmpColor.G.ToString("X2") + tmpColor.B.ToString("X2");
                    
                    adrA = Convert.ToUInt32(hex, 16);

                }
                catch { }

                xe.SetAttribute("color", adrA.ToString()); 

                map.MapSetColor(adrA); //set color

                // Saves the whole document, keeping the other elements as they were loaded.
                doc.Save(tmpfn);
            }


            #endregion


     
        }

        #region get and update info list

        #region Init VGA Card List
        #region 初始化顯示卡物件
        /// <summary>
        /// Creates the graphics control module once, and later calls return at once. The lists are
        /// created before the support checks, so they exist even when the module is then disposed
        /// and set to null, either because it is unsupported or because it sees no AMD or NVIDIA
        /// GPU. Exceptions are rethrown to the constructor.
        /// </summary>
        private void InitObjects()
        {
            if (m_graphicsCardControlMgr != null)
            {
                return;
            }

            try
            {
                m_graphicsCardControlMgr = new Norrano.Engine.GraphicsCard.GraphicsCardControlModule();

                m_gpuChooseInfos = new List<GraphicsCardChooseInfo>();

                m_nvidiaGeForceGpus = new List<Norrano.GraphicsCard.Common.Nvidia.INvidiaGeForceGraphicsWrapper>();
                m_amdRadeonGpus = new List<Norrano.GraphicsCard.Common.Amd.IAmdRadeonGraphicsWrapper>();

                
                if (m_graphicsCardControlMgr.Supported == false)
                {

                    m_graphicsCardControlMgr.Dispose();
                    m_graphicsCardControlMgr = null;
                    return;
                }

                if (m_graphicsCardControlMgr.AmdGpuCount == 0 && m_graphicsCardControlMgr.NvidiaGpuCount == 0)
                {

                    m_graphicsCardControlMgr.Dispose();
                    m_graphicsCardControlMgr = null;
                    return;
                }
            }
            catch
            {
                throw;
            }


        }
        #endregion

        #region 初始化 Gpu Chooser Table + GpuChooser的內容訊息
        /// <summary>
        /// Rebuilds m_gpuChooseInfos from the module's AMD and NVIDIA wrappers: AMD cards first,
        /// then NVIDIA, numbered from 1, with card 1 the only one checked. It returns with an empty
        /// list when the module is missing or reports no card. Exceptions inside the try, including
        /// the one thrown for an empty table, are written to the console and not passed on.
        /// </summary>
        private void InitGpuTableComboBox()
        {
            int sequenceNo = 0;

            if (m_graphicsCardControlMgr == null)
            {
                return;
            }

            if (m_nvidiaGeForceGpus == null)
            {
                return;
            }

            if (m_amdRadeonGpus == null)
            {
                return;
            }

            if (m_gpuChooseInfos == null)
            {
                return;
            }

            if (m_gpuChooseInfos.Count > 0)
            {
                m_gpuChooseInfos.Clear();
            }

            if (m_graphicsCardControlMgr.AmdGpuCount == 0 &&
                m_graphicsCardControlMgr.NvidiaGpuCount == 0)
            {
                return;
            }

            try
            {
                // get the object from driver control module and save to m_ gpu table

                m_graphicsCardControlMgr.GetObjects(ref m_amdRadeonGpus);

                if (m_amdRadeonGpus.Count == 0)
                {
                    Console.WriteLine("this.m_amdRadeonGpus.Count = 0");
                }

                m_graphicsCardControlMgr.GetObjects(ref m_nvidiaGeForceGpus);
                if (m_nvidiaGeForceGpus.Count == 0)
                {
                    Console.WriteLine("this.m_nvidiaGeForceGpus.Count = 0");
                }

                if (m_amdRadeonGpus.Count == 0 && m_nvidiaGeForceGpus.Count == 0)
                {
                    return;
                }

                sequenceNo = 1;

                ////////////
                //  Start to List Build Group, set the vendor information in combo box list and the check status
                foreach (Norrano.GraphicsCard.Common.Amd.IAmdRadeonGraphicsWrapper gpu in m_amdRadeonGpus)
                {
                    GraphicsCardChooseInfo gpuChooseInfo = new GraphicsCardChooseInfo();

                    if (string.IsNullOrEmpty(gpu.DisplayName) == false)
                    {
                        // The title is the sequence number, the product name and, when present,
                        // the display name in brackets. For example, the second card reads "2. "
                        // followed by its product name.
                        gpuChooseInfo.Title = string.Format("{0}. {1} [{2}]", sequenceNo, gpu.ProductName, gpu.DisplayName);

                    }
                    else
                    {
                        gpuChooseInfo.Title = string.Format("{0}. {1}", sequenceNo, gpu.ProductName);
                    }

                    gpuChooseInfo.SequenceIndex = sequenceNo;

                    gpuChooseInfo.Vendor = gpu.Vendor;
                    // Each entry gets exactly one adapter index here, and AdapterIndexList[0] is
                    // the index the monitor groups use.
                    gpuChooseInfo.AdapterIndexList.Add(gpu.AdapterIndex);
                    if (sequenceNo == 1)
                    {
                        gpuChooseInfo.bChecked = true;
                    }

                    m_gpuChooseInfos.Add(gpuChooseInfo);

                    sequenceNo++;
                }

                foreach (Norrano.GraphicsCard.Common.Nvidia.INvidiaGeForceGraphicsWrapper gpu in m_nvidiaGeForceGpus)
                {
                    GraphicsCardChooseInfo gpuChooseInfo = new GraphicsCardChooseInfo();

                    if (string.IsNullOrEmpty(gpu.DisplayName) == false)
                    {
                        gpuChooseInfo.Title = string.Format("{0}. {1} [{2}]", sequenceNo, gpu.ProductName, gpu.DisplayName);

                    }
                    else
                    {
                        gpuChooseInfo.Title = string.Format("{0}. {1}", sequenceNo, gpu.ProductName);
                    }

                    gpuChooseInfo.SequenceIndex = sequenceNo;

                    gpuChooseInfo.Vendor = gpu.Vendor;
                    gpuChooseInfo.AdapterIndexList.Add(gpu.AdapterIndex);
                    if (sequenceNo == 1)
                    {
                        gpuChooseInfo.bChecked = true;
                    }

                    m_gpuChooseInfos.Add(gpuChooseInfo);

                    sequenceNo++;
                }

                if (m_gpuChooseInfos.Count == 0)
                {
                    throw new System.IndexOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region 取得顯示卡的頭訊息
        /// <summary>
        /// Reports the first checked entry that has adapters, giving its vendor and all its adapter
        /// indices. With no such entry the vendor stays All and the table is empty. A null table
        /// makes the method return at once.
        /// </summary>
        private void RetrieveGpuAdjustInfo(ref GraphicsHardwareVendor pVendor, ref List<int> pAdapterIndexTable)
        {
            pVendor = GraphicsHardwareVendor.All;

            if (pAdapterIndexTable == null)
            {
                return;
            }

            if (pAdapterIndexTable.Count > 0)
            {
                pAdapterIndexTable.Clear();
            }

            if (m_gpuChooseInfos.Count == 0)
            {
                return;
            }

            foreach (GraphicsCardChooseInfo gpuInfo in m_gpuChooseInfos)
            {
                if (gpuInfo.bChecked == false)
                {
                    continue;
                }

                if (gpuInfo.AdapterIndexList.Count == 0)
                {
                    continue;
                }

                pVendor = gpuInfo.Vendor;

                foreach (int adapterIndex in gpuInfo.AdapterIndexList)
                {
                    pAdapterIndexTable.Add(adapterIndex);
                }

                break;
            }
        }

        /// <summary>
        /// Single-adapter form: gives the first index from the list version, or -1 with vendor All
        /// when no entry qualifies.
        /// </summary>
        private void RetrieveGpuAdjustInfo(ref GraphicsHardwareVendor pVendor, ref int pAdapterIndex)
        {
            pVendor = GraphicsHardwareVendor.All;
            pAdapterIndex = -1;

            List<int> adapterIndexTable = new List<int>();

            RetrieveGpuAdjustInfo(ref pVendor, ref adapterIndexTable);

            if (adapterIndexTable.Count == 0)
            {
                return;
            }

            pAdapterIndex = adapterIndexTable[0];
        }
        #endregion

        #region 初始化 Hardware Monitor Group
        /// <summary>
        /// Adds the static rows for one AMD card to group nickid: model (prefixed Master on the
        /// CrossfireX master), driver version and VBIOS version, plus CrossfireX state for the
        /// master. An adapter index not found in m_amdRadeonGpus adds nothing.
        /// </summary>
        private void InitInformationGroup4Amd(int adapterIndex, int nickid)
        {
            int index = 0;


            index = Norrano.GraphicsCard.Common.FindData.IndexOf(adapterIndex, ref m_amdRadeonGpus);
            if (index < 0)
            {
                return;
            }

            if (index >= m_amdRadeonGpus.Count)
            {
                return;
            }

            Norrano.GraphicsCard.Common.Amd.IAmdRadeonGraphicsWrapper gpuManager = m_amdRadeonGpus[index];

            if (gpuManager == null)
            {
                return;
            }

            if (gpuManager.CrossfireXMasterAdapter == true)
            {
                ListAdd(nickid, "GPU Model Name", "Master " + gpuManager.ProductName);
            }
            else
            {
                ListAdd(nickid, "GPU Model Name", gpuManager.ProductName);
            }

            string driverVersion;
            // The driver version is asked per vendor, not per card, so every AMD group shows the
            // same value. Empty text becomes unknown.
            m_graphicsCardControlMgr.GetDriverVersion(GraphicsHardwareVendor.AMD, out driverVersion);
            if (string.IsNullOrEmpty(driverVersion) == false)
            {
                ListAdd(nickid, "Driver Version", driverVersion);
            }
            else
            {
                ListAdd(nickid, "Driver Version", "unknown");
            }

            GraphicsVideoBiosInfo vBiosInfo = new GraphicsVideoBiosInfo();
            gpuManager.GetVideoBiosInfo(ref vBiosInfo);
            if (string.IsNullOrEmpty(vBiosInfo.Version) == false)
            {
                ListAdd(nickid, "VBIOS Version", vBiosInfo.Version);
            }
            else
            {
                ListAdd(nickid, "VBIOS Version", "unknown");
            }

            if (gpuManager.CrossfireXMasterAdapter == true)
            {
                ListAdd(nickid, "CrossfireX Support", gpuManager.CrossfireXSupported.ToString());
                ListAdd(nickid, "CrossfireX Enable", gpuManager.CrossfireXEnabled.ToString());

                // The multi-card row counts all AMD wrappers, so three cards give "3 way". It
                // appears only when CrossfireX is enabled and there is more than one card.
                if (gpuManager.CrossfireXEnabled == true && m_amdRadeonGpus.Count > 1)
                {
                    ListAdd(nickid, "Multi card info", m_amdRadeonGpus.Count.ToString() + " way");
                }
            }
        }

        /// <summary>
        /// NVIDIA counterpart of InitInformationGroup4Amd. The model has no prefix, the BIOS row is
        /// named VBIOS, and the SLI rows are added for every card rather than only for a master.
        /// </summary>
        private void InitInformationGroup4Nvidia(int adapterIndex, int nickid)
        {

            int index = 0;

            index = Norrano.GraphicsCard.Common.FindData.IndexOf(adapterIndex, ref m_nvidiaGeForceGpus);
            if (index < 0)
            {
                return;
            }

            if (index >= m_nvidiaGeForceGpus.Count)
            {
                return;
            }

            Norrano.GraphicsCard.Common.Nvidia.INvidiaGeForceGraphicsWrapper gpuManager = m_nvidiaGeForceGpus[index];

            if (gpuManager == null)
            {
                return;
            }

            ListAdd(nickid, "GPU Model Name", gpuManager.ProductName);

            string driverVersion;
            m_graphicsCardControlMgr.GetDriverVersion(GraphicsHardwareVendor.Nvidia, out driverVersion);
            if (string.IsNullOrEmpty(driverVersion) == false)
            {
                ListAdd(nickid, "Driver Version", driverVersion);
            }
            else
            {
                ListAdd(nickid, "Driver Version", "unknown");
            }

            GraphicsVideoBiosInfo vBiosInfo = new GraphicsVideoBiosInfo();
            gpuManager.GetVideoBiosInfo(ref vBiosInfo);
            if (string.IsNullOrEmpty(vBiosInfo.Version) == false)
            {
                ListAdd(nickid, "VBIOS", vBiosInfo.Version);
            }
            else
            {
                ListAdd(nickid, "VBIOS", "unknown");
            }

            ListAdd(nickid, "SLI Support", gpuManager.SliSupported.ToString());
            ListAdd(nickid, "SLI Enable", gpuManager.SliEnabled.ToString());

            if (gpuManager.SliEnabled == true && m_nvidiaGeForceGpus.Count > 1)
            {
                ListAdd(nickid, "Multi card info", m_nvidiaGeForceGpus.Count.ToString() + " way");
            }

        }
        #endregion
        #endregion


        #region 初始化顯示卡監控表格
        /// <summary>
        /// Sets Vendor and AdapterIndex from entry selectedIndex4ComboBox and adds that card's
        /// static rows to group index + 4. An index out of range, or an entry without adapters,
        /// throws. Vendors other than AMD and NVIDIA add no rows.
        /// </summary>
        private void InitHardwareMonitorGroup(int selectedIndex4ComboBox)
        {

            GraphicsCardChooseInfo gpuChooseInfo = m_gpuChooseInfos[selectedIndex4ComboBox];

            if (gpuChooseInfo == null)
            {
                return;
            }

            this.Vendor = gpuChooseInfo.Vendor;
            this.AdapterIndex = gpuChooseInfo.AdapterIndexList[0];

            switch (Vendor)
            {
                case GraphicsHardwareVendor.AMD:

                    InitInformationGroup4Amd(AdapterIndex, selectedIndex4ComboBox + 4);
                    break;

                case GraphicsHardwareVendor.Nvidia:

                    InitInformationGroup4Nvidia(AdapterIndex, selectedIndex4ComboBox + 4);
                    break;
            }
        }

        /// <summary>
        /// Relies on the Vendor and AdapterIndex set just before for the card of this nickid. It
        /// throws when no card was selected. In time_Elapsed the surrounding catch absorbs that.
        /// </summary>
        private void UpdateHardwareMonitorGroup(int nickid)
        {
            if (Vendor == GraphicsHardwareVendor.All)
            {
                throw new InvalidOperationException();
            }

            if (AdapterIndex < 0)
            {
                throw new InvalidOperationException();
            }

            // The group nickid is refreshed with the current Vendor and AdapterIndex.
            switch (Vendor)
            {
                case GraphicsHardwareVendor.AMD:
                    UpdateHardwareMonitorGroup4Amd(AdapterIndex, nickid);
                    break;

                case GraphicsHardwareVendor.Nvidia:
                    UpdateHardwareMonitorGroup4Nvidia(AdapterIndex, nickid);
                    break;
            }
        }

        #region 顯示卡列表監控顯示 Amd + Nvidia
        /// <summary>
        /// Reads activity, voltage, temperature, fan speed and cooler settings for the NVIDIA card
        /// with this adapter index and writes them to group nickid through ToDisplayText. Returns
        /// false when the card is not found or any read throws.
        /// </summary>
        private bool UpdateHardwareMonitorGroup4Nvidia(int adapterIndex, int nickid)
        {
            bool bOk = false;
            int index = 0;

            index = Norrano.GraphicsCard.Common.FindData.IndexOf(adapterIndex, ref m_nvidiaGeForceGpus);
            if (index < 0)
            {
                return bOk;
            }

            if (index >= m_nvidiaGeForceGpus.Count)
            {
                return bOk;
            }

            Norrano.GraphicsCard.Common.Nvidia.INvidiaGeForceGraphicsWrapper gpuManager = m_nvidiaGeForceGpus[index];

            if (gpuManager == null)
            {
                return bOk;
            }

            try
            {
                Norrano.GraphicsCard.Common.GraphicsPowerManagementActivityEx powerManagementActivity = new Norrano.GraphicsCard.Common.GraphicsPowerManagementActivityEx();
               
                gpuManager.GetCurrentActivity(ref powerManagementActivity);

                float voltage = 0.0f;
                gpuManager.GetVoltageStatus(ref voltage);

                float temperature = 0.0f;
                gpuManager.GetTemperature(ref temperature);

                float fanSpeed = 0.0f;
                gpuManager.GetFanSpeed(ref fanSpeed);

                Norrano.GraphicsCard.Common.GraphicsCoolerSetting speedInfo = new Norrano.GraphicsCard.Common.GraphicsCoolerSetting();
                gpuManager.GetFanSpeedInfo(ref speedInfo);


                string output;
                ToDisplayText(gpuManager, powerManagementActivity, fanSpeed, speedInfo, temperature, voltage, out output, nickid);

                bOk = true;
            }
            catch
            {
                bOk = false;
            }

            return bOk;
        }

        /// <summary>
        /// AMD counterpart: reads activity, temperature and fan speed, passing Percent as the fan
        /// speed type. Returns false when the card is missing or a read throws.
        /// </summary>
        private bool UpdateHardwareMonitorGroup4Amd(int adapterIndex, int nickid)
        {
            bool bOk = false;

            int index = 0;

            index = Norrano.GraphicsCard.Common.FindData.IndexOf(adapterIndex, ref m_amdRadeonGpus);
            if (index < 0)
            {
                return bOk;
            }

            if (index >= m_amdRadeonGpus.Count)
            {
                return bOk;
            }

            Norrano.GraphicsCard.Common.Amd.IAmdRadeonGraphicsWrapper gpuManager = m_amdRadeonGpus[index];

            if (gpuManager == null)
            {
                return bOk;
            }

            try
            {
                Norrano.GraphicsCard.Common.GraphicsPowerManagementActivity powerManagementActivity = new Norrano.GraphicsCard.Common.GraphicsPowerManagementActivity();

                gpuManager.GetCurrentActivity(ref  powerManagementActivity);


                float temperature = 0.0f;

                gpuManager.GetTemperature(ref temperature);

                float fanSpeed = 0.0f;
                Norrano.GraphicsCard.Common.FanSpeedType fanSpeedType = Norrano.GraphicsCard.Common.FanSpeedType.Percent;

                gpuManager.GetFanSpeed(ref fanSpeed, ref  fanSpeedType);

                string output;
                ToDisplayText(gpuManager, powerManagementActivity, fanSpeed, temperature, out output, nickid);

                bOk = true;
            }
            catch
            {
                bOk = false;
            }

            return bOk;
        }

        /// <summary>
        /// Writes the PCI speed row and five readings to group nickid. Row names come from
        /// GetTitle, so they follow the wrapper's titles. pOutputText gets a timestamped text of
        /// the same readings, or the timestamp followed by "empty" when a lookup throws.
        /// </summary>
        private void ToDisplayText(Norrano.GraphicsCard.Common.Amd.IAmdRadeonGraphicsWrapper gpuManager,
                                    Norrano.GraphicsCard.Common.GraphicsPowerManagementActivity powerManagementActivity,
                                    float fanSpeed,
                                    float temperature,
                                    out string pOutputText,
            int nickid)
        {
            string output = string.Empty;
            string title = string.Empty;


            pOutputText = string.Empty;

            System.Text.StringBuilder str = new System.Text.StringBuilder(255);

            // Every PCI entry whose text contains AMD is written, without its "AMD," prefix, to
            // one row named PCI-E Speed_ plus the AdapterIndex property. The text "AMD,abc"
            // therefore shows as "abc", and with several matches the last one wins.
            for (int i = 0; i < pcicount; i++)
            {
                GBFunc(2, i, str);

                output = str.ToString();
                if (output.IndexOf("AMD") != -1)
                {
                    output = output.Replace("AMD,", "");

                    ListAdd(nickid, "PCI-E Speed" + "_" + AdapterIndex.ToString(), output);
                }
            }
            try
            {
                output = string.Format("{0}\n", DateTime.Now);
                //循序列出
                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Amd.AmdRadeonHardwareMonitorTypes.GpuClock, ref title);
                // Each reading is added as a row named by its title and also appended to output as
                // "title: value" on its own line.
                output += string.Format("{0}: {1}\n", title, powerManagementActivity.EngineClock);
                ListAdd(nickid, title, powerManagementActivity.EngineClock.ToString());

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Amd.AmdRadeonHardwareMonitorTypes.MemClock, ref title);
                output += string.Format("{0}: {1}\n", title, powerManagementActivity.MemoryClock);
                ListAdd(nickid, title, powerManagementActivity.MemoryClock.ToString());

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Amd.AmdRadeonHardwareMonitorTypes.GpuLoad, ref title);
                output += string.Format("{0}: {1}\n", title, powerManagementActivity.ActivityPercent);
                ListAdd(nickid, title, powerManagementActivity.ActivityPercent.ToString());

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Amd.AmdRadeonHardwareMonitorTypes.FanSpeed, ref title);
                output += string.Format("{0}: {1}\n", title, fanSpeed);
                ListAdd(nickid, title, fanSpeed.ToString());

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Amd.AmdRadeonHardwareMonitorTypes.Temperature, ref title);
                output += string.Format("{0}: {1}\n", title, temperature);
                ListAdd(nickid, title, temperature.ToString());
            }
            catch
            {
                pOutputText = output = string.Format("{0}\n empty", DateTime.Now);
            }
            finally
            {
                if (string.IsNullOrEmpty(output) == false)
                {
                    pOutputText = output;

                }
            }
        }

        /// <summary>
        /// NVIDIA counterpart. The PCI row is named PCI-E Speed with no index. It adds frame
        /// buffer, video engine and bus interface activity, and prefixes the fan, temperature and
        /// voltage rows with GPU. The cooler configuration goes only into pOutputText, not into a
        /// row.
        /// </summary>
        private void ToDisplayText(Norrano.GraphicsCard.Common.Nvidia.INvidiaGeForceGraphicsWrapper gpuManager,
                                    Norrano.GraphicsCard.Common.GraphicsPowerManagementActivityEx powerManagementActivity,
                                    float fanSpeed,
                                    Norrano.GraphicsCard.Common.GraphicsCoolerSetting coolerSetting,
                                    float temperature,
                                    float voltage,
                                    out string pOutputText,
                                    int nickid)
        {
            string output = string.Empty;
            string title = string.Empty;


            pOutputText = string.Empty;

            System.Text.StringBuilder str = new System.Text.StringBuilder(255);
            for (int i = 0; i < pcicount; i++)
            {
                GBFunc(2, i, str);

                output = str.ToString();
                if (output.IndexOf("NVIDIA") != -1)
                {
                    output = output.Replace("NVIDIA,", "");

                    ListAdd(nickid, "PCI-E Speed", output);
                }
            }

            output = "";
            try
            {
                output = string.Format("{0}\n", DateTime.Now);
                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Nvidia.NvidiaHardwareMonitorTypes.GpuClock, ref title);
                output += string.Format("{0}: {1}\n", title, powerManagementActivity.EngineClock);
                ListAdd(nickid, title, powerManagementActivity.EngineClock.ToString());

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Nvidia.NvidiaHardwareMonitorTypes.MemClock, ref title);
                output += string.Format("{0}: {1}\n", title, powerManagementActivity.MemoryClock);
                ListAdd(nickid, title, powerManagementActivity.MemoryClock.ToString());

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Nvidia.NvidiaHardwareMonitorTypes.GpuLoad, ref title);
                output += string.Format("{0}: {1}\n", title, powerManagementActivity.EngineActivity.Percentage);
                ListAdd(nickid, title, powerManagementActivity.EngineActivity.Percentage.ToString());

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Nvidia.NvidiaHardwareMonitorTypes.FrameBufferActivity, ref title);
                output += string.Format("{0}: {1}\n", title, powerManagementActivity.FrameBufferActivity.Percentage);
                ListAdd(nickid, title, powerManagementActivity.FrameBufferActivity.Percentage.ToString());

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Nvidia.NvidiaHardwareMonitorTypes.VedioEngineActivity, ref title);
                output += string.Format("{0}: {1}\n", title, powerManagementActivity.VideoEngineActivity.Percentage);
                ListAdd(nickid, title, powerManagementActivity.VideoEngineActivity.Percentage.ToString());

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Nvidia.NvidiaHardwareMonitorTypes.BusInterfaceActivity, ref title);
                output += string.Format("{0}: {1}\n", title, powerManagementActivity.BusInterfaceActivity.Percentage);
                ListAdd(nickid, title, powerManagementActivity.BusInterfaceActivity.Percentage.ToString());

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Nvidia.NvidiaHardwareMonitorTypes.CoolerConfiguration, ref title);
                output += string.Format("{0}: {1}\n", title, coolerSetting.Config.Current);

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Nvidia.NvidiaHardwareMonitorTypes.FanSpeed, ref title);
                output += string.Format("{0}: {1}\n", title, fanSpeed);
                ListAdd(nickid, "GPU " + title, fanSpeed.ToString());

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Nvidia.NvidiaHardwareMonitorTypes.Temperature, ref title);
                output += string.Format("{0}: {1}\n", title, temperature);
                ListAdd(nickid, "GPU " + title, temperature.ToString());

                gpuManager.GetTitle(Norrano.GraphicsCard.Common.Nvidia.NvidiaHardwareMonitorTypes.Voltage, ref title);
                output += string.Format("{0}: {1}\n", title, voltage);
                ListAdd(nickid, "GPU " + title, voltage.ToString());

            }
            catch
            {
                pOutputText = output = string.Format("{0}\n empty", DateTime.Now);
            }
            finally
            {
                if (string.IsNullOrEmpty(output) == false)
                {
                    pOutputText = output;
                }
            }
        }

        #region IGP 監控
        /// <summary>
        /// Adds group 3 with name, driver and VBIOS rows when the mainboard reports integrated
        /// graphics as enabled. The clock row starts as "-" and time_Elapsed fills it. igpInfo is
        /// replaced on each call, and any exception shows its text and closes the window.
        /// </summary>
        protected void InitGroup4IGP()
        {
            try
            {
                if (m_systemInfoMgr == null)
                {
                    m_systemInfoMgr = new Norrano.Engine.EnvironmentControl.Mainboard.SystemInfoControlModule();
                }

                this.igpInfo = new Norrano.EnvironmentControl.Common.Mainboard.IntegratedGraphicsInfo();

                m_systemInfoMgr.GetIntegratedGraphicsInfo(ref this.igpInfo);

                if (this.igpInfo.IsEnable == true)
                {
                    string biosVersion;

                    //
                    //  創造樹
                    //
                    TreeInfo Ti2 = new TreeInfo();
                    Ti2.NickID = 3; // setting prefix
                    Ti2.TName = "Integrated VGA"; //setting title

                    _MainInfo.Add(Ti2);
                    //
                    // 增加資料

                    ListAdd(3, "Integrated VGA", this.igpInfo.Name);
                    ListAdd(3, "Integrated Driver Version", this.igpInfo.DriverVersion);

                    m_systemInfoMgr.GetIntegratedGraphicsBiosVersion(out biosVersion);
                    if (string.IsNullOrEmpty(biosVersion) == false)
                    {
                        ListAdd(3, "Integrated VBIOS", biosVersion);
                    }
                    else
                    {
                        ListAdd(3, "Integrated VBIOS", "unknown");
                    }

                    ListAdd(3, "Integrated Clock", "-");
                }
            }
            catch (Exception ex)
            {
                MyMsg msg = new MyMsg();
                msg.SetMsgType(ex.ToString(), 0);

                msg.ShowDialog();

                Close();
            }

        }

        /// <summary>
        /// Reads the current integrated-GPU frequency text into the clock row. time_Elapsed calls
        /// this only while igpInfo is enabled.
        /// </summary>
        private void GetIGPGfxClock()
        {
            string frequency;


            m_systemInfoMgr.GetCurrentIntegratedGraphicsFrequency(out frequency);
            ListAdd(3, "Integrated Clock", frequency);

        }
        #endregion

        /// <summary>
        /// Sets the row called Name in the group with this nickid, or adds it when absent. Called
        /// from timer threads too, so the whole lookup and change run on the UI thread, which owns
        /// the tree's collections. A nickid with no matching group does nothing.
        /// </summary>
        private void ListAdd(int nickid, string Name, string value)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                // Invoke is synchronous, so a timer thread continues only after the row has been
                // set on the UI thread.
                this.Dispatcher.Invoke(new Action(() => ListAdd(nickid, Name, value)));
                return;
            }

            bool FindOk = false;

            foreach (TreeInfo ti in _MainInfo)
            {

                if (ti.NickID == nickid)
                {
                    foreach (GfxInfo gf in ti.Items) 
                    {   
                         // The name comparison is exact and case-sensitive, and the first matching
                         // row is the one changed.
                         if (gf.Name.Equals(Name))
                         {
                             gf.value = value;

                             FindOk = true;
                             break;
                         }
                    }

                    if (FindOk == false)
                    {
                        var gf = new GfxInfo();
                        gf.IsSelected = false;
                        gf.Name = Name;
                        gf.value = value;

                        ti.Items.Add(gf);
                    }
                    
                  }
                
            }
        }

        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Toggles the overlay when the reported combination equals onoffkey exactly. A null check
        /// box state counts as off, so that press turns the overlay on.
        /// </summary>
        private void kh_OnOnOffKeyPress(object sender, GKeyEventArgs e)
        {
            if (onoffkey.key == e.key && onoffkey.alt == e.alt && onoffkey.ctrl == e.ctrl && onoffkey.shift == e.shift)
            {
                if (SetOSD.IsChecked == true && SetOSD.IsChecked != null)
                {
                    map.MapSetEnable(false);
                    SetOSD.IsChecked = false;
                }
                else
                {
                    map.MapSetEnable(true); ;
                    SetOSD.IsChecked = true;
                }

            }
        }
        /// <summary>
        /// Starts a countdown for each real entry whose combination matches, with delay in
        /// half-second ticks. For example, 0 h 1 min 30 s is 90 s, giving a delay of 180. Pressing
        /// the key again adds another countdown rather than restarting the first.
        /// </summary>
        void kh_CDKeyPress(object sender, GKeyEventArgs e)
        {
            {
                foreach (CDFeature cdf in _cdFeature)
                {
                    if (cdf.add == "0")
                        continue;

                    if (cdf.key.key == e.key && cdf.key.alt == e.alt && cdf.key.ctrl == e.ctrl && cdf.key.shift == e.shift)
                    {
                        int showSecs = (cdf.hours * 3600 + cdf.mins * 60 + cdf.secs);

                        CDShowString s = new CDShowString();

                        s.delay = showSecs * 2;
                        s.showString = cdf.inform;

                        cdshowlist.Add(s);
                    }

                }

            }
        }

        /// <summary>
        /// True only when the key and all three modifiers are equal. TextBox_PreviewKeyDown uses it
        /// to ignore re-entering the current hotkey.
        /// </summary>
        private bool KeyCheck(GKeyEventArgs src, GKeyEventArgs des)
        {
            if (src.key != des.key)
                return false;

            if (src.alt != des.alt)
                return false;

            if (src.ctrl != des.ctrl)
                return false;

            if (src.shift != des.shift)
                return false;

            return true;
        }

        /// <summary>
        /// Every 500 ms, ages the countdowns and then, while the overlay is enabled, writes g_str
        /// plus one line per countdown into it. Countdowns keep aging even while the overlay is
        /// off.
        /// </summary>
        void dtimer_Tick(object sender, EventArgs e)
        {
            try
            {

                if (cdshowlist.Count != 0)
                {
                    List<CDShowString> c_removeL = new List<CDShowString>();
                    c_removeL.Clear();


                    foreach (CDShowString cds in cdshowlist)
                    {
                        // An entry is dropped on the tick after its delay reaches -12, so the
                        // finished message stays for about six seconds past zero. Removals are
                        // collected first because a List cannot change while it is being
                        // enumerated.
                        if (cds.delay == -12)
                        {

                            c_removeL.Add(cds);

                        }
                        else
                        {
                            cds.delay--;
                        }
                    }


                    if (c_removeL.Count != 0)
                    {

                        foreach (CDShowString cds2 in c_removeL)
                        {
                            cdshowlist.Remove(cds2);
                        }

                    }

                }

                string str;
                if (map.MapChkEnable() == true)
                {
                    StringBuilder mainInfo = new StringBuilder(g_str.ToString());

                   

                    if (cdshowlist.Count != 0)
                    {
                        foreach (CDShowString cds in cdshowlist)
                        {
                            int rem;

                            // At or below zero only the message is shown, and it blinks. It
                            // appears when the ticks past zero are even and hides when they are
                            // odd, so it is on for 500 ms and off for 500 ms.
                            if (cds.delay <= 0)
                            {
                                rem = (-cds.delay);

                                if (rem % 2 == 0)
                                {
                                    str = string.Format("{0}\n", cds.showString);

                                    mainInfo.Append(str);

                                }

                            }
                            else
                            {
                                // Remaining time comes from half-second ticks: hours = delay /
                                // 7200, minutes = (delay % 7200) / 120, seconds = (delay % 120) /
                                // 2. For example, a delay of 7446 shows 01 : 02 : 03.
                                str = string.Format("{0:00} : {1:00} : {2:00} - {3}\n",
                                    cds.delay / 7200,
                                    (cds.delay % 7200) / 120,
                                    (cds.delay % 120) / 2,
                                    cds.showString);


                                mainInfo.Append(str);
                            }


                        }
                    }
                    
                    // Replaces the whole overlay text on every tick with the combined string.
                    map.SetMapInfo(0, 1, mainInfo);
                }

            }
            catch (Exception ex)
            {
                // Any error is shown in a dialog, and the dispatcher timer keeps running.
                MyMsg msg = new MyMsg();
                msg.SetMsgType(ex.ToString(), 0);

                msg.ShowDialog();
            }
        }

        /// <summary>
        /// Raised on a thread-pool thread every second. The timer is disabled while it works so a
        /// slow sensor read cannot start an overlapping run, and it is re-enabled at the end, also
        /// after an error. Once Window_Closing has disposed it, that re-enable throws and the timer
        /// stays off.
        /// </summary>
        void time_Elapsed(object sender, ElapsedEventArgs e)
        {

            // While the language rebuild runs, the tick only re-enables the timer and leaves.
            if (bLangChanged == true)
            {
                time.Enabled = true;
                return;
            }

            try
            {
                time.Enabled = false;
                #region update Hw Monitor

                {
                    // Each card group is refreshed with its own card's vendor and first adapter.
                    if (m_gpuChooseInfos.Count != 0)
                    {

                            for (int i = 0; i < m_gpuChooseInfos.Count; ++i)
                             {
                                this.Vendor = m_gpuChooseInfos[i].Vendor;
                                this.AdapterIndex = m_gpuChooseInfos[i].AdapterIndexList[0];
                                UpdateHardwareMonitorGroup(i + 4);
                             }                        
                    }
                }

                #endregion

                #region Cpu Usage
                // The mainboard and CPU rows need eg's background initialization to have
                // succeeded. The M/B and BIOS text is queued to the UI thread and appended to the
                // title once.
                if (eg.Support_Flag == true)
                {
                    eg.ResetHWmonitor();

                    /////////////////////////////////////////////////
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (mbinfoflag == false)
                        {
                            string tmp = "M/B : " + eg.MB_info.Model + "\nBIOS : " + eg.MB_info.BiosVersion;
                            _MBName.Text += tmp;

                            ListAdd(1, "CPU information", eg.PS_info.Specification);
                            mbinfoflag = true;
                        }
                    }));

                    //update cpu usage
                    ListAdd(1, "CPU Usage", cpuu);
                }
                #endregion

                #region IGP Clock
                /////////////////////////////////////////////////
                if (igpInfo != null && igpInfo.IsEnable)
                {
                    // The integrated clock is read only when group 3 exists, since InitGroup4IGP
                    // adds it only when igpInfo is enabled.
                    GetIGPGfxClock();
                }
                #endregion

                // UpdateInfo runs on the UI thread while this thread waits, so the overlay text
                // uses the values just written.
                this.Dispatcher.Invoke(new Action(UpdateInfo));
            }
            catch { }

            time.Enabled = true;
        }

        /// <summary>
        /// Samples CPU usage every two seconds. time_Elapsed only copies the latest sample into the
        /// row, so that row changes at most every two seconds.
        /// </summary>
        void timer2_Elapsed(object sender, ElapsedEventArgs e)
        {
            cpuu = MyHelper.CurrentCPUusage;

        }

        /// <summary>
        /// Builds the overlay text from the selected rows of all groups in tree order, with names
        /// padded to the longest selected name. FPS is not text: selecting it turns on the
        /// overlay's own counter, and deselecting it turns the counter off. Nothing changes while
        /// the overlay is disabled.
        /// </summary>
        void UpdateInfo()
        {
            if (map.MapChkEnable() == true)
            {

                StringBuilder osdInfo = new StringBuilder(2048);
                int maxlen = 0;

                bool fpsCheck = false;

                // calculate name index max 
                foreach (TreeInfo t in _MainInfo)
                {
                    foreach (GfxInfo g in t.Items)
                    {
                        if (g.IsSelected == true)
                        {
                            if (maxlen < g.Name.Length)
                                maxlen = g.Name.Length;
                        }
                    }
                }

                //build osd show item 

                foreach (TreeInfo t in _MainInfo)
                {
                    foreach (GfxInfo g in t.Items)
                    {
                        if (g.IsSelected == true)
                        {
                            if (g.Name.Equals("FPS"))
                            {
                                // The overlay's FPS counter receives maxlen, the same width as the
                                // padded names.
                                map.MapSetFPS(true, maxlen);
                                fpsCheck = true;
                            }
                            else
                            {
                                // With CPU Usage (9 characters) as the longest name, VBIOS is
                                // padded to 9 characters and followed by " : " and its value, so
                                // the colons line up.
                                string str = string.Format("{0} : {1}\n", g.Name.PadRight(maxlen), g.value);

                                osdInfo.Append(str);

                            }

                        }
                    }
                }

                //fps close 
                if (fpsCheck == false && map.MapGetFPS() == true)
                {
                    map.MapSetFPS(false, 0);
                }


                // Runs on the UI thread like dtimer_Tick, which reads g_str, so the tick sees either
                // the old or the new text.
                g_str = osdInfo;
            }

        }

        /// <summary>
        /// Refreshes only the theme name from the color setting and stores it in the settings. The
        /// background is left as it was.
        /// </summary>
        private void wql_RegChanged(object sender, EventArgs e)
        {
            _UIRES.themeName = MyHelper.GetColorSetting("color");
            Properties.Settings.Default["Color"] = _UIRES.themeName;
        }

        /// <summary>
        /// BtnSetting does nothing. BtnOK applies and saves the panel through SetOSDCtrl. Any other
        /// button reloads the TEXT settings from pfile.xml, discarding unsaved edits.
        /// </summary>
        private void Btn_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Button btn = sender as Button;
            
            if (btn.Name.Equals("BtnSetting"))
                return;

            else
                if (btn.Name.Equals("BtnOK"))
                {
                    SetOSDCtrl();
                }
                else
                    LoadProfile(1);

           
        }

        /// <summary>
        /// The overlay follows the toggle. The hotkey handler changes both the overlay and this
        /// toggle together.
        /// </summary>
        private void SetOSD_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton tb = sender as System.Windows.Controls.Primitives.ToggleButton;

            if (tb.IsChecked == true)
                map.MapSetEnable(true);
            else
                map.MapSetEnable(false);
        }


        #region new key Keyin textbox implantation

        /// <summary>
        /// Selects all the text on click, so a newly captured combination replaces the old one.
        /// </summary>
        private void TextBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBox te = sender as TextBox;

            if (!string.IsNullOrEmpty(te.Text))
            {
                te.SelectionStart = 0;
                te.SelectionLength = te.Text.Length;
            }
        }

        /// <summary>
        /// Captures a key combination in the clicked box instead of typing. For OnOffOSD it becomes
        /// the new hotkey and is written to TheKey in pfile.xml at once. For any other box it is
        /// held in cdTmpKey for a new countdown.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox te = sender as TextBox;

            // Auto-repeat events return at once without recording a combination.
            if (e.IsRepeat)
            {
                return;
            }
            // Handled is set before the remaining early returns, so the box does not treat the key
            // as ordinary input.
            e.Handled = true;

            Key keyPressed;
            // Alt combinations arrive as Key.System and IME input as ImeProcessed. The real key
            // then comes from SystemKey or ImeProcessedKey.
            if (e.Key == Key.System)
            {
                keyPressed = e.SystemKey;
            }
            else if (e.Key == Key.ImeProcessed)
            {
                keyPressed = e.ImeProcessedKey;
            }
            else
            {
                keyPressed = e.Key;
            }


            // A lone modifier is not a combination. Returning lets the user keep holding it until
            // the main key arrives.
            if (keyPressed == Key.LeftShift || keyPressed == Key.RightShift
                || keyPressed == Key.LeftCtrl || keyPressed == Key.RightCtrl
                || keyPressed == Key.LeftAlt || keyPressed == Key.RightAlt
                || keyPressed == Key.LWin || keyPressed == Key.RWin)
            {
                return;
            }

            StringBuilder Serial = new StringBuilder();
            GKeyEventArgs TKey = new GKeyEventArgs(keyPressed, false, false, false);

            
            // Modifiers are read from the current keyboard state and written as Ctrl+, Shift+ and
            // Alt+, in that order.
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                Serial.Append("Ctrl+");
                TKey.ctrl = true;
            }

            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
            {
                Serial.Append("Shift+");

                TKey.shift = true;
            }

            if ((Keyboard.Modifiers & ModifierKeys.Alt) != 0)
            {
                Serial.Append("Alt+");
                TKey.alt = true;
            }

            if (te.Name.Equals("OnOffOSD"))
            {
                // Re-entering the current hotkey returns without touching the box or the file.
                if (KeyCheck(onoffkey, TKey))
                    return;

                onoffkey = TKey;
                Serial.Append(keyPressed.ToString());

                // The hook is given only the key. The modifiers are matched in kh_OnOnOffKeyPress
                // against onoffkey.
                kh.OnOffKey = keyPressed;

                // read file
                string file = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "pfile.xml");
                if (System.IO.File.Exists(file))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(file);

                    int vk;
                    XmlNode node1 = doc.SelectSingleNode("OSD/Main/TheKey");
                   

                    // Without a TheKey element, the new hotkey is active but is neither saved nor
                    // shown in the box.
                    if (node1 == null)
                        return;

                    // Stored as a virtual-key code in the scan attribute, the form LoadProfile
                    // reads.
                    vk = KeyInterop.VirtualKeyFromKey(onoffkey.key);

                    XmlElement xe = (XmlElement)node1;
                    xe.SetAttribute("scan", vk.ToString());

                    if (onoffkey.alt == true)
                    {

                        xe.SetAttribute("alt", "1");
                    }
                    else
                    {

                        xe.SetAttribute("alt", "0");
                    }

                    if (onoffkey.ctrl == true)
                    {

                        xe.SetAttribute("ctrl", "1");
                    }
                    else
                    {

                        xe.SetAttribute("ctrl", "0");
                    }

                    if (onoffkey.shift == true)
                    {

                        xe.SetAttribute("shift", "1");
                    }
                    else
                    {

                        xe.SetAttribute("shift", "0");
                    }

                    doc.Save(file);

                }
            }
            else
            {
                // Other boxes only record the combination. CD_OK_Btn checks it and saves it.
                cdTmpKey = TKey;
                Serial.Append(keyPressed.ToString());
            }

            te.Text = Serial.ToString();
            te.SelectAll();

        }
        #endregion

       

        #region wndproc ( receive main OSD window close signal )

        /// <summary>
        /// Custom messages at WM_USER (1024) + 512, 513 and 514 hide the window, show and restore
        /// it, or close it. handled is never set, so every message also gets default processing.
        /// </summary>
        private IntPtr WndProc(
      IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {

            switch (msg)
            {
                case 1024 + 512:
                    Hide();

                    break;
                case 1024 + 513:

                    Show();
                    this.WindowState = System.Windows.WindowState.Normal;

                    break;

                case 1024 + 514:

                    Close();
                    break;

            }

            return IntPtr.Zero;
        }
        #endregion
        #region icon button process
        /// <summary>
        /// Switches panels. Every tab button is enabled and every panel collapsed, then the clicked
        /// button is disabled to mark it and its panel is shown. The settings tab reloads the TEXT
        /// values first, so it shows what is saved.
        /// </summary>
        private void CtrlList_Click(object sender, RoutedEventArgs e)
        {
            Button ctrlBtn = (Button)sender;

            this.m_OSD.IsEnabled = true;
            this.m_CD.IsEnabled = true;
            this.m_SET.IsEnabled = true;
            this.m_APP.IsEnabled = true;
            this.m_PRO.IsEnabled = true;
           
            ctrlBtn.IsEnabled = false;

            this.OSDPart.Visibility = System.Windows.Visibility.Collapsed;
            this.SETPart.Visibility = System.Windows.Visibility.Collapsed;
            this.CDPart.Visibility = System.Windows.Visibility.Collapsed;
            this.PROPart.Visibility = System.Windows.Visibility.Collapsed;
            this.APPPart.Visibility = System.Windows.Visibility.Collapsed;

            switch (ctrlBtn.Name)
            {
                case "m_OSD":
                    this.OSDPart.Visibility = System.Windows.Visibility.Visible;
                    break;

                case "m_SET":
                    LoadProfile(1);
                    this.SETPart.Visibility = System.Windows.Visibility.Visible;
                    break;

                case "m_CD":
                    this.CDPart.Visibility = System.Windows.Visibility.Visible;
                    break;

                case "m_APP":
                    this.APPPart.Visibility = System.Windows.Visibility.Visible;
                    break;

                case "m_PRO":
                    this.PROPart.Visibility = System.Windows.Visibility.Visible;
                    break;

            }
        }

        /// <summary>
        /// Clicking the placeholder picks an exe, adds it to OSD/Apply in pfile.xml and inserts it
        /// at the top of the list. Clicking a real entry removes it from both. If adding fails, a
        /// message is shown, and the list is updated only after the file step.
        /// </summary>
        private void ApplyToButton_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            
            if (btn.DataContext is ApplyToClass)
            {
               
                ApplyToClass apc = (ApplyToClass)btn.DataContext;

                if (apc.add.Equals("0"))
                {

                    System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

                    openFileDialog1.InitialDirectory = "c:\\";
                    openFileDialog1.Filter = "exe files (*.exe)|*.exe";
                    openFileDialog1.FilterIndex = 2;
                    openFileDialog1.RestoreDirectory = true;
                    if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        try
                        {
                            ApplyToClass ap = new ApplyToClass(openFileDialog1.FileName, openFileDialog1.SafeFileName, System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.Icon.ExtractAssociatedIcon(openFileDialog1.FileName).Handle, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()));

                            pfileAccess(true, "Apply", ap);

                              
                            _applyto.Insert(0, ap);

                        }
                        catch (Exception ex)
                        {
                            MyMsg msg = new MyMsg();

                            msg.SetMsgType("Error: Could not read file from disk. Original error: " + ex.Message, 0);
                            msg.ShowDialog();

                        }



                    }
                }
                else
                {

                    pfileAccess(false, "Apply", apc);
                    _applyto.Remove(apc);
                }
            }
        }

        /// <summary>
        /// Handles the countdown panel. The placeholder opens MaskPanel and removes the hook, so
        /// typed combinations reach the key box. OK and Cancel hide the panel and restart the hook.
        /// A real entry's button deletes it from pfile.xml and from the list, then rebuilds the
        /// hook's key list.
        /// </summary>
        private void CDFeature_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            if (btn.Name.Equals("CD_OK_Btn")) // add new C&D key
            {
                if (cdTmpKey != null)
                {
                    // All three combos at index 0 are refused with MyMsg(104), and an empty
                    // message with MyMsg(105). In both cases the panel still closes and the hook
                    // restarts.
                    if (ComboHours.SelectedIndex == 0
                        & ComboMins.SelectedIndex == 0
                        & ComboSecs.SelectedIndex == 0)
                    {
                        MyMsg msg = new MyMsg(104);

                        msg.ShowDialog();
                    }
                    else if (ApplyToNewDisInfo.Text.Equals(""))
                    {
                        MyMsg msg = new MyMsg(105);

                        msg.ShowDialog();
                    }
                    else
                    {
                        bool bSame = false;

                        // A duplicate is judged by the key and all modifiers, skipping the
                        // placeholder, and a match shows MyMsg(106).
                        foreach (CDFeature cd in _cdFeature)
                        {
                            if (cd.add == "0") // bypass input box
                                continue;

                            if (cd.key.key == cdTmpKey.key && cd.key.alt == cdTmpKey.alt && cd.key.ctrl == cdTmpKey.ctrl && cd.key.shift == cdTmpKey.shift)
                            {
                                bSame = true;
                                break;
                            }


                        }

                        if (bSame == true)
                        {
                         
                            MyMsg msg = new MyMsg(106);
                            msg.ShowDialog();
                        }
                        else
                        {
                            var cde = new CDFeature();

                            cde.key = cdTmpKey;
                            cde.keyString = ApplyToNewKey.Text;
                            // Combo indexes are taken as the values, so item n must mean n units.
                            // For example, index 5 in ComboMins is 5 minutes.
                            cde.hours = ComboHours.SelectedIndex;
                            cde.mins = ComboMins.SelectedIndex;
                            cde.secs = ComboSecs.SelectedIndex;

                            cde.showTime = cde.hours + " : " + cde.mins + " : " + cde.secs;

                            cde.inform = ApplyToNewDisInfo.Text;


                            _cdFeature.Insert(0, cde);

                            //Save New to Profile 

                            string file = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "pfile.xml");
                            // The new entry is appended to CDFEATURE as an Item, in the layout
                            // LoadProfile reads. Without pfile.xml it exists only until exit.
                            if (System.IO.File.Exists(file) == true)
                            {
                                XmlDocument doc = new XmlDocument();
                                doc.Load(file);

                                XmlNode node1 = doc.SelectSingleNode("OSD/CDFEATURE");
                                XmlElement xe2 = doc.CreateElement("Item");

                                int vk = KeyInterop.VirtualKeyFromKey(cde.key.key);                      
                                xe2.SetAttribute("scan", vk.ToString());

                                if (cde.key.alt == true)
                                {
                                    xe2.SetAttribute("alt", "1");
                                }
                                else
                                {
                                    xe2.SetAttribute("alt", "0");
                                }

                                if (cde.key.ctrl == true)
                                {
                                    xe2.SetAttribute("ctrl", "1");
                                }
                                else
                                {
                                    xe2.SetAttribute("ctrl", "0");
                                }

                                if (cde.key.shift == true)
                                {
                                    xe2.SetAttribute("shift", "1");
                                }
                                else
                                {
                                    xe2.SetAttribute("shift", "0");
                                }

                                xe2.SetAttribute("hours", cde.hours.ToString());
                                xe2.SetAttribute("mins", cde.mins.ToString());
                                xe2.SetAttribute("secs", cde.secs.ToString());

                                xe2.InnerText = cde.inform;

                                node1.AppendChild(xe2);
                                doc.Save(file);
                            }

                            if (this._cdFeature.Count != 0)
                            {
                                // The hook's key list is rebuilt from scratch so it matches
                                // _cdFeature exactly.
                                kh.cdkey.Clear();

                                foreach (CDFeature cdf in _cdFeature)
                                {
                                    if (cdf.add != "0")
                                        kh.cdkey.Add(cdf.key.key);
                                }

                            }
                        }
                    }
                }

                // The hook was removed when the panel opened. Restarting it here makes the new key
                // active.
                MaskPanel.Visibility = System.Windows.Visibility.Hidden;
                kh.StartHook();

                return;
            }
            else if (btn.Name.Equals("CD_CANCEL_Btn"))
            {
                MaskPanel.Visibility = System.Windows.Visibility.Hidden;
                kh.StartHook();
                return;
            }

            if (btn.DataContext is CDFeature)
            {
                CDFeature cd = (CDFeature)btn.DataContext;

                if (cd.add.Equals("0"))
                {
                    MaskPanel.Visibility = System.Windows.Visibility.Visible;
                    kh.UnHook();
                }
                else // delete
                {
                    kh.UnHook();

                    string file = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "pfile.xml");
                    if (File.Exists(file))
                    {

                        XmlDocument doc = new XmlDocument();
                        doc.Load(file);

                        // The file entry is found by its message text alone, taking the first Item
                        // with that text.
                        XmlNode node1 = doc.SelectSingleNode("OSD/CDFEATURE");
                        XmlNodeList nodeList = node1.ChildNodes;

                        foreach (XmlNode xn in nodeList)
                        {
                            XmlElement xe = (XmlElement)xn;
                            string tmpfn = xe.InnerText;

                            if (tmpfn.Equals(cd.inform))
                            {
                                node1.RemoveChild(xn);
                                break;
                            }
                        }
                        doc.Save(file);
                    }

                    _cdFeature.Remove(cd);

                    if (this._cdFeature.Count != 0)
                    {
                        kh.cdkey.Clear();

                        foreach (CDFeature cdf in _cdFeature)
                        {
                            if (cdf.add != "0")
                                kh.cdkey.Add(cdf.key.key);
                        }

                    }

                    kh.StartHook();

                }
            }
        }    

        /// <summary>
        /// Adds or removes one Item under OSD/Apply, matching a removal by Path. The other names
        /// listed only save the file again. Nothing happens when pfile.xml is missing.
        /// </summary>
        private void pfileAccess(bool add, String xmlcom, Object obj)
        {
            string tmpfn = "";
            string file = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "pfile.xml");

            if (System.IO.File.Exists(file))
            {

                XmlDocument doc = new XmlDocument();
                doc.Load(file);




                switch (xmlcom)
                {
                    case "TheKey":
                    case "TEXT":
                    case "CDFEATURE":

                        break;

                    case "Apply":
                        ApplyToClass apt = (ApplyToClass)obj;

                        XmlNode node1 = doc.SelectSingleNode("OSD/Apply");

                        if (add == true) //add new
                        {

                            XmlElement xe2 = doc.CreateElement("Item");
                            xe2.SetAttribute("Path", apt.fullname);


                            node1.AppendChild(xe2);
                        }
                        else
                        {

                            XmlNodeList nodeList = node1.ChildNodes;
                            foreach (XmlNode xn in nodeList)
                            {
                                XmlElement xe = (XmlElement)xn;

                                tmpfn = xe.GetAttribute("Path");

                                if (apt.fullname.Equals(tmpfn))
                                {

                                    node1.RemoveChild(xn);

                                    break;
                                }
                            }
                        }

                        break;
                }

                doc.Save(file);
            }

        }

        /// <summary>
        /// Loads the chosen file completely, hands its on/off and countdown keys to the running
        /// hook, then writes the current state over pfile.xml, so the import becomes the profile
        /// used on later starts.
        /// </summary>
        private void ImportBtn_Click(object sender, RoutedEventArgs e)
        {


            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
         
            openFileDialog1.Filter = "xml files (*.xml)|*.xml";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
               try
                {
                   LoadProfile(2,openFileDialog1.FileName);

                   kh.OnOffKey = onoffkey.key;
                   kh.cdkey.Clear();
                   foreach (CDFeature cdf in _cdFeature)
                   {
                       if (cdf.add != "0")
                           kh.cdkey.Add(cdf.key.key);
                   }

                   SaveCurrentPFile();

                   MyMsg msg = new MyMsg(107);
                   msg.ShowDialog();
                }
                catch (Exception ex)
                {
                    MyMsg msg = new MyMsg();
                   
                    msg.SetMsgType("Error: Could not read file from disk. Original error: " + ex.Message, 0);
                    msg.ShowDialog();
                }

            }
        }

        /// <summary>
        /// Writes a fresh profile from the current state, to pfile.xml by default or to the given
        /// file. The layout is OSD/Main/TheKey, OSD/Main/TEXT, OSD/Apply and OSD/CDFEATURE, which
        /// LoadProfile reads. Placeholders and applications without a path are left out.
        /// </summary>
        private void SaveCurrentPFile(string file="")
        {
            String path;
            if (file != "")
                path = file;
            else
             path = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "pfile.xml");

            //create 
            XmlDocument doc = new XmlDocument();
            XmlDeclaration xmldecl;

            xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement root = doc.DocumentElement;

            // DocumentElement is still null here, so InsertBefore with a null reference makes the
            // declaration the first node, ahead of the OSD root appended next.
            doc.InsertBefore(xmldecl, root);

            XmlElement element1, rt, xe;
          

            rt = doc.CreateElement("OSD");
            doc.AppendChild(rt);


            element1 = doc.CreateElement("Main");
            rt.AppendChild(element1);

           // save onoff key
            XmlElement xe2 = doc.CreateElement("TheKey");

            int vk = KeyInterop.VirtualKeyFromKey(onoffkey.key);
            
            xe = xe2;
            xe.SetAttribute("scan", vk.ToString());

            if (this.onoffkey.alt == true)
            {
               
                xe.SetAttribute("alt", "1");
            }
            else
            {
               
                xe.SetAttribute("alt", "0");
            }

            if (this.onoffkey.ctrl == true)
            {
                
                xe.SetAttribute("ctrl", "1");
            }
            else
            {
                
                xe.SetAttribute("ctrl", "0");
            }

            if (this.onoffkey.shift == true)
            {                
                xe.SetAttribute("shift", "1");
            }
            else
            {   
                xe.SetAttribute("shift", "0");
            }

            element1.AppendChild(xe2);
           // save font size and color
            xe2 = doc.CreateElement("TEXT");
            xe = xe2;
            xe.SetAttribute("size", _FontSize.Text);
   
            //position
            xe.SetAttribute("ofx", _Xpoint.Text.Replace(" ", ""));
            xe.SetAttribute("ofy", _Ypoint.Text.Replace(" ", ""));

            System.Windows.Media.Color tmpColor = _colorPicker.SelectedColor;  
            
            String hex = string.Empty;
            UInt32 adrA =0;

            // Uses the same AARRGGBB-to-decimal encoding as SetOSDCtrl. If the conversion throws,
            // the color is written as 0.
            try
            {
                hex = tmpColor.A.ToString("X2") + tmpColor.R.ToString("X2") + tmpColor.G.ToString("X2") + tmpColor.B.ToString("X2");                
                adrA = Convert.ToUInt32(hex, 16);

            }
            catch { }

            xe.SetAttribute("color", adrA.ToString()); 



            element1.AppendChild(xe2);
            // save apply to

            xe2 = doc.CreateElement("Apply");

            foreach (ApplyToClass apc in _applyto)
            {
                if (apc.add == "0" || apc.fullname == "")
                    continue;

                xe = doc.CreateElement("Item");

                xe.SetAttribute("Path", apc.fullname);

                xe2.AppendChild(xe);
            }

            rt.AppendChild(xe2);

            // save combo key (excluding the first one;
            xe2 = doc.CreateElement("CDFEATURE");
            
            foreach (CDFeature cd in _cdFeature)
            {

                // The placeholder has no key or timing, so only real countdowns are written.
                if (cd.add == "0" ) // bypass input box
                continue;

                xe = doc.CreateElement("Item");
                int vk2 = KeyInterop.VirtualKeyFromKey(cd.key.key);
                xe.SetAttribute("scan",vk2.ToString());

                if (cd.key.alt == true)
                {
                    xe.SetAttribute("alt",  "1");
                }
                else
                {
                    xe.SetAttribute("alt", "0");
                }

                if (cd.key.ctrl == true)
                {
                    xe.SetAttribute("ctrl",  "1");
                }
                else
                {
                    xe.SetAttribute("ctrl", "0");
                }

                if (cd.key.shift == true)
                {
                    xe.SetAttribute("shift", "1");
                }
                else
                {
                    xe.SetAttribute("shift", "0");
                }

                xe.SetAttribute("hours", cd.hours.ToString());
                xe.SetAttribute("mins", cd.mins.ToString());
                xe.SetAttribute("secs", cd.secs.ToString());
                xe.InnerText = cd.inform;
                xe2.AppendChild(xe);
            }

            rt.AppendChild(xe2);

            doc.Save(path); //path
        }

        /// <summary>
        /// Writes the current state to the chosen file, with Profile as the suggested name.
        /// pfile.xml is not changed.
        /// </summary>
        private void ExportBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog openFileDialog1 = new System.Windows.Forms.SaveFileDialog();

            openFileDialog1.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.FileName = "Profile";
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SaveCurrentPFile(openFileDialog1.FileName);

                MyMsg msg = new MyMsg(108);
                msg.ShowDialog();
            }
        }

        #endregion

        #region "Info Menu Function"
        /// <summary>
        /// The info panel opens from its button and closes on the next left-button release anywhere
        /// in the window.
        /// </summary>
        private void Info_Button_Click(object sender, RoutedEventArgs e)
        {
            InfoPanel.Visibility = System.Windows.Visibility.Visible;
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (InfoPanel.Visibility == System.Windows.Visibility.Visible)
                InfoPanel.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion
        
        #region multi-way
        /// <summary>
        /// Corner buttons move the selector to presets 0 to 3 and set the X and Y percentages to 10
        /// or 90, so bottom right gives 90, 90. Nothing is saved until BtnOK.
        /// </summary>
        private void Button_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Button btn = sender as Button;

            switch (btn.Name)
            {
                case "TopLeftButton":
                    {
                        AddressSelector.SetNewSAC(0);
                        _Xpoint.Text = "10";
                        _Ypoint.Text = "10";

                    }
                    break;

                case "TopRightButton":
                    {
                        AddressSelector.SetNewSAC(1);
                        _Xpoint.Text = "90";
                        _Ypoint.Text = "10";
                    }
                    break;

                case "BottomLeftButton":
                    {
                        AddressSelector.SetNewSAC(2);
                        _Xpoint.Text = "10";
                        _Ypoint.Text = "90";
                    }
                    break;

                case "BottomRightButton":
                    {
                        AddressSelector.SetNewSAC(3);
                        _Xpoint.Text = "90";
                        _Ypoint.Text = "90";
                    }
                    break;

            }

        }
        #endregion

        #region Multi-Language
        /// <summary>
        /// Applies Language\&lt;code&gt;.xml from beside the executable. The code comes from the
        /// Lang setting, or from the current culture when that setting is empty. Children of
        /// Root/OSD are matched by name, and lbl_1 to lbl_5 and unlisted names are ignored. A
        /// missing file leaves the texts unchanged, although the flow direction is still set.
        /// </summary>
        private void ImplementMultiLanguage()
        {
            
            string assPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            assPath = System.IO.Path.GetDirectoryName(assPath);

            string iniPath;
            string languageCode = MyHelper.GetColorSetting("Lang");
            if (languageCode.Equals(""))
            {
                languageCode = GetLangString();
            }

            if (langDebug == true)
            {
                MessageBox.Show(languageCode);
            }

            // Arabic and Persian switch the whole window to right-to-left, and any other language
            // sets it back to left-to-right.
            if ((languageCode.Equals("ara") == true) || (languageCode.Equals("fas") == true))
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            else
                this.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            

            iniPath = assPath + "\\Language\\" + languageCode + ".xml";

            if (File.Exists(iniPath))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(iniPath);

                XmlNodeList nodeList;
                nodeList = doc.SelectNodes("Root/OSD")[0].ChildNodes;

                foreach (XmlNode xn in nodeList)
                {
                    switch(xn.Name)
                    {
                        case "lbl_1":
                            continue;
                        case "lbl_2":
                            continue;
                        case "lbl_3":
                            continue;
                        case "lbl_4":
                            continue;
                        case "lbl_5":
                            continue;
                        case "lbl_6":
                            SettingLabel6.Text = xn.InnerText;
                            continue;
                        case "lbl_7":
                            SettingLabel7.Text = xn.InnerText;
                            continue;
                        case "lbl_8":
                            SettingLabel8.Text = xn.InnerText;
                            continue;
                        case "lbl_9":
                            BtnOK.Content = xn.InnerText;
                            CD_OK_Btn.Content = xn.InnerText;
                            continue;
                        case "lbl_10":
                            BtnCancel.Content = xn.InnerText;
                            CD_CANCEL_Btn.Content = xn.InnerText;
                            continue;
                        case "lbl_11":
                            SettingLabel1.Text = xn.InnerText;
                            continue;
                        case "lbl_12":
                            SettingLabel2.Text = xn.InnerText;
                            continue;
                        case "lbl_13":
                            SettingLabel3.Text = xn.InnerText;
                            continue;
                        case "lbl_14":
                            SettingLabel4.Text = xn.InnerText;
                            continue;
                        case "lbl_17":
                            InfoValue1.Text = xn.InnerText;
                            continue;
                        case "lbl_18":
                            InfoValue2.Text = xn.InnerText;
                            continue;
                        case "lbl_19":
                            InfoValue3.Text = xn.InnerText;
                            continue;
                        case "lbl_20":
                            InfoValue4.Text = xn.InnerText;
                            continue;
                        case "lbl_21":
                            InfoValue5.Text = xn.InnerText;
                            continue;
                     
                    }
                    
                }

            }
        }

        

        /// <summary>
        /// Maps the culture's three-letter ISO name to a language file code. Most codes pass
        /// through unchanged, deu becomes ger, Chinese is split by LCID, and any unlisted culture
        /// gives eng, so Dutch ("nld") yields eng.
        /// </summary>
        public string GetLangString()
        {
            string strTmp = System.Globalization.CultureInfo.CurrentCulture.ThreeLetterISOLanguageName;
           
            switch (strTmp)
            {
                case "deu":
                    return "ger";
                    
                case "zho":

                    // 0x0004 and 0x0804 are Simplified Chinese, and 0x0404, 0x0C04, 0x1404 and
                    // 0x7C04 are Traditional Chinese (Taiwan, Hong Kong, Macao and neutral). Any
                    // other Chinese LCID gets "chs".
                    switch (System.Globalization.CultureInfo.CurrentCulture.LCID)
                    {
                        case 0x0004:
                        case 0x0804:
                            return "chs";

                        case 0x0404:
                        case 0x0C04:
                        case 0x1404:
                        case 0x7C04:
                            return "cht";
                    }

                    return "chs";

                case "spa":
                    return "spa";

                case "kor":
                    return "kor";

                case "rus":
                    return "rus";

                case "jpn":
                    return "jpn";

                case "fra":
                    return "fra";

                case "swe":
                    return "swe";

                case "por":
                    return "por";

                case "vie":
                    return "vie";

                case "tur":
                    return "tur";

                case "pol":
                    return "pol";

                case "tha":
                    return "tha";

                case "fas":
                    return "fas";

                case "ara":
                    return "ara";

                case "ind":
                    return "ind";

                case "ita":
                    return "ita";
            }

           return "eng";
            
        }
        #endregion

    }
}
