/*
 * XAML markup extension that uses Text as a key into the assembly's embedded string resources and
 * returns the localized string, or the key itself when no entry exists.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex.Extensions
{
	[ContentProperty("Text")]
	public class TranslateExtension : IMarkupExtension
	{
		readonly CultureInfo ci;
        const string ResourceId = "Ralsarex.ZalviDex.Resources";


        public TranslateExtension() { }

		public string Text { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			// A null Text yields an empty string instead of reaching GetString, which rejects a
			// null key.
			if (Text == null)
				return "";
            
			ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
			var translation = resmgr.GetString(Text, ci);

            if (translation == null)
            {
                translation = Text;
            }


			return translation;
		}
	}
}
