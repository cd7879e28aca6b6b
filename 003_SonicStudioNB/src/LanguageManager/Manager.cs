/*
 * Loads localized WPF resource dictionaries into a given ResourceDictionary and keeps them in step
 * with the language held by the language manager COM object. InitializeUILanguage must be called
 * first. It registers this object for change notices, merges the default language's dictionary and
 * then the current language's dictionary on top. Later notices arrive through LanguageChanged,
 * which merges the new language's dictionary and raises LanguageChangedEvent. Because later merged
 * dictionaries take precedence, a key missing from the active language falls back to an earlier
 * one.
 */
using LanguageManagerCOMLib;
using System;
using System.Windows;

namespace LanguageManager
{
	public class Manager : ILanguageNotificationClient
	{
		/// <summary>
		/// Picks the folder and file naming used by LoadResources.
		/// </summary>
		public enum LocalizationResourceType
		{
			LocalizationFileGenerated,
			DefaultMVSLocalizationFiles
		}
		ResourceDictionary resources;
		ILanguageManager languageManagerCOM;
		bool isInitialized;
		LocalizationResourceType locType = LocalizationResourceType.LocalizationFileGenerated;
		public event EventHandler LanguageChangedEvent;

		public Manager()
		{ }

		public Manager(LocalizationResourceType locType)
		{
			this.locType = locType;
		}

		public void InitializeUILanguage(ResourceDictionary resources)
		{
			if (isInitialized)
			{
				throw new Exception("LanguageManager Already iniatialized!");
			}
			this.resources = resources;
			languageManagerCOM = new LanguageManagerCOMClass();
			// The manager is registered before the current language is read, so later changes
			// reach LanguageChanged.
			languageManagerCOM.RegisterNotificationClient(this);

			ENhLanguage eCurrentLanguage = new ENhLanguage();
			languageManagerCOM.GetNhLanguage(ref eCurrentLanguage);

			LoadResources(resources, ENhLanguage.E_NH_LANG_DEFAULT);

			if (eCurrentLanguage != ENhLanguage.E_NH_LANG_DEFAULT)
			{
				LoadResources(resources, eCurrentLanguage);
			}

			isInitialized = true;
		}

		public void UninitializeUILanguage()
		{
			languageManagerCOM.UnregisterNotificationClient(this);
			isInitialized = false;
		}

		/// <summary>
		/// The call does nothing until InitializeUILanguage has created the COM object.
		/// </summary>
		public void SetNhLanguage(ENhLanguage lang)
		{
			if (languageManagerCOM != null)
			{
				languageManagerCOM.SetNhLanguage(lang);
			}
		}

		/// <summary>
		/// Each notice merges one more dictionary and never removes the older ones.
		/// </summary>
		public void LanguageChanged(ENhLanguage eLanguage)
		{
			LoadResources(resources, eLanguage);
			if (LanguageChangedEvent != null)
			{
				LanguageChangedEvent(this, new EventArgs());
			}
		}

		/// <summary>
		/// For a code name C, the generated layout gives Localization\Localization.C.xaml. The
		/// other layout gives Localization\C\LocalizationDictionary.C.xaml. Either path is resolved
		/// as a pack URI inside this assembly. If the dictionary cannot be loaded, nothing is
		/// merged.
		/// </summary>
		private void LoadResources(ResourceDictionary destResources, ENhLanguage eLang)
		{
			ResourceDictionary langRd = new ResourceDictionary();
			Language lang = new Language(eLang);

			string resourcePath = null;
			switch (locType)
			{
				case LocalizationResourceType.LocalizationFileGenerated:
					resourcePath = "Localization\\Localization." + lang.CodeName + ".xaml";
					break;
				case LocalizationResourceType.DefaultMVSLocalizationFiles:
					resourcePath = "Localization\\"+ lang.CodeName + "\\LocalizationDictionary." + lang.CodeName + ".xaml";
					break;
			}
			
			string url = "pack://application:,,,/" + typeof(Manager).Assembly.GetName().Name + ";component/" + resourcePath;
			Uri langRdUri = new Uri(url);
			try
			{
				langRd.Source = langRdUri;
				destResources.MergedDictionaries.Add(langRd);
			}
			catch (Exception)
			{
				//ignore resource not found
			}
		}
	}
}
