using LanguageManagerCOMLib;
using System.Collections.Generic;

namespace LanguageManager
{
	/// <summary>
	/// One language: its dictionary's code name and the name it shows. Two languages are equal when their
	/// ELang is.
	/// </summary>
	public class Language
	{
		public ENhLanguage ELang { get; private set; }

		public Language(ENhLanguage eLang)
		{
			ELang = eLang;
		}

		/// <summary>
		/// The default language is English.
		/// </summary>
		public string CodeName
		{
			get
			{
				switch (ELang)
				{
					case ENhLanguage.E_NH_LANG_FR_FR:
						return "fr-FR";
					default:
						return "en-US";
				}
			}
		}

		public string Name
		{
			get
			{
				switch (ELang)
				{
					case ENhLanguage.E_NH_LANG_FR_FR:
						return "Français";
					default:
						return "English";
				}
			}
		}

		public override bool Equals(object obj)
		{
			Language other = obj as Language;
			return other != null && other.ELang == ELang;
		}

		public override int GetHashCode()
		{
			return ELang.GetHashCode();
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// The languages the program ships a dictionary for.
	/// </summary>
	public class LanguageList : List<Language>
	{
		public LanguageList()
		{
			Add(new Language(ENhLanguage.E_NH_LANG_EN_US));
			Add(new Language(ENhLanguage.E_NH_LANG_FR_FR));
		}
	}
}
