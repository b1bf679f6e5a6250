/*
 * Edits a copy of a string list. Add, Delete, Up and Down change only Data. Ok copies Data back
 * into the caller's collection and closes the view. Cancel only closes, so the caller's list is
 * left unchanged. The layout is built from the attributes on the properties. The explicit Generate
 * reuses saved layout data if there is any. Otherwise it builds the layout from type info and
 * moves the list and the Up and Down buttons into a horizontal row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using ViewMaker.Core.Controls;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.ViewModels
{
    [View(ViewControlType.Grid, Title = "String List Edtior")]
    [ViewProperty("ItemMargin", "0,0,0,5")]
    [ViewProperty("Margin", "10")]
    [ViewProperty("Window.ResizeMode", ResizeMode.NoResize)]
    [ViewProperty("ItemWidth", 200)]
    public class StringListEditViewModel : ViewModel, IViewLayoutGeneratorProvider
    {
        const int ButtonWidth = 60;

        /// <summary>
        /// The caller's collection; it is only written in Ok.
        /// </summary>
        ObservableCollection<string> originalData;

        private ObservableCollection<string> _data;

        [System.ComponentModel.Browsable(false)]
        public ObservableCollection<string> Data
        {
            get { return _data; }
            private set { _data = value; }
        }

        private string _selectedItem;

        /// <summary>
        /// The setter raises no change notification, so setting this from code does not move the
        /// view's selection.
        /// </summary>
        [ViewProperty("ItemsSource", "Data")]
        [ViewProperty("Height", 200)]
        [Display(Name = "Item List")]
        [View(ViewControlType.ListBox)]
        public string SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; }
        }


        private string _newItem;

        [Display(Name = "New Item")]
        public string NewItem
        {
            get { return _newItem; }
            set { _newItem = value; }
        }



        [Display(Name = "Add")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand AddCommand
        {
            get { return CreateCommand(Add); }
        }


        [Display(Name = "Delete")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand DeleteCommand
        {
            get { return CreateCommand(Delete); }
        }


        [Display(Name = "Up")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand UpCommand
        {
            get { return CreateCommand(Up); }
        }

        [Display(Name = "Down")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand DownCommand
        {
            get { return CreateCommand(Down); }
        }


        [ViewProperty("Width", ButtonWidth)]
        [Display(Name = "Ok")]
        public ICommand OkCommand
        {
            get { return CreateCommand(Ok); }
        }


        [Display(Name = "Cancel")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand CancelCommand
        {
            get { return CreateViewCommand(ViewCommands.Close); }
        }

        public StringListEditViewModel(ObservableCollection<string> list)
        {
            originalData = list;
            // Data is a separate copy, so edits reach the caller only through Ok.
            Data = new ObservableCollection<string>(list);
        }

        void Add()
        {
            // Null or empty input is ignored, but duplicates of existing entries are accepted.
            if (string.IsNullOrEmpty(NewItem)) return;
            Data.Add(NewItem);
            NewItem = "";
            // The NewItem setter raises no notification, so it is raised here to clear the text
            // box after adding.
            OnPropertyChanged("NewItem");
        }

        void Delete()
        {
            if (SelectedItem == null) return;
            // Remove drops the first equal string, so with ["a","b","a"] and "a" selected, the
            // entry at index 0 is removed.
            Data.Remove(SelectedItem);
        }

        void Up()
        {
            if (SelectedItem == null) return;
            int index = Data.IndexOf(SelectedItem);
            // An item already at the top stays where it is.
            if (index == 0) return;
            Data.Move(index, index - 1);
        }

        void Down()
        {
            if (SelectedItem == null) return;
            int index = Data.IndexOf(SelectedItem);
            // With Count 3, an item at index 2 is already last (2 >= 2), so nothing moves.
            if (index >= Data.Count - 1) return;
            Data.Move(index, index + 1);
        }

        void Ok()
        {
            // The same instance is cleared and refilled rather than replaced, so anything holding
            // the caller's collection sees the new contents.
            originalData.Clear();
            foreach (var str in Data)
            {
                originalData.Add(str);
            }
            ExecuteViewCommand(ViewCommands.Close);
        }

        /// <summary>
        /// A saved layout is tried first, with load errors skipped. Only when none comes back is a
        /// layout built from type info and rearranged.
        /// </summary>
        ViewLayoutItem IViewLayoutGeneratorProvider.Generate()
        {
            IViewLayoutGenerator gen = ServiceLocator.GetService<IViewLayoutGenerator>();
            ViewLayoutItem result = gen.Generate(this, LayoutGenerateFlag.LayoutData | LayoutGenerateFlag.SkipLoadError);

            if (result != null) return result;
            result = gen.Generate(this, LayoutGenerateFlag.TypeInfo);

            ViewLayoutItem upCmd = result.FindChild("UpCommand");
            ViewLayoutItem downCmd = result.FindChild("DownCommand");

            ViewLayoutItem dataPanel = result.FindChild("StringListEditViewModelDataPanel");
            // The data panel is detached and placed inside a new horizontal panel inserted at
            // index 0, so it sits above the remaining items.
            dataPanel.Remove();

            StackPanelViewControl subMainStackPanel = new StackPanelViewControl() { Orientation = LayoutOrientation.Horizontal };
            ViewLayoutItem subMainPanel = new ViewLayoutItem(result, "subMain", subMainStackPanel);
            result.Children.Insert(0, subMainPanel);
            subMainPanel.AddChild(dataPanel);

            // The second child of the horizontal panel is a stack panel with a 5-unit item margin,
            // so the buttons moved into it appear beside the list.
            StackPanelViewControl subMainButtonStackPanel = new StackPanelViewControl() { ItemMargin = "5" };
            ViewLayoutItem subMainButtonPanel = new ViewLayoutItem(subMainPanel, "subMainButton", subMainButtonStackPanel);
            subMainPanel.AddChild(subMainButtonPanel);

            // Up and Down are detached from their generated place before being added to the button
            // stack, so each appears only once.
            upCmd.Remove();
            downCmd.Remove();
            subMainButtonPanel.AddChild(upCmd);
            subMainButtonPanel.AddChild(downCmd);

            return result;
        }
    }
}
