/*
 * Hooking the engine's events in the constructor sets the order of a run. Detect fills package
 * states and the installed flag, and DetectComplete enables one of install or uninstall. Install
 * or Uninstall calls Start, which only plans. PlanComplete then applies, or on a plan failure goes
 * straight to ApplyComplete, which stores FinalResult and disables both actions. Cancel only sets
 * a flag that the Progress handler passes back to the engine. In passive display, detect starts
 * the command's own action and the end of apply closes the window's loop.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using BootstrapperApplication.Helpers;
using BootstrapperApplication.Utilities;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BootstrapperApplication.ViewModels
{
    /// <summary>
    /// Follows the engine through detect, plan and apply. The engine raises its events on its own thread, so
    /// each one is handled on the bootstrapper application's dispatcher.
    /// </summary>
    public class MainWindowViewModel : NotifyPropertyChanged
    {
        private readonly Model _model;
        private bool _isDetected;
        private bool _isInstalled;
        private bool _isBusy;
        private bool _isCancelled;
        private int _progress;
        private string _statusText;

        public MainWindowViewModel(Model model)
        {
            _model = model;
            this.StatusText = _model.GetLocString("DetectingText");

            var ba = _model.BootstrapperApplication;
            ba.DetectBegin += (s, e) => OnUIThread(() => _isInstalled = e.Installed);
            // Package returns a new, unlisted PackageInfo for an id the bundle list lacks, so that
            // state is dropped rather than throwing.
            ba.DetectPackageComplete += (s, e) => OnUIThread(() => Package(e.PackageId).CurrentState = e.State);
            ba.DetectComplete += (s, e) => OnUIThread(DetectComplete);
            ba.PlanPackageComplete += (s, e) => OnUIThread(() => Package(e.PackageId).FutureState = e.Requested);
            ba.PlanComplete += (s, e) => OnUIThread(() => PlanComplete(e.Status));
            ba.Progress += (s, e) =>
            {
                OnUIThread(() => this.Progress = e.OverallPercentage);
                // The flag is read here on the engine's thread, outside OnUIThread, because
                // e.Result must be set before this handler returns to the engine.
                if (_isCancelled)
                {
                    e.Result = Result.Cancel;
                }
            };
            ba.ApplyComplete += (s, e) => OnUIThread(() => ApplyComplete(e.Status));
        }

        public string DisplayName
        {
            // With no bundle attributes the title binding gets null.
            get { return _model.BundleInfo.BundleAttributes == null ? null : _model.BundleInfo.BundleAttributes.DisplayName; }
        }

        public Collection<PackageInfo> Packages
        {
            get { return _model.BundleInfo.Packages; }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
                OnPropertyChanged("CanInstall");
                OnPropertyChanged("CanUninstall");
            }
        }

        /// <summary>
        /// Install is offered once detect found the bundle absent, uninstall once it found it present
        /// (the bundle's own state, from DetectBegin).
        /// </summary>
        public bool CanInstall
        {
            get { return _isDetected && !_isInstalled && !_isBusy; }
        }

        public bool CanUninstall
        {
            get { return _isDetected && _isInstalled && !_isBusy; }
        }

        public int Progress
        {
            get { return _progress; }
            private set { _progress = value; OnPropertyChanged("Progress"); }
        }

        public string StatusText
        {
            get { return _statusText; }
            private set { _statusText = value; OnPropertyChanged("StatusText"); }
        }

        public void Install()
        {
            Start(LaunchAction.Install);
        }

        public void Uninstall()
        {
            Start(LaunchAction.Uninstall);
        }

        /// <summary>
        /// The engine stops at its next progress report.
        /// </summary>
        public void Cancel()
        {
            _isCancelled = true;
        }

        /// <summary>
        /// Ends the dispatcher loop that Run waits on, so Run quits with FinalResult.
        /// </summary>
        public void Close()
        {
            _model.BootstrapperApplication.Dispatcher.InvokeShutdown();
        }

        private void Start(LaunchAction action)
        {
            // Cleared so that a cancel from an earlier run does not stop this one at its first
            // progress report.
            _isCancelled = false;
            this.IsBusy = true;
            this.Progress = 0;
            this.StatusText = _model.GetLocString("ApplyingText");
            // Only plans; apply is started from PlanComplete once the plan succeeds.
            _model.Engine.Plan(action);
        }

        private void DetectComplete()
        {
            _isDetected = true;
            this.StatusText = _model.GetLocString(_isInstalled ? "InstalledText" : "NotInstalledText");
            // The packages' states raise no change of their own: show what detect found.
            CollectionViewSource.GetDefaultView(this.Packages).Refresh();
            OnPropertyChanged("CanInstall");
            OnPropertyChanged("CanUninstall");
            // Passive display runs the command line's action with no click, right after detect.
            if (_model.Command.Display == Display.Passive)
            {
                Start(_model.Command.Action);
            }
        }

        private void PlanComplete(int status)
        {
            // Status follows the HRESULT rule: 0 or more is success. A negative plan status skips
            // apply and goes to ApplyComplete, so FinalResult holds the plan's error.
            if (status >= 0)
            {
                // No parent window handle is given to the engine.
                _model.Engine.Apply(IntPtr.Zero);
            }
            else
            {
                ApplyComplete(status);
            }
        }

        private void ApplyComplete(int status)
        {
            _model.FinalResult = status;
            // For example, status 0 shows SuccessText even if cancel was asked; a negative status
            // shows CancelledText when _isCancelled is set, else FailureText.
            this.StatusText = _model.GetLocString(status >= 0 ? "SuccessText" : (_isCancelled ? "CancelledText" : "FailureText"));
            this.IsBusy = false;
            // Nothing more to do: the window offers only Close now.
            _isDetected = false;
            OnPropertyChanged("CanInstall");
            OnPropertyChanged("CanUninstall");
            // In passive display the run ends on its own, so Run quits with FinalResult.
            if (_model.Command.Display == Display.Passive)
            {
                Close();
            }
        }

        private PackageInfo Package(string id)
        {
            return this.Packages.FirstOrDefault(p => p.Id == id) ?? new PackageInfo();
        }

        private void OnUIThread(Action action)
        {
            // Invoke waits until the action has run on the dispatcher, so the engine's thread
            // blocks until the UI has handled each event.
            _model.BootstrapperApplication.Dispatcher.Invoke(action);
        }
    }
}
