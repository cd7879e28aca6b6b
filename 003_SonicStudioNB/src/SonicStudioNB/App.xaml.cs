/*
 * Starts the application: it registers the app user model ID with the shell, picks the first tab
 * from the first command-line argument, forces software rendering, loads the UI language into the
 * resources, and then gives the tutorial steps from those resources to the shared tutorial
 * manager.
 */
using System.Windows;

using System;

using System.Windows.Media;
using System.Windows.Interop;
using ProductInfos;

namespace SonicStudioNB
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Start
        public enum ETab
        {
            kSonicStudio,
            kPerfectVoice,
            kBroadcasting,
        }

        /// <summary>
        /// Leaving Handled false lets the exception carry on unhandled, so WPF's default shutdown
        /// still happens.
        /// </summary>
        private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs dispatcherUnhandledExceptionEventArgs)
        {
            dispatcherUnhandledExceptionEventArgs.Handled = false;
        }

        public static ETab ShowTab = ETab.kSonicStudio;
        public static LanguageManager.Manager lngManager = new LanguageManager.Manager();
        /// <summary>
        /// Static initializers run in textual order, and the TutorialManager constructor subscribes
        /// to App.lngManager, so lngManager must stay declared above this field.
        /// </summary>
        public static TutorialManager Tutorial = new TutorialManager();

        public App() {
            this.Startup += new StartupEventHandler(Application_Startup);
            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(OnDispatcherUnhandledException);
        }


        private void Application_Startup(object sender, StartupEventArgs e) {
            Win32Helpers.Shell.SetCurrentProcessExplicitAppUserModelID(ProductAssemblyInfos.g_sAssemblyAppUserModelID);

            // The argument is compared case-insensitively; any value other than these two keeps
            // the default kSonicStudio.
            if(e != null && e.Args != null && e.Args.Length > 0 && e.Args[0].ToLower() == "/show_audio") {
                App.ShowTab = ETab.kSonicStudio;
            }
            else if(e != null && e.Args != null && e.Args.Length > 0 && e.Args[0].ToLower() == "/show_mic") {
                App.ShowTab = ETab.kPerfectVoice;
            }



            RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly; 


            lngManager.InitializeUILanguage(this.Resources);

            // This runs after the language resources are loaded; assigning Steps also makes the
            // first step current when the list is not empty.
            Tutorial.Steps = (TutorialStepList)this.FindResource("TutorialSteps");
        }
        #endregion
    }
}
