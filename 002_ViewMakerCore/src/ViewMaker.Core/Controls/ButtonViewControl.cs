/*
 * Emits a WPF Button node for a view item: an Image child when ImageSource is set, otherwise the
 * item's caption as text, with Command bound to the item's bind path.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.Controls
{
	public class ButtonViewControl : ControlViewControl
	{
		string imageSource;
		
		[Display(Name = "Image Source")]
		public string ImageSource {
			get { return imageSource; }
			set { imageSource = value; }
		}
		
		public ButtonViewControl()
		{
			ControlType = ViewControlType.Button;
			// A button defaults to a single grid row.
			RowSpan = 1;
		}
		
		public override List<XamlNode> CreateXaml(XamlNode parent)
		{
			List<XamlNode> results = new List<XamlNode>();
			
			XamlNode button = parent.CreateElement("Button");
			
			// A non-empty ImageSource takes precedence, and the caption is then not written at
			// all.
			if(!string.IsNullOrEmpty(ImageSource))
			{
				button.AddElement("Image").SetAttribute("Source", ImageSource);
			}
			else 
			{
				button.InnerText = Item.Caption;
			}
			SetBindingAttribute(button, "Command", Item.BindPath, true);
			
			ApplyBaseProperty(button);
			
			results.Add(button);
			
			return results;
		}
		
		public class Properties : ControlViewControl.Properties
		{
			public const string ImageSource = "ImageSource";
		}
	}
}
