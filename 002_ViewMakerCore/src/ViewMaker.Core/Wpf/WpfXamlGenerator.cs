/*
 * Produces the full XAML text for a layout tree. It loads a window template, appends the root
 * item's nodes under the template's first element, and serializes the result. The template is the
 * XamlTemplate app setting when present, or else the built-in ContentControl that merges the
 * library's resource dictionaries. A root item whose WindowSettings carries a non-blank Template
 * overrides both. The class is exported through MEF as the IXamlGenerator.
 */
using System;
using System.Xaml;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Xml;
using System.Windows.Markup;

namespace ViewMaker.Core.Wpf
{
    [System.ComponentModel.Composition.Export(typeof(IXamlGenerator))]
    public class WpfXamlGenerator : IXamlGenerator
    {
        private const string defaultTemplate = @"<ContentControl 
    xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
    xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
    xmlns:system=""clr-namespace:System;assembly=mscorlib""
    IsTabStop=""False"">
    <ContentControl.Resources>
        <ResourceDictionary>
            <ResourceDictionary.MergedDictionaries>
                <ResourceDictionary Source=""/ViewMaker.Core;component/wpf/wpfgenericresource.xaml""/>
                <ResourceDictionary Source=""/ViewMaker.Core;component/wpf/wpferrorstyleresource.xaml""/>
            </ResourceDictionary.MergedDictionaries>
        </ResourceDictionary>
    </ContentControl.Resources>                                   
</ContentControl>";

        /// <summary>
        /// Set once by the static constructor; it can be reassigned later and is read on every
        /// Generate call.
        /// </summary>
        public static string Template { get; set; }

        static WpfXamlGenerator()
        {
            Template = System.Configuration.ConfigurationManager.AppSettings["XamlTemplate"] ?? defaultTemplate;
        }

        /// <summary>
        /// xamlコードを生成する
        /// </summary>
        /// <param name="rootItem">ルート要素</param>
        public string Generate(ViewLayoutItem rootItem)
        {
            if (rootItem == null) throw new ArgumentNullException("rootItem");
            var template = CreateTemplate(rootItem);
            // Wraps the template's first element so each item's nodes are created in the same
            // document; the returned nodes are appended to it in order.
            var results = new XamlNode(template.FirstChild);
            foreach (var node in rootItem.CreateXaml(results))
            {
                template.FirstChild.AppendChild(node.Node);
            }
            return results.GetXamlCode();
        }

        /// <summary>
        /// ウィンドウテンプレートのクローンを作成する
        /// </summary>
        private XmlDocument CreateTemplate(ViewLayoutItem rootItem)
        {
            string template = Template;
            // A whitespace-only per-window template counts as absent, so the shared template is
            // used instead.
            if (rootItem.Element.WindowSettings != null &&
                !string.IsNullOrWhiteSpace(rootItem.Element.WindowSettings.Template))
            {
                template = rootItem.Element.WindowSettings.Template;
            }
            // Each call parses a fresh document, so generated nodes never build up in a shared
            // template.
            return XamlNode.LoadXaml(template).Node.OwnerDocument;
        }
    }
}
