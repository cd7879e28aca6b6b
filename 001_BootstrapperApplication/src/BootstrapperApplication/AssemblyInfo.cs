// Names the class that Burn's managed host loads.
[assembly: Microsoft.Tools.WindowsInstallerXml.Bootstrapper.BootstrapperApplication(typeof(BootstrapperApplication.BootstrapperApplication))]
