/*
 * Wraps any user control type in a stretching ContentControl. TypeName is resolved with
 * Type.GetType, an element for that type is parsed and appended, and its DataContext is bound to
 * the item's bind path. The enabled and visibility bindings and the name are split between the
 * wrapper and the inner control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ViewMaker.Core.Controls
{	
	public class UserControlViewControl : HeaderViewControl
	{
		string typeName;
		
		public string TypeName {
			get { return typeName; }
			set { typeName = value; }
		}

		[XmlIgnore()]
		[Browsable(false)]
		public override bool CanOverrideWidth {
			get {
				return false;
			}
		}
		[XmlIgnore()]
		[Browsable(false)]
		public override bool CanOverrideHeight {
			get {
				return false;
			}
		}
		
		public UserControlViewControl()
		{
			ControlType = ViewControlType.UserControl;
			IsPanel = false;
		}
		
		public override List<XamlNode> CreateXaml(XamlNode parent)
		{
			List<XamlNode> results = base.CreateXaml(parent);
			
			// An empty TypeName, or one that Type.GetType cannot resolve, yields only the base
			// class's nodes.
			if(!string.IsNullOrEmpty(TypeName))
			{	
				XamlNode contentControl = parent.CreateElement("ContentControl");
				contentControl.SetAttribute("HorizontalContentAlignment", LayoutHorizontalAlignment.Stretch.ToString());
				contentControl.SetAttribute("VerticalContentAlignment", LayoutVerticalAlignment.Stretch.ToString());
				
				Type type = Type.GetType(TypeName);
				if (type == null) return results;

				// E.g. type Foo in namespace A.B from assembly "A, Version=..." gives <uc:Foo
				// xmlns:uc="clr-namespace:A.B;assembly=A"/>. Only the assembly's short name before
				// the first comma is kept.
				XamlNode userControl = contentControl.ParseElement(string.Format("<{0}:{1} xmlns:{0}=\"clr-namespace:{2};assembly={3}\"/>", "uc", type.Name, type.Namespace, type.Assembly.FullName.Split(',')[0]));
				contentControl.AppendChild(userControl);
				
				SetBindingAttribute(userControl, "DataContext", Item.BindPath, true);
				
				ApplyBaseProperty(userControl);
				
				// Removes these attributes from the inner control if present, so the bindings
				// below sit only on the wrapper.
				userControl.SetAttribute("IsEnabled", null);
				userControl.SetAttribute("Visibility", null);
				
				if(!string.IsNullOrEmpty(IsEnabled)) SetBindingAttribute(contentControl, "IsEnabled", IsEnabled, true);
				// Relies on a BooleanToVisibilityConverter resource being reachable from the
				// generated view.
				if(!string.IsNullOrEmpty(IsVisibile)) SetBindingAttribute(contentControl, "Visibility", IsVisibile + ", Converter={StaticResource BooleanToVisibilityConverter}", true);
				
				// The name moves to the inner control, and only a non-whitespace Item.Name is
				// written.
				contentControl.SetAttribute("Name", null);
				if(!string.IsNullOrWhiteSpace(Item.Name)) userControl.SetAttribute("Name", Item.Name);
				
				results.Add(contentControl);
			}
			
			return results;
		}
		
		public class Properties : HeaderViewControl.Properties
		{
			public const string TypeName = "TypeName";
		}
	}
}
