using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public class App : Application
    {
        private bool _contentLoaded;

        /// <summary>
        /// 初始化 App。
        /// </summary>
        public App()
        {
            this.Startup += this.App_Startup;
            this.DispatcherUnhandledException += this.App_DispatcherUnhandledException;
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
            // 应用程序启动时要使用的代码。
            XElement appConfig = XElement.Load(GetResourceStream(new Uri("Config.xml", UriKind.Relative)).Stream);
            XElement mainConfig = XElement.Load(GetResourceStream(new Uri(@"/Dortatia.Lottery.App.Main;Component/Config.xml", UriKind.RelativeOrAbsolute)).Stream);
            XElement config = new XElement("Config");
            config.Add(appConfig.Elements());
            foreach (XElement element in mainConfig.Elements())
            {
                if (appConfig.Element(element.Name) == null)
                {
                    config.Add(element);
                }
            }
            CoreApp.StartNewApp(new LotteryApp(config));
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {

        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            DevTools.WriteNote("错误信息：" + e.Exception.Message + "\r\n" +
                                            "堆栈信息：" + e.Exception.StackTrace, "Note.log", null);
            e.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (RGBMessageBox.Show("发生异常错误，如有需要可以查看错误日志文件：" + "\n" +
                                                  DevTools.DefaultNoteFolderPath + "note.log", "异常错误",
                                                  RGBMesType.Error, RGBMesButtons.YesNo) == RGBMesResult.Yes)
                {
                    try
                    {
                        Process.Start("notepad", DevTools.DefaultNoteFolderPath + "note.log");
                    }
                    catch { }
                }
            }));
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [DebuggerNonUserCode()]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri("/Dortatia.Lottery.App;component/app.xaml", UriKind.Relative);

            LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [STAThread]
        [DebuggerNonUserCode()]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
