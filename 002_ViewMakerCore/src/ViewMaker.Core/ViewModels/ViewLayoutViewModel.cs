/*
 * Drives the layout editor window. It holds the edited ViewLayoutItem tree in Root, with the top
 * item at index 0, and tracks the selected CurrentItem. After most structural edits it regenerates
 * XamlCode through the IXamlGenerator. Commands add, wrap, remove, move and retype items, show the
 * generated XAML, and save through the persistence service. A serialized snapshot of the layout,
 * taken at construction and after each save, lets Close compare bytes and ask to save only when
 * something changed.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Input;
using System.ComponentModel;
using ViewMaker.Core.Controls;
using ViewMaker.Core.Utils;
using System.Reflection;
using ViewMaker.Core.Views;

namespace ViewMaker.Core.ViewModels
{
    /// <summary>
    /// Opens in ViewLayoutView titled Layout Editor with a 320 by 600 window.
    /// </summary>
    [View(typeof(ViewLayoutView), Title = "Layout Editor")]
    [ViewProperty("Window.Width", 320)]
    [ViewProperty("Window.Height", 600)]
    public class ViewLayoutViewModel : ViewModel, IViewLayoutEditor
    {
        private ViewLayoutItem _currentItem;
        private string _xamlString;
        private string _infoText;
        /// <summary>
        /// Bytes of the layout as loaded or last saved; Close compares them with a fresh
        /// serialization.
        /// </summary>
        private byte[] originalLayoutData;

        /// <summary>
        /// Generation, saving, selection and serialization read only Root[0]; wrapping the root
        /// replaces that entry.
        /// </summary>
        public ObservableCollection<ViewLayoutItem> Root { get; set; }

        /// <summary>
        /// Each of these service properties resolves from ServiceLocator on every access rather
        /// than caching.
        /// </summary>
        protected IViewLayoutGenerator ViewLayoutGenerator
        {
            get { return ServiceLocator.GetService<IViewLayoutGenerator>(); }
        }

        protected IXamlGenerator XamlGenerator
        {
            get { return ServiceLocator.GetService<IXamlGenerator>(); }
        }

        protected IViewLayoutPersistenceService ViewLayoutPersistence
        {
            get { return ServiceLocator.GetService<IViewLayoutPersistenceService>(); }
        }

        public ViewLayoutItem CurrentItem
        {
            get { return _currentItem; }
            set
            {
                // Returning early on the same item avoids repeated notifications and subscribing
                // the handler twice.
                if (_currentItem == value) return;
                // The old item is unsubscribed first, so only the selected item's changes refresh
                // ControlContent.
                if (_currentItem != null) _currentItem.PropertyChanged -= _currentItem_PropertyChanged;
                _currentItem = value;
                OnPropertyChanged("CurrentItem");
                if (_currentItem != null) _currentItem.PropertyChanged += _currentItem_PropertyChanged;
                // ItemContent and ControlContent are computed from the selection, so they are
                // re-announced whenever it changes.
                OnPropertyChanged("ItemContent");
                OnPropertyChanged("ControlContent");

            }
        }

        void _currentItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the item's Control property rebuilds the control editor; other
            // property changes do not.
            if (e.PropertyName == "Control")
            {
                OnPropertyChanged("ControlContent");
            }
        }

        public Type ViewModelType { get; private set; }


        public string XamlCode
        {
            get { return _xamlString; }
            private set { _xamlString = value; OnPropertyChanged("XamlCode"); }
        }

        /// <summary>
        /// An exception while building the content is written to the debug output, and its message
        /// is returned as the content instead.
        /// </summary>
        public object ItemContent
        {
            get
            {
                try
                {
                    return CurrentItem == null ? null : ViewUtil.BuildContent(CurrentItem);
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.ToString());
                    return e.Message;
                }
            }
        }

        public object ControlContent
        {
            get
            {
                try
                {
                    return CurrentItem == null ? null : ViewUtil.BuildContent(CurrentItem.Element);
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.ToString());
                    return e.Message;
                }
            }
        }

        public string InfoText
        {
            get { return _infoText; }
            set { _infoText = value; OnPropertyChanged("InfoText"); }
        }

        /// <summary>
        /// 閉鎖中
        /// </summary>
        public bool Closing { get; set; }

        /// <summary>
        /// targetLayout becomes Root[0] and is owned by this editor; the XAML and the unedited
        /// snapshot are produced before any change.
        /// </summary>
        public ViewLayoutViewModel(ViewLayoutItem targetLayout, Type targetType)
        {
            ViewModelType = targetType;
            Root = new ObservableCollection<ViewLayoutItem>();
            targetLayout.Owner = this;
            Root.Add(targetLayout);
            GenerateXamlCode();
            // 編集前のレイアウトデータを保存
            originalLayoutData = SerializeLayoutData();
        }

        /// <summary>
        /// 現在のレイアウトデータ
        /// </summary>
        private byte[] SerializeLayoutData()
        {
            // Throws if Root is empty, because it reads Root[0].
            using (var ms = new MemoryStream())
            {
                ViewLayoutPersistence.Serialize(Root[0], ms);
                return ms.ToArray();
            }
        }

        public void Activate()
        {
            ExecuteViewCommand("Activate");
        }

        public void Hide()
        {
            ExecuteViewCommand("Hide");
        }

        /// <summary>
        /// Any byte difference from the snapshot triggers the prompt: OK saves, and Cancel closes
        /// without saving. Closing is set and the view is closed either way.
        /// </summary>
        public new void Close()
        {
            // 内容が変更されていたら問い合わせ
            if (!SerializeLayoutData().SequenceEqual(originalLayoutData))
            {
                if (this.ShowOKCancel(string.Format("Do you want to save [{0}] layout?", Root[0].Caption), "Confirm")) SaveLayoutAction();
            }
            Closing = true;
            ExecuteViewCommand(ViewCommands.Close);
        }

        /// <summary>
        /// Searches from Root[0] by name and selects the match; on no match the selection stays as
        /// it was.
        /// </summary>
        public bool SelectByName(string name)
        {
            if (Root.Count == 0) return false;
            var item = Root[0].FindChild(name);
            if (item != null)
            {
                CurrentItem = item;
                return true;
            }
            return false;
        }

        public void GenerateXamlCode()
        {
            // XamlCode becomes null when there is no root item.
            XamlCode = Root == null || Root.Count <= 0 ? null : XamlGenerator.Generate(Root[0]);
        }

        protected internal override void OnCommandExecuting(ICommand command, object parameter)
        {
            // Clears InfoText before every command, so a Saved message lasts only until the next
            // command.
            InfoText = "";
            base.OnCommandExecuting(command, parameter);
        }

        //--------
        // Commands
        //--------

        //--------
        // 必要、もしくは頻繁に利用するコマンド
        //--------

        public ICommand RefreshCommand
        {
            get { return CreateCommand(GenerateXamlCode); }
        }

        public ICommand GenerateItemCommand
        {
            // Enabled only when the selected element accepts children; the action checks again
            // because Execute can run without CanExecute.
            get { return CreateCommand(x => GenerateItemAction(x), x => CurrentItem != null && CurrentItem.Element.CanAddChild); }
        }

        private void GenerateItemAction(object arg)
        {
            var propertyName = (string)arg;
            if (CurrentItem == null) return;
            if (!CurrentItem.Element.CanAddChild) return;
            // The property is looked up on the current item's binding type, and an unknown name
            // does nothing.
            PropertyInfo property = CurrentItem.GetBindingType().GetProperty(propertyName);
            if (property == null) return;
            var item = ViewLayoutGenerator.GenerateChild(CurrentItem, property, LayoutGenerateFlag.All);
            if (item == null) return;
            CurrentItem.AddChild(item);
            GenerateXamlCode();
        }

        public ICommand AddControlCommand
        {
            get { return CreateCommand(AddControlAction); }
        }

        private void AddControlAction(object arg)
        {
            var controlType = (ViewControlType)arg;
            // The new item is named after its type, for example newTextBox. Panels and data grids
            // get it as their first child; any other item gets it as its next sibling.
            var item = new ViewLayoutItem(CurrentItem, "new" + controlType, controlType, null, false, "new" + controlType, null, null);
            if (CurrentItem.Element.IsPanel || CurrentItem.ControlType == ViewControlType.DataGrid)
            {
                CurrentItem.AddFirst(item);
            }
            else
            {
                CurrentItem.AddAfter(item);
            }
            GenerateXamlCode();
            CurrentItem = item;
        }

        public ICommand InsertControlCommand
        {
            get { return CreateCommand(InsertControlAction); }
        }

        private void InsertControlAction(object arg)
        {
            // With no argument the wrapper is a StackPanel.
            if (arg == null) arg = ViewControlType.StackPanel;
            var controlType = (ViewControlType)arg;
            var item = new ViewLayoutItem(null, "new" + controlType, controlType, null, false, "new" + controlType, null, null);
            // Wrapping the root: the new item is added to Root and the old root is removed,
            // leaving the wrapper at index 0. Owner and WindowSettings then move from the old root
            // to the wrapper, so window size and template follow the top item.
            if (CurrentItem.IsRootElement)
            {
                var current = this.CurrentItem;
                var owner = current.Owner;
                Root.Add(item);
                item.Rename(item.Name);
                item.Caption = item.Name;
                Root.Remove(current);
                item.AddChild(current);
                item.Owner = owner;
                item.Element.WindowSettings = current.Element.WindowSettings;
                current.Owner = null;
                current.Element.WindowSettings = null;
            }
            else
            {
                var current = this.CurrentItem;
                // The wrapper takes the current item's place. With children A, C, B and C
                // selected, adding N gives A, C, B, N. Moving N to C's index 1 gives A, N, C, B.
                // Removing C leaves A, N, B, with C now under N.
                var parent = current.Parent;
                parent.AddChild(item);
                item.Caption = item.Name;
                parent.Children.Move(parent.Children.IndexOf(item), parent.Children.IndexOf(current));
                current.Remove();
                item.Children.Add(current);
            }
            CurrentItem = item;
        }

        public ICommand ModifyControlCommand
        {
            // Changes the selected item's control type to the one passed as the argument.
            get { return CreateCommand(x => CurrentItem.SetControl((ViewControlType)x)); }
        }

        public ICommand ShowXamlCommand
        {
            get { return CreateCommand(ShowXamlAction); }
        }

        private void ShowXamlAction()
        {
            ViewUtil.ShowDialog(
                new CodeViewModel() { Code = XamlCode },
                true);
        }

        public ICommand ShowCurrentXamlCommand
        {
            get { return CreateCommand(ShowCurrentXamlAction); }
        }

        private void ShowCurrentXamlAction()
        {
            if (CurrentItem == null) return;
            var vm = new CodeViewModel();
            var sb = new StringBuilder();
            // Builds only the selected subtree against a throwaway Temp parent, without the window
            // template, printing each returned node on its own line.
            foreach (var r in CurrentItem.CreateXaml(XamlNode.LoadXaml("<Temp/>")))
            {
                sb.AppendLine(r.GetXamlCode());
            }
            vm.Code = sb.ToString();
            ViewUtil.ShowDialog(vm, true);
        }

        public ICommand RemoveItemCommand
        {
            get { return CreateCommand(RemoveItemAction); }
        }

        internal void RemoveItemAction()
        {
            // The root item cannot be removed, and nothing happens without a selection.
            if (CurrentItem == null || CurrentItem.IsRootElement) return;
            var next = CurrentItem.Parent;
            // The next selection is the previous sibling, or the second sibling when the removed
            // item is first; an only child leaves its parent selected. For example, removing A
            // from A, B, C selects B, and removing C selects B.
            if (CurrentItem.Parent.Children.Count != 1)
            {
                for (int i = 0; i < CurrentItem.Parent.Children.Count; i++)
                {
                    if (CurrentItem.Parent.Children[i] == CurrentItem)
                    {
                        next = CurrentItem.Parent.Children[i > 0 ? i - 1 : 1];
                        break;
                    }
                }
            }
            CurrentItem.Remove();
            CurrentItem = next;
        }

        public ICommand ShowLayoutViewerCommand
        {
            get { return CreateCommand(ShowLayoutViewerAction); }
        }

        private void ShowLayoutViewerAction()
        {
            ViewUtil.ShowDialog(new ViewLayoutViewerViewModel(this), true);
        }

        public ICommand SaveLayoutCommand
        {
            get { return CreateCommand(SaveLayoutAction); }
        }

        private void SaveLayoutAction()
        {
            // Saves under the default layout name for ViewModelType, then refreshes the snapshot
            // so Close no longer prompts.
            if (Root.Count == 0) return;
            var service = ServiceLocator.GetService<IViewLayoutPersistenceService>();
            service.Save(Root[0], service.GetDefaultLayoutName(this.ViewModelType));
            originalLayoutData = SerializeLayoutData();
            InfoText = "Saved";
        }

        [Browsable(false)]
        public ICommand UpCommand
        {
            // The move commands are disabled for the root item; with no selection they stay
            // enabled and the action simply returns.
            get { return CreateCommand(x => UpAction(), x => CurrentItem == null || !CurrentItem.IsRootElement); }
        }

        private void UpAction()
        {
            if (CurrentItem == null) return;
            // The item is selected again after the move, in case the move changed the selection;
            // if it did not, the setter returns early.
            var current = CurrentItem;
            CurrentItem.Up();
            CurrentItem = current;
        }

        [Browsable(false)]
        public ICommand DownCommand
        {
            get { return CreateCommand(x => DownAction(), x => CurrentItem == null || !CurrentItem.IsRootElement); }
        }

        private void DownAction()
        {
            if (CurrentItem == null) return;
            var current = CurrentItem;
            CurrentItem.Down();
            CurrentItem = current;
        }

        [Browsable(false)]
        public ICommand LeftCommand
        {
            get { return CreateCommand(x => LeftAction(), x => CurrentItem == null || !CurrentItem.IsRootElement); }
        }

        private void LeftAction()
        {
            if (CurrentItem == null) return;
            var current = CurrentItem;
            CurrentItem.Left();
            CurrentItem = current;
        }

        [Browsable(false)]
        public ICommand RightCommand
        {
            get { return CreateCommand(x => RightAction(), x => CurrentItem == null || !CurrentItem.IsRootElement); }
        }

        private void RightAction()
        {
            if (CurrentItem == null) return;
            var current = CurrentItem;
            CurrentItem.Right();
            CurrentItem = current;
        }

        public ICommand CloseCommand
        {
            // Only hides the window, so Close's save prompt does not run here.
            get { return CreateCommand(() => { Hide(); }); }
        }

        [Browsable(false)]
        public ICommand EditViewControlSettingsCommand
        {
            // Edits the shared ViewMakerSettings.Instance in a dialog.
            get { return CreateCommand(() => ViewUtil.ShowDialog(new DataEditViewModel<ViewMakerSettings>(ViewMakerSettings.Instance), true)); }
        }
    }
}
