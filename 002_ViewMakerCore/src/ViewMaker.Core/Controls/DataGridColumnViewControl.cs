/*
 * Base class for DataGrid column controls. ApplyBaseProperty writes x:Name only when the item name
 * has non-whitespace text, always writes Header from the caption, and writes Width only when a
 * width is set.
 */
using System.Xml.Serialization;
using System.Windows;
namespace ViewMaker.Core.Controls
{
    public abstract class DataGridColumnViewControl:ViewControl
    {
        protected override void ApplyBaseProperty (XamlNode node)
        {
			if (!string.IsNullOrWhiteSpace (Item.Name))
				node.SetAttribute ("x:Name", "http://schemas.microsoft.com/winfx/2006/xaml", this.Item.Name);
			node.SetAttribute ("Header", Item.Caption);
            if (Width!=null)
                node.SetAttribute("Width",Width.ToString());
       }
    }
}
