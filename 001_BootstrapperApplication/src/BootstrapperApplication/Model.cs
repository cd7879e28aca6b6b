using System.Collections.ObjectModel;
using System.Linq;
using BootstrapperApplication.Utilities;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ProductInfos;

namespace BootstrapperApplication
{
    /// <summary>
    /// What the window and its view model work on: the bootstrapper application with its engine and command,
    /// the bundle's packages, and the result that Run hands to Engine.Quit.
    /// </summary>
    public class Model
    {
        public Model(BootstrapperApplication bootstrapperApplication)
        {
            this.BootstrapperApplication = bootstrapperApplication;
            this.BundleInfo = BundleInfoLoader.Load();

            foreach (var package in this.BundleInfo.Packages)
            {
                package.Features = new Collection<FeatureInfo>(this.BundleInfo.Features.Where(f => f.PackageId == package.Id).ToList());
                package.ContainsFeatures = package.Features.Count > 0;
                // A package without a condition is always installable.
                package.Installable = string.IsNullOrEmpty(package.InstallCondition) || this.Engine.EvaluateCondition(package.InstallCondition);
            }

            if (!ProductAssemblyInfos.g_bUseEnglishAsInstallationLanguage)
            {
                // The machine's culture, over the en-us base that Run loaded.
                bootstrapperApplication.LoadResources(null);
            }
        }

        public BootstrapperApplication BootstrapperApplication { get; private set; }

        public Engine Engine
        {
            get { return this.BootstrapperApplication.Engine; }
        }

        public Command Command
        {
            get { return this.BootstrapperApplication.Command; }
        }

        public BundleInfo BundleInfo { get; private set; }

        /// <summary>
        /// The apply status; 0 until an apply completes.
        /// </summary>
        public int FinalResult { get; set; }

        public string GetLocString(string key)
        {
            return this.BootstrapperApplication.GetLocString(key);
        }
    }
}
