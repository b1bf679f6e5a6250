/*
 * View model for a dialog that edits a string-to-string dictionary. The constructor copies each
 * pair into a row object in List, which appears as a read-only grid whose selection drives
 * SelectedItem. Key and Value pass through to the selected row, so the two edit combo boxes change
 * that row and are enabled only while a row is selected. Rows are copies, so the caller's
 * dictionary is untouched until Ok rewrites it and closes the window; Cancel only closes. The
 * class attributes set the window size, title and margins.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.ViewModels
{
    [ViewProperty("Window.Width", 400)]
    [ViewProperty("Window.Height", 300)]
    [View(ViewControlType.Grid, Title = "Dictionary Editor")]
    [ViewProperty("Margin", "10")]
    [ViewProperty("ItemMargin", "0,0,0,5")]
    public class StringDictionayEditViewModel : ViewModel
    {
        /// <summary>
        /// Shared width for the four command buttons.
        /// </summary>
        const int ButtonWidth = 60;
        /// <summary>
        /// Backing field for SelectedItem; assign through the property so the change notifications
        /// fire.
        /// </summary>
        public StringDictionayEditItem _selectedItem;
        public ObservableCollection<string> _values;


        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "Keys")]
        [ViewProperty("IsEnabled", "IsEditable")]
        [View(ViewControlType.ComboBox)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Edit Key")]
        public string Key {
            // With no row selected, the getter returns null and the setter discards the value. The
            // setter still raises the change, so the combo box reads null again.
            get { return SelectedItem == null ? null : SelectedItem.Key; }
            set {
                if (SelectedItem != null) SelectedItem.Key = value;
                OnPropertyChanged("Key");
            }
        }


        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "Values")]
        [ViewProperty("IsEnabled", "IsEditable")]
        [View(ViewControlType.ComboBox)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Edit Value")]
        public string Value
        {
            get { return SelectedItem == null ? null : SelectedItem.Value; }
            set {
                if (SelectedItem != null) SelectedItem.Value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// The grid is read-only, and its SelectedItem is bound to this view model's SelectedItem,
        /// so rows are edited only through the Key and Value fields.
        /// </summary>
        [View(ViewControlType.DataGrid)]
        [ViewProperty("Height", null)]
        [ViewProperty("VerticalAlignment", LayoutVerticalAlignment.Stretch)]
        [ViewProperty("SelectedItem", "SelectedItem")]
        [ViewProperty("GridHeight", "*")]
        [ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden)]
        [ViewProperty("IsReadOnly", true)]
        public ObservableCollection<StringDictionayEditItem> List { get; set; }


        [System.ComponentModel.Browsable(false)]
        public StringDictionayEditItem SelectedItem {
            get { return _selectedItem; }
            set
            {
                // Key, Value and IsEditable all depend on the selected row, so each is raised
                // again. The edit fields then reload from the new row and switch between enabled
                // and disabled.
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
                OnPropertyChanged("Key");
                OnPropertyChanged("Value");
                OnPropertyChanged("IsEditable");
            }
        }
        [System.ComponentModel.Browsable(false)]
        public bool IsEditable {
            // Bound to IsEnabled on both edit combo boxes.
            get { return SelectedItem != null; }
        }

        [System.ComponentModel.Browsable(false)]
        public ObservableCollection<string> Keys { get; set; }
        [System.ComponentModel.Browsable(false)]
        public ObservableCollection<string> Values
        {
            get { return _values; }
            set {
                _values = value;
                OnPropertyChanged("Values");
            }
        }

        [ViewProperty("Width", ButtonWidth)]
        [Display(Name = "AddNew")]
        public System.Windows.Input.ICommand AddNewCommand
        {
            // Each get wraps the private method in a new command object.
            get { return CreateCommand(AddNew); }
        }

        [ViewProperty("Width", ButtonWidth)]
        [Display(Name = "Remove")]
        public System.Windows.Input.ICommand DeleteCommand
        {
            get { return CreateCommand(Delete); }
        }


        [Display(Name = "Ok")]
        [ViewProperty("Width", ButtonWidth)]
        public System.Windows.Input.ICommand OkCommand
        {
            get { return CreateCommand(Ok); }
        }

        [ViewProperty("Width", ButtonWidth)]
        [Display(Name = "Cancel")]
        public System.Windows.Input.ICommand CancelCommand
        {
            // Cancel closes without touching the original dictionary, because every edit so far
            // was made on the row copies.
            get { return CreateViewCommand(ViewCommands.Close); }
        }

        private Dictionary<string, string> originalList { get; set; }
        public StringDictionayEditViewModel(Dictionary<string, string> dict)
        {
            // Keeps the caller's dictionary itself so that Ok can write the result back into it.
            originalList = dict;
            // Each pair becomes a separate row object, so grid edits do not reach the dictionary
            // before Ok.
            this.List = new ObservableCollection<StringDictionayEditItem>(
                dict.Select(x => new StringDictionayEditItem() { Key = x.Key, Value = x.Value })
                );
            Keys = new ObservableCollection<string>();
            Values = new ObservableCollection<string>();
        }

        private void AddNew()
        {
            // A new row starts with null Key and Value. Selecting it at once enables the edit
            // fields for it.
            var item = new StringDictionayEditItem();
            List.Add(item);
            SelectedItem = item;
        }

        void Delete()
        {
            // With no row selected, Remove does nothing.
            if (SelectedItem == null) return;
            List.Remove(SelectedItem);
        }

        void Ok() {
            // The dictionary is cleared and rebuilt from the rows. Rows with a null or empty key
            // are dropped, and a repeated key is overwritten by the later row instead of throwing.
            // Example: rows ("a","1"), ("a","2") and ("","3") give {"a":"2"}.
            originalList.Clear();
            foreach (StringDictionayEditItem item in List) {
                if (!string.IsNullOrEmpty(item.Key))
                    originalList[item.Key] = item.Value;
            }
            // The window closes only after the dictionary has been rewritten.
            ExecuteViewCommand(ViewCommands.Close);
        }


        /// <summary>
        /// One grid row. Each setter raises its own change, so the grid cell updates while the edit
        /// fields change the row.
        /// </summary>
        public class StringDictionayEditItem : ViewModel
        {
            private string _key;
            public string Key {
                get { return _key; }
                set {
                    _key = value;
                    OnPropertyChanged("Key");
                }
            }
            private string _value;
            public string Value
            {
                get { return _value; }
                set
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }


    }
}
