/*
 * Stands for an item with no control: its XAML output is always an empty list.
 */
using System.Collections.Generic;

namespace ViewMaker.Core.Controls
{	
	public class NoneViewControl : ViewControl
	{
		public NoneViewControl()
		{
			ControlType = ViewControlType.None;
		}
		
		public override List<XamlNode> CreateXaml(XamlNode parent)
		{
			return new List<XamlNode>();
		}
	}
}
