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
			
			if(!string.IsNullOrEmpty(TypeName))
			{	
				XamlNode cc = parent.CreateElement("ContentControl");
				cc.SetAttribute("HorizontalContentAlignment", LayoutHorizontalAlignment.Stretch.ToString());
				cc.SetAttribute("VerticalContentAlignment", LayoutVerticalAlignment.Stretch.ToString());
				
				Type t = Type.GetType(TypeName);
				if (t == null) return results;

				XamlNode ucn = cc.ParseElement(string.Format("<{0}:{1} xmlns:{0}=\"clr-namespace:{2};assembly={3}\"/>", "uc", t.Name, t.Namespace, t.Assembly.FullName.Split(',')[0]));
				cc.AppendChild(ucn);
				
				SetBindingAttribute(ucn, "DataContext", Item.BindPath, true);
				
				ApplyBaseProperty(ucn);
				
				ucn.SetAttribute("IsEnabled", null);
				ucn.SetAttribute("Visibility", null);
				
				if(!string.IsNullOrEmpty(IsEnabled)) SetBindingAttribute(cc, "IsEnabled", IsEnabled, true);
				if(!string.IsNullOrEmpty(IsVisibile)) SetBindingAttribute(cc, "Visibility", IsVisibile + ", Converter={StaticResource BooleanToVisibilityConverter}", true);
				
				cc.SetAttribute("Name", null);
				if(!string.IsNullOrWhiteSpace(Item.Name)) ucn.SetAttribute("Name", Item.Name);
				
				results.Add(cc);
			}
			
			return results;
		}
		
		public class Properties : HeaderViewControl.Properties
		{
			public const string TypeName = "TypeName";
		}
	}
}
