namespace Dortatia.Lottery.App
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public class App : System.Windows.Application
    {
        private bool _contentLoaded;

        /// <summary>
        /// 初始化 App。
        /// </summary>
        public App()
        {
            this.Startup += new System.Windows.StartupEventHandler(this.App_Startup);
            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.App_DispatcherUnhandledException);
        }

        private void App_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            // 应用程序启动时要使用的代码。
            System.Xml.Linq.XElement Config1 = System.Xml.Linq.XElement.Load(System.Windows.Application.GetResourceStream(new System.Uri("Config.xml", System.UriKind.Relative)).Stream);
            System.Xml.Linq.XElement Config2 = System.Xml.Linq.XElement.Load(System.Windows.Application.GetResourceStream(new System.Uri(@"/Dortatia.Lottery.App.Main;Component/Config.xml", System.UriKind.RelativeOrAbsolute)).Stream);
            System.Xml.Linq.XElement Config3 = new System.Xml.Linq.XElement("Config");
            Config3.Add(Config1.Elements());
            foreach (System.Xml.Linq.XElement e1 in Config2.Elements())
            {
                if (Config1.Element(e1.Name) == null)
                {
                    Config3.Add(e1);
                }
            }
            CoreApp.StartNewApp(new LotteryApp(Config3));
        }

        private void Application_Exit(object sender, System.Windows.ExitEventArgs e)
        {

        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            Dortatia.DevTools.WriteNote("错误信息：" + e.Exception.Message + "\r\n" +
                                            "堆栈信息：" + e.Exception.StackTrace, "Note.log", null);
            e.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (ZalvaNex.Controls.RGBMessageBox.Show("发生异常错误，如有需要可以查看错误日志文件：" + "\n" +
                                                  Dortatia.DevTools.DefaultNoteFolderPath + "note.log", "异常错误",
                                                  ZalvaNex.Controls.RGBMesType.Error, ZalvaNex.Controls.RGBMesButtons.YesNo) == ZalvaNex.Controls.RGBMesResult.Yes)
                {
                    try
                    {
                        System.Diagnostics.Process.Start("notepad", Dortatia.DevTools.DefaultNoteFolderPath + "note.log");
                    }
                    catch { }
                }
            }));
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Dortatia.Lottery.App;component/app.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
