/*
 * Keeps a combo box of languages tied to the language setting held by the language manager COM
 * object. Whenever the combo box loads, changes visibility or gets a new LanguageList, it reloads
 * its items and then asks the COM object for the current language to pick the selection. When the
 * user picks an item, the new language is written back through the same COM interface.
 */
using LanguageManagerCOMLib;
using System.Windows;
using System.Windows.Controls;

namespace LanguageManager
{
	public class LanguageComboBox : ComboBox
	{
		/// <summary>
		/// A change to this property runs OnLanguageListChanged, which reloads the items and the
		/// selection.
		/// </summary>
		public static readonly DependencyProperty LanguageListProperty =
			DependencyProperty.Register(nameof(LanguageList), typeof(LanguageList),
				typeof(LanguageComboBox),
				new FrameworkPropertyMetadata { PropertyChangedCallback = OnLanguageListChanged });

		public LanguageList LanguageList
		{
			get => (LanguageList)GetValue(LanguageListProperty);
			set => SetValue(LanguageListProperty, value);
		}

		/// <summary>
		/// Items are reloaded before the selection, so the selected item is chosen from the new
		/// list.
		/// </summary>
		static void OnLanguageListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LanguageComboBox comboBox = (LanguageComboBox)d;
			comboBox.UpdateItemSource();
			comboBox.UpdateSelectedItem();
		}

		public LanguageComboBox()
		{
			Loaded += LanguageComboBox_Loaded;
			SelectionChanged += LanguageComboBox_SelectionChanged;
			IsVisibleChanged += LanguageComboBox_IsVisibleChanged;
		}

		void LanguageComboBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			UpdateItemSource();
			UpdateSelectedItem();
		}

		void LanguageComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			UpdateItemSource();
			UpdateSelectedItem();
		}

		void UpdateItemSource()
		{
			ItemsSource = LanguageList;
		}

		/// <summary>
		/// The selection is a new Language object built from the value the COM object reports, so
		/// it never comes from the combo box's own earlier state.
		/// </summary>
		void UpdateSelectedItem()
		{
			ILanguageManager languageManagerCOM = new LanguageManagerCOMClass();

			ENhLanguage eLang = new ENhLanguage();
			languageManagerCOM.GetNhLanguage(ref eLang);
			SelectedItem = new Language(eLang);
		}

		/// <summary>
		/// Setting SelectedItem in UpdateSelectedItem also raises this handler, which writes the
		/// current language straight back. If nothing was added, as when the selection is cleared,
		/// the handler does nothing.
		/// </summary>
		void LanguageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count <= 0)
			{
				return;
			}
			ILanguageManager languageManagerCOM = new LanguageManagerCOMClass();

			ENhLanguage eLang = ((Language)e.AddedItems[0]).ELang;
			languageManagerCOM.SetNhLanguage(eLang);
		}

	}
}
