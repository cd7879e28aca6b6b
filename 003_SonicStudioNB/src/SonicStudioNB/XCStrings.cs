using System;
using System.Windows;
using System.Windows.Markup;

namespace SonicStudioNB
{
    /// <summary>
    /// {Rsx:XCStrings Key=...}: the current language's string for Key. It is a dynamic resource reference,
    /// so it follows the dictionaries that the language manager merges on a language change.
    /// </summary>
    public class XCStrings : MarkupExtension
    {
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new DynamicResourceExtension(Key).ProvideValue(serviceProvider);
        }
    }
}
