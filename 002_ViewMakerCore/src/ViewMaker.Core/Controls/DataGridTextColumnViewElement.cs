/*
 * Produces one DataGridTextColumn node. Its Binding string is built from the item's bind path plus
 * optional StringFormat and TargetNullValue clauses. An optional TextAlignment adds matching
 * styles for the display TextBlock and the editing TextBox.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.Controls
{
	public class DataGridTextColumnViewElement : DataGridColumnViewElement
	{
		string stringFormat;
		bool isReadOnly;
		bool isEmptyAsNull;
		LayoutHorizontalAlignment? textAlign;
		
		public string StringFormat {
			get { return stringFormat; }
			set { stringFormat = value; }
		}
		
		[DefaultValue(false)]
		public bool IsReadOnly {
			get { return isReadOnly; }
			set { isReadOnly = value; }
		}
		
		[DefaultValue(false)]
		public bool IsEmptyAsNull {
			get { return isEmptyAsNull; }
			set { isEmptyAsNull = value; }
		}
		
		[ViewProperty("ItemsSource", "HorizontalAlignmentList")]
		[View(ViewControlType.ComboBox)]
		[Display(Name="Text Align", Description = "Text Alignment", GroupName = LayoutGroup)]
		public LayoutHorizontalAlignment? TextAlignment {
			get { return textAlign; }
			set { textAlign = value; }
		}

		public DataGridTextColumnViewElement()
		{
			ControlType = ViewControlType.DataGridTextColumn;
		}
		
		public override List<XamlNode> CreateXaml(XamlNode parent)
		{
			List<XamlNode> results = new List<XamlNode>();
			
			XamlNode col = parent.CreateElement("DataGridTextColumn");
			// Only a true value is written, as "True"; false is left to the column's default.
			if(IsReadOnly) col.SetAttribute("IsReadOnly", IsReadOnly.ToString());
			
			// Without a bind path the column gets no Binding, so StringFormat and IsEmptyAsNull
			// have no effect.
			if(!string.IsNullOrEmpty(Item.BindPath))
			{
				string bindValue = Item.BindPath;
				if(!string.IsNullOrEmpty(StringFormat)) bindValue += ", StringFormat="+ GetStringFormat(StringFormat);
				// Clauses are appended in order, e.g. BindPath "Name" with IsEmptyAsNull gives
				// "Name, TargetNullValue=''". The one-way flag comes from the item.
				if(IsEmptyAsNull) bindValue += ", TargetNullValue=''";
				
				SetBindingAttribute(col, "Binding", bindValue, Item.IsOneWay);
			}
			if(TextAlignment.HasValue)
			{
				// Both styles are needed so the alignment holds while a cell is shown and while it
				// is edited.
				AddGridElementStyle(col, "DataGridTextColumn.ElementStyle", "TextBlock");
				AddGridElementStyle(col, "DataGridTextColumn.EditingElementStyle", "TextBox");
			}
			
			ApplyBaseProperty(col);
			
			results.Add(col);
			return results;
		}
		
		/// <summary>
		/// Adds a style with the given TargetType under the given property element. The style has
		/// one TextAlignment setter taken from the TextAlignment property.
		/// </summary>
		private void AddGridElementStyle(XamlNode col, string type, string targetElement)
		{
			XamlNode elementStyle = col.AddElement(type);
			XamlNode style = elementStyle.AddElement("Style");
			
			style.SetAttribute("TargetType", targetElement);
			XamlNode setter = style.AddElement("Setter");
			setter.SetAttribute("Property", "TextAlignment");
			// TextAlignment has no Stretch member, so Stretch maps to Justify; any other member is
			// written by its enum name.
			setter.SetAttribute("Value", TextAlignment == LayoutHorizontalAlignment.Stretch ? "Justify" : TextAlignment.ToString());
		}
		
		public class Properties : DataGridColumnViewElement.Properties
		{
			public const string StringFormat = "StringFormat";
			public const string IsReadOnly = "IsReadOnly";
			public const string IsEmptyAsNull = "IsEmptyAsNull";
			public const string TextAlignment = "TextAlignment";
		}
	}
}
