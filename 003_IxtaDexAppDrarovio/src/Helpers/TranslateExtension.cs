using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Helpers
{
    /// <summary>
    /// {helpers:Translate Set.Key}: binds to the text of Key in the resource set Set, so the text
    /// follows LocalizationResourceManager.SetCulture. Needs no service provider, so code may call
    /// ProvideValue(null).
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public string Text { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            // A binding path splits on dots, so the set and key are joined with '/' in the indexer.
            return new Binding
            {
                Mode = BindingMode.OneWay,
                Path = "[" + Text.Replace('.', '/') + "]",
                Source = LocalizationResourceManager.Instance
            };
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
