/*
 * Describes a check box element in a generated view and turns it into a WPF CheckBox XAML node.
 * CreateXaml first collects the nodes the base class produces, then builds the CheckBox node and
 * appends it last. IsChecked is bound to the item's bind path, Content gets its own binding, and
 * IsThreeState and a CheckedUncheckedBehavior are added only when they are set. The shared base
 * attributes are applied after the check-box-specific ones.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.Controls
{
    public class CheckBoxViewControl : HeaderViewControl
    {
        #region Properties
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "BindablePathList")]
        [View(ViewControlType.ComboBox)]
        public string Content { get; set; }

        /// <summary>
        /// Null means "not specified": CreateXaml then emits no IsThreeState attribute, and
        /// ShouldSerializeIsThreeState keeps the value out of serialized output.
        /// </summary>
        public bool? IsThreeState { get; set; }

        string checkedUncheckedCommand;
        [ViewProperty("ItemsSource", "Item.CommandList")]
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        [Display(GroupName = CommandGroup)]
        public string CheckedUncheckedCommand
        {
            get { return checkedUncheckedCommand; }
            set { checkedUncheckedCommand = value; }
        }

        /// <summary>
        /// A check box never lets its width be overridden, so the property is hidden from the
        /// property grid and from XML.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override bool CanOverrideWidth
        {
            get { return false; }
        }

        #endregion
        public class Properties : HeaderViewControl.Properties
        {
            public const string Content = "Content";
            public const string IsThreeState = "IsThreeState";
            public const string CheckedUncheckedCommand = "CheckedUncheckedCommand";
        }

        /// <summary>
        /// XmlSerializer and the property grid call this ShouldSerialize method, so IsThreeState is
        /// written only when it has a value.
        /// </summary>
        public virtual bool ShouldSerializeIsThreeState()
        {
            return this.IsThreeState.HasValue;
        }
        
        public CheckBoxViewControl()
        {
            ControlType = ViewControlType.CheckBox;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            // The base class's nodes are kept first in the returned list, and the CheckBox node is
            // appended after them.
            var results = base.CreateXaml(parent);

            XamlNode node = parent.CreateElement("CheckBox");
            SetBindingAttribute(node, "IsChecked", Item.BindPath, Item.IsOneWay);
            // Content is bound with true in the slot where IsChecked passes Item.IsOneWay.
            SetBindingAttribute(node, "Content",  Content, true);
            if (IsThreeState.HasValue)
                node.SetAttribute("IsThreeState", IsThreeState.ToString());
            if (!string.IsNullOrEmpty(CheckedUncheckedCommand))
                AddBehavior(node, "CheckedUncheckedBehavior", CheckedUncheckedCommand);

            base.ApplyBaseProperty(node);

            results.Add(node);

            return results;
        }
    }
}
