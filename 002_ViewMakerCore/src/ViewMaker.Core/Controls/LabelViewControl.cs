/*
 * Appends a Label node to the base class's output. When the item has a bind path, the label holds
 * a TextBlock whose Text binding may carry a StringFormat clause. An optional content alignment is
 * written as an attribute.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.Controls
{
	public class LabelViewControl : HeaderViewControl
	{
		string stringFormat;
		LayoutHorizontalAlignment? horizontalContentAlignment;
		
		public string StringFormat {
			get { return stringFormat; }
			set { stringFormat = value; }
		}
		
		[ViewProperty("ItemsSource", "HorizontalAlignmentList")]
		[View(ViewControlType.ComboBox)]
		[Display(Name="Content HAlign", Description = "Horizontal Content Alignment", GroupName = LayoutGroup)]
		public LayoutHorizontalAlignment? HorizontalContentAlignment {
			get { return horizontalContentAlignment; }
			set { horizontalContentAlignment = value; }
		}
		
		public LabelViewControl() {
			ControlType = ViewControlType.Label;
		}
		
		/// <summary>
		/// Follows the ShouldSerialize naming pattern, so a null alignment is left out when the
		/// control is serialized.
		/// </summary>
		public virtual bool ShouldSerializeHorizontalContentAlignment()
		{
			return HorizontalContentAlignment.HasValue;
		}
		
		public override List<XamlNode> CreateXaml(XamlNode parent)
		{
			List<XamlNode> results = base.CreateXaml(parent);
			
			XamlNode label = parent.CreateElement("Label");
			if(HorizontalContentAlignment.HasValue) label.SetAttribute("HorizontalContentAlignment", HorizontalContentAlignment.ToString());
			
			// With no bind path the label is emitted empty.
			if(!string.IsNullOrEmpty(Item.BindPath))
			{
				XamlNode textBlock = label.AddElement("TextBlock");
				string bindValue = Item.BindPath;
				// StringFormat takes effect only together with a bind path; GetStringFormat
				// supplies the clause text.
				if(!string.IsNullOrEmpty(StringFormat)) bindValue += ", StringFormat="+ GetStringFormat(StringFormat);
				
				SetBindingAttribute(textBlock, "Text", bindValue, true);
			}
			
			ApplyBaseProperty(label);
			
			results.Add(label);
			return results;
		}
		
		public class Properties : HeaderViewControl.Properties
		{
			public const string StringFormat = "StringFormat";
			public const string HorizontalContentAlignment = "HorizontalContentAlignment";
		}
	}
}
