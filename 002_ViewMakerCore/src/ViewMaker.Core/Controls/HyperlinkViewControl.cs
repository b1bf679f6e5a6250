/*
 * Appends a Label to the base class's nodes. The Label wraps a Hyperlink whose TextBlock shows the
 * item's bind path value. The link either runs a bound Command or navigates to a bound URI, and
 * the element name moves from the Label onto the Hyperlink.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.Controls
{
	public class HyperlinkViewControl : HeaderViewControl
	{		
		string command;
		string navigateUri;
		bool disableRequestNavigation;
		
		[View(ViewControlType.ComboBox)]
		[ViewProperty("ItemsSource", "Item.CommandList")]
		[ViewProperty("IsEditable", true)]
		[Display(GroupName=CommandGroup)]
		public string Command {
			get { return command; }
			set { command = value; }
		}
		
		public string NavigateUri {
			get { return navigateUri; }
			set { navigateUri = value; }
		}
		
		[Display(Name="Disable Navigation")]
		[ViewProperty("IsEnabled", "IsWpf")]
		public bool DisableRequestNavigation {
			get { return disableRequestNavigation; }
			set { disableRequestNavigation = value; }
		}
		
		public HyperlinkViewControl()
		{
			ControlType = ViewControlType.Hyperlink;
		}

		public override List<XamlNode> CreateXaml(XamlNode parent)
		{
			List<XamlNode> results = base.CreateXaml(parent);
			
			XamlNode label = parent.CreateElement("Label");
			XamlNode nav = label.AddElement("Hyperlink");
			XamlNode textBlock = nav.AddElement("TextBlock");
			
			SetBindingAttribute(textBlock, "Text", Item.BindPath, true);
			
			// A non-empty Command wins, and NavigateUri and DisableRequestNavigation are then
			// ignored.
			if(!string.IsNullOrEmpty(Command))
			{
				SetBindingAttribute(nav, "Command", Command, true);
			}
			else
			{
				// Only a null NavigateUri falls back to the item's bind path, so the shown value
				// is also the target.
				SetBindingAttribute(nav, "NavigateUri", NavigateUri ?? Item.BindPath, true);
				// Unless disabled, adds the RequestNavigateBehavior attached property under the vg
				// prefix with its clr-namespace.
				if(!DisableRequestNavigation)
					nav.SetAttribute("vg:RequestNavigateBehavior.IsEnabled", "clr-namespace:ViewMaker.Core.Wpf;assembly=ViewMaker.Core", "true");
			}
			ApplyBaseProperty(label);
			
			// Removes any Name from the Label. Item.Name must be non-null here, because
			// InsertAttribute throws on a null value.
			label.SetAttribute("Name", null);
			nav.InsertAttribute(0, "Name", Item.Name);
			
			results.Add(label);
			return results;
		}
		
		public class Properties : HeaderViewControl.Properties
		{
			public const string Command = "Command";
			public const string NavigateUri = "NavigateUri";
			public const string DisableRequestNavigation = "DisableRequestNavigation";
		}
	}
}
