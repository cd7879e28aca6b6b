using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BootstrapperApplication
{
    /// <summary>
    /// Custom BootstrapperApplication with WPF UX
    /// </summary>
    public class BootstrapperApplication : Microsoft.Tools.WindowsInstallerXml.Bootstrapper.BootstrapperApplication, IDisposable
    {
        private System.Windows.Application _application;
        /// <summary>
        /// Stays 0 unless ApplyComplete stores the apply status here.
        /// </summary>
        private int _silentResult = 0; // assume success
        public Dispatcher Dispatcher { get; private set; }

        public virtual bool RunningSilent
        {
            // Every display mode other than Full and Passive counts as silent, not only None.
            get { return Command.Display != Display.Full && Command.Display != Display.Passive; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool managed)
        {
        }

        /// <summary>
        /// Ensures basic UX is loaded. BA may encounter additional localization
        /// files that it can also try to load based on current machine culture,
        /// in which case it would call LoadResources.
        /// </summary>
        protected override void Run()
        {   
            // The splash screen is closed before either path starts, so it never sits over the
            // window or lingers during a silent run.
            Engine.CloseSplashScreen();

            // Captured so the ApplyComplete handler can shut down the very loop this thread blocks
            // on below.
            Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            if (RunningSilent)
            {
                // Handlers are attached before Detect so the chain is fully event driven: detect
                // completion starts Plan, plan completion starts Apply, apply completion ends the
                // loop.
                this.PlanComplete += this.BootstrapperApplicationSilent_PlanComplete;
                this.ApplyComplete += this.BootstrapperApplicationSilent_ApplyComplete;
                this.DetectComplete += this.BootstrapperApplicationSilent_DetectComplete;
                
                Engine.Detect();

                // Blocks until ApplyComplete calls InvokeShutdown, so the Quit below always sees
                // the stored apply status.
                Dispatcher.Run();

                // Process the result.
                this.Engine.Quit(_silentResult);
            }
            else
            {
                _application = new System.Windows.Application();

                SetupPackUri();

                // en-us is merged first as the base; any later LoadResources call adds a
                // dictionary whose keys take precedence over it.
                LoadResources(new CultureInfo("en-us"));

                var model = new Model(this); 
                var vm = new ViewModels.MainWindowViewModel(model);
                var mw = new MainWindow(vm);

                Engine.Detect();

                Engine.Log(LogLevel.Verbose, "Creating UI");

                mw.Show();
                System.Windows.Threading.Dispatcher.Run();
                // On the UI path the exit code comes from the model, not from _silentResult.
                Engine.Quit(model.FinalResult);
            }
        }

        void BootstrapperApplicationSilent_DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            this.Engine.Plan(this.Command.Action);
        }

        void BootstrapperApplicationSilent_PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            this.Engine.Apply(IntPtr.Zero);
        }

        void BootstrapperApplicationSilent_ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            _silentResult = e.Status;
            // Only this one apply status, and only when Resume is not Interrupted, starts a new
            // instance with the same arguments. This instance still shuts down and quits with the
            // status.
            if (-2147024664 == _silentResult)
            {
                if(ResumeType.Interrupted != this.Command.Resume)
                {
                    var args = Environment.GetCommandLineArgs();
                    var appName = args[0];
                    var newArgs = string.Join(" ", args.Skip(1).Select(arg => "\"" + arg + "\""));
                    Process.Start(appName, newArgs);
                }
            }
            Dispatcher.InvokeShutdown();
        }

        public string GetLocString(string key)
        {
            // Only valid on the full-UI path, because _application is never created when silent.
            // Returns null when the resource exists but is not a string.
            return _application.FindResource(key) as string;
        }

        public void LoadResources(CultureInfo ci)
        {
            // A null culture means the machine's installed UI culture.
            if (ci == null)
            {
                ci = CultureInfo.InstalledUICulture;
            }

            try
            {
                // Any exception here, such as a missing file for the full culture name, falls
                // through to the scan below.
                LoadLocalizationResources(ci.Name);
            }
            catch
            {
                // loading based on full culture didn't work, so fall back to
                // first similar language (by two letter ISO name). If the
                // user actually has a localization file for that language
                // (which would be named after its full culture name), it
                // will properly load. If they do not have a localization
                // file for that language, then the fallback language
                // (defined alphabetically earliest) will be used.
                //
                // Example: requested fr-fr, loadResources adds fr-ca first
                // then fr-ca might add fr-fr if present, or completely
                // override with fr-ca if not, but at very least en-us is left
                // untouched because of the different 2-letter ISO name.
                var resourceNames = GetResourceNames();

                // need to use 2 letter ISO because some languages
                // (e.g. zh-cn) have a 3 letter ISO639-2 name
                var desired2LetterName = ci.TwoLetterISOLanguageName;

                var baseName = "localization/localization.";

                // WPF stores compiled XAML lowercase, e.g. "localization/localization.fr-ca.baml"
                // gives suffix "fr-ca.baml" and culture "fr-ca". Only the first match is loaded
                // because of the break.
                foreach (var resourceName in resourceNames)
                {
                    if (resourceName.StartsWith(baseName))
                    {
                        var resourceNameSuffix = resourceName.Substring(
                            baseName.Length,
                            resourceName.Length - baseName.Length);

                        var cultureName = resourceNameSuffix.Substring(
                            0, resourceNameSuffix.IndexOf("."));

                        // Any culture starting with "zh-cn" is never picked by this two-letter
                        // scan.
                        if (cultureName.StartsWith(desired2LetterName)
                            // problem that can arise with zh-cn and zh-*
                            && !cultureName.StartsWith("zh-cn"))
                        {
                            LoadLocalizationResources(cultureName);
                            break;
                        }
                    }
                }
            }
        }

        private void LoadLocalizationResources(string cultureName)
        {
            // load desired overrides, if any
            var dictionary = new ResourceDictionary();
            var fileName = String.Format("Localization\\Localization.{0}.xaml", cultureName);
            var uri = String.Format("pack://application:,,,/{0};component/{1}",
                                    Assembly.GetExecutingAssembly().GetName().Name,
                                    fileName);

            dictionary.Source = new Uri(uri);

            // Later merged dictionaries win on lookup, so this overrides keys from anything merged
            // earlier.
            _application.Resources.MergedDictionaries.Add(dictionary);
        }

        private static string[] GetResourceNames()
        {
            var asm = Assembly.GetExecutingAssembly();
            // WPF's build puts compiled XAML in "<AssemblyName>.g.resources".
            var resourcesName = asm.GetName().Name + ".g.resources";
            using (var stream = asm.GetManifestResourceStream(resourcesName))
            using (var resourceReader = new System.Resources.ResourceReader(stream))
            {
                return (from entry in resourceReader.Cast<DictionaryEntry>()
                        select (string)entry.Key).ToArray();
            }
        }

        private void SetupPackUri()
        {
            // Accessing this field is the key... this call registers
            // WPF's pack:// URI handling for embedded resources.
            var packUriSchemePack = PackUriHelper.UriSchemePack;
        }
    }
}
