/*
 * Thin wrapper over an XmlNode for building XAML. New elements are created in the WPF presentation
 * namespace within the wrapped node's document. Attributes are set, inserted or removed by name,
 * and the tree is written out as indented text. Created and parsed elements stay detached until
 * AppendChild or AddElement attaches them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace ViewMaker.Core
{
	public class XamlNode
	{
		const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
		
		XmlNode node;
		
		public static XamlNode LoadXaml(string xamlString)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while parsing.
			doc.XmlResolver = null;
			doc.LoadXml(xamlString);
			return new XamlNode() { Node = doc.DocumentElement };
		}
		
		public string GetXamlCode()
		{
			StringWriter sw = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(sw);
			writer.Formatting = Formatting.Indented;
			Node.WriteTo(writer);
			return sw.ToString();
		}
		
		public XmlNode Node {
			get { return node; }
			set { node = value; }
		}
		
		public XamlNode()
		{
		}
		
		public XamlNode(XmlNode node)
		{
			Node = node;
		}
		
		public string Name {
			get { return Node.Name; }
		}
		
		public string InnerXml {
			get { return Node.InnerXml; }
			set { Node.InnerXml = value; }
		}
		
		public string InnerText {
			get { return Node.InnerText; }
			set { Node.InnerText = value; }
		}
		
		public XamlNode ParseElement(string xmlString)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(xmlString);
			// The fragment root gets a default presentation xmlns attribute, and is then imported
			// deeply into this node's document. The result is not yet attached.
			new XamlNode(doc.FirstChild).SetDefaultNamespace();
			XmlNode imported = Node.OwnerDocument.ImportNode(doc.DocumentElement, true);
			return new XamlNode(imported);
		}
		
		public XamlNode AppendChild(XamlNode item)
		{
			Node.AppendChild(item.Node);
			return item;
		}
		
		public void InsertAttribute(int index, string attr, string value)
		{
			if(value == null) throw new ArgumentNullException("value");
			if(index < 0) throw new ArgumentOutOfRangeException("index");
			// Valid indexes run from 0 to Count: with two attributes, index 2 appends and index 3
			// throws.
			if(Node.Attributes.Count < index) throw new ArgumentOutOfRangeException("index");
			
			if(Node.Attributes.Count == index)
			{
				Node.Attributes.Append(Node.OwnerDocument.CreateAttribute(attr)).Value = value;
			}
			else
			{
				Node.Attributes.InsertBefore(Node.OwnerDocument.CreateAttribute(attr), Node.Attributes[index]).Value = value;
			}
		}
		
		public void SetAttribute(string attr, string value)
		{
			// A null value removes the attribute. XmlAttributeCollection.Append replaces any
			// attribute of the same name, moving it to the end.
			if(value != null)
			{
				Node.Attributes.Append(Node.OwnerDocument.CreateAttribute(attr)).Value = value;
			}
			else
			{
				XmlAttribute attribute = Node.Attributes[attr];
				if(attribute != null) Node.Attributes.Remove(attribute);
			}
		}
		
		public void SetAttribute(string attr, string ns, string value)
		{
			if(value != null)
			{
				Node.Attributes.Append(Node.OwnerDocument.CreateAttribute(attr, ns)).Value = value;
			}
			else
			{
				// Removal matches by the given name alone, not by namespace.
				XmlAttribute attribute = Node.Attributes[attr];
				if(attribute != null) Node.Attributes.Remove(attribute);
			}
		}
		
		public bool HasAttribute(string attr)
		{
			return Node.Attributes[attr] != null;
		}
		
		/// <summary>
		/// Creates the element like CreateElement and also attaches it as the last child.
		/// </summary>
		public XamlNode AddElement(string element)
		{
			XamlNode child = CreateElement(element);
			Node.AppendChild(child.Node);
			return child;
		}
		
		public XamlNode CreateElement(string element)
		{
			XmlElement created = Node.OwnerDocument.CreateElement(element, PresentationNamespace);
			return new XamlNode(created);
		}
		
		/// <summary>
		/// Takes the namespace before the local name, unlike XmlDocument.CreateElement, whose order
		/// this call adapts.
		/// </summary>
		public XamlNode CreateElement(string prefix, string namespaceUri, string localName)
		{
			XmlElement created = Node.OwnerDocument.CreateElement(prefix, localName, namespaceUri);
			return new XamlNode(created);
		}
		
		/// <summary>
		/// Builds fresh wrappers on each read and skips text, comment and other non-element nodes.
		/// </summary>
		public List<XamlNode> ChildElements {
			get {
				List<XamlNode> results = new List<XamlNode>();
				foreach(XmlElement child in Node.ChildNodes.OfType<XmlElement>())
				{
					results.Add(new XamlNode(child));
				}
				return results;
			}
		}
		
		public void SetDefaultNamespace()
		{
			SetAttribute("xmlns", PresentationNamespace);
		}
	}
}
