/*
 * Renders a list box whose items appear as radio buttons, building on the ListBox node produced by
 * the base class. CreateXaml finds that node, removes its tab stop and default border, and fills
 * its resources with a style formatted from the template text, where the item panel gets the
 * orientation and each radio button gets the optional width. A RadioButton style from CreateStyle
 * is appended to the same resources when one exists.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Linq;

namespace ViewMaker.Core.Controls {
    public class RadioButtonListViewControl : ListBoxViewControl {
        /// <summary>
        /// Doubled braces are literal braces for string.Format; {0} receives the Width attribute
        /// for each RadioButton and {1} the Orientation attribute for the StackPanel.
        /// </summary>
        private const string templateResource = @"
<Style TargetType=""{{x:Type ListBox}}"">
    <Setter Property=""ItemsPanel"">
        <Setter.Value>
            <ItemsPanelTemplate>
                <StackPanel {1} />
            </ItemsPanelTemplate>
        </Setter.Value>
    </Setter>
    <Setter Property=""ItemContainerStyle"">
        <Setter.Value>
            <Style TargetType=""{{x:Type ListBoxItem}}"">
                <Setter Property=""Template"">
                    <Setter.Value>
                        <ControlTemplate TargetType=""{{x:Type ListBoxItem}}"">
                            <RadioButton
                                Focusable=""False""
					            IsChecked=""{{Binding Path=IsSelected, Mode=TwoWay, RelativeSource={{RelativeSource FindAncestor, AncestorType={{x:Type ListBoxItem}}}}}}""
                                {0}>
                                <ContentPresenter />
                            </RadioButton>
                        </ControlTemplate>
                    </Setter.Value>
                </Setter>
            </Style>
        </Setter.Value>
    </Setter>
</Style>";

        public class Properties : ListViewControl.Properties {
            public const string ItemWidth = "ItemWidth";
            public const string Orientation = "Orientation";
        }

        [Display(Name = "Item Width", GroupName = LayoutGroup)]
        public int? ItemWidth { get; set; }

        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "OrientationList")]
        [Display(GroupName = LayoutGroup)]
        public LayoutOrientation Orientation { get; set; }

        /// <summary>
        /// Serializers that follow the ShouldSerialize naming pattern leave ItemWidth out while it
        /// is null.
        /// </summary>
        public virtual bool ShouldSerializeItemWidth() {
            return ItemWidth != null;
        }

        public RadioButtonListViewControl()
            : base() {
            ControlType = ViewControlType.RadioButtonList;
            Orientation = ViewMakerSettings.Instance.DefaultRadioButtonOrientation;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent) {
            var ret = base.CreateXaml(parent);
            // When the base output contains no ListBox node, the nodes are returned unchanged.
            var control = ret.FirstOrDefault(x => x.Name == "ListBox");
            if (control != null) {
                control.SetAttribute("IsTabStop", "False");
                // A BorderThickness given among the additional properties wins; otherwise the
                // border is removed.
                if (!AdditionalProperty.ContainsKey("BorderThickness"))
                    control.SetAttribute("BorderThickness", "0");

                // For example ItemWidth 80 yields Width="80" on every RadioButton, while null
                // yields an empty string, so no width is set.
                var width = ItemWidth.HasValue ?

                    "Width" + "=\"" + ItemWidth.ToString() + "\""
                    : "";

                var orientation = Properties.Orientation + "=\"" + Orientation.ToString() + "\"";
                var resourceRoot = control.AddElement("ListBox.Resources");
                resourceRoot.InnerXml = string.Format(templateResource, width, orientation);
                resourceRoot.ChildElements[0].SetDefaultNamespace();

                var radioStyle = CreateStyle(control, "RadioButton");
                if (radioStyle != null)
                    resourceRoot.AppendChild(radioStyle);
            }

            return ret;
        }
    }
}
