/*
 * Carries a parent XamlNode and the list of XamlNodes generated for it, both set through
 * properties.
 */
using System;
using System.Collections.Generic;

namespace ViewMaker.Core
{
	public class XamlNodeCreatedEventArgs : EventArgs
	{
		XamlNode parent;
		List<XamlNode> xaml;

		public XamlNode Parent {
			get { return parent; }
			set { parent = value; }
		}
		public List<XamlNode> Xaml {
			get { return xaml; }
			set { xaml = value; }
		}
	}
}
