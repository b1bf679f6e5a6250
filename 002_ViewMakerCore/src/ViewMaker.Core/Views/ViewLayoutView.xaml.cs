/*
 * Links a tree-based layout editor to its view model, which it takes from the owning window's
 * DataContext when the control is loaded. From then on, view-model events drive the view: command
 * notifications activate or hide the window, and a change of CurrentItem selects and expands the
 * matching tree node. A close request on the window becomes a hide unless the view model reports
 * Closing. Tree input, meaning selection changes, right-clicks, context-menu clicks, Delete and
 * Shift with arrow keys, is passed on to view-model commands, so ViewModel must be set by the
 * Loaded handler before any of it arrives.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Views
{
    public partial class ViewLayoutView : UserControl
    {
        #region fields

        /// <summary>
        /// Null until the Loaded handler assigns it; every handler below uses it without a null
        /// check.
        /// </summary>
        ViewLayoutViewModel viewModel; 	//ModelとViewを仲介するViewModel

        #endregion

        #region properties

        public ViewLayoutViewModel ViewModel
        {
            get { return viewModel;  }
            set { viewModel = value;  }
        }

        /// <summary>
        /// Looked up from the visual tree on each access, so it is null while the control is not
        /// hosted in a window.
        /// </summary>
        internal Window OwnerWindow { get { return Window.GetWindow(this); } }

        #endregion

        #region constructor

        public ViewLayoutView()
        {
            InitializeComponent();

            this.Loaded += ViewLayoutView_Loaded;
        }

        #endregion

        #region eventListener

        /// <summary>
        /// Loaded is the earliest point at which OwnerWindow can be resolved; the cast throws if
        /// the window's DataContext is not a ViewLayoutViewModel.
        /// </summary>
        void ViewLayoutView_Loaded(object sender, RoutedEventArgs e)
        {
            // ViewModelの設定
            ViewModel = (ViewLayoutViewModel)OwnerWindow.DataContext;

            // Viewを操作する命令が発行されたときに呼び出す
            ViewModel.ViewCommandNotified += ViewModel_ViewCommandNotified;

            // ViewModelのプロパティ変更を受け取る
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            // OwnerWindowのClosingイベントを受け取る
            OwnerWindow.Closing += OwnerWindow_Closing;
        }

        /// <summary>
        /// Hide runs on every close attempt; cancelling when Closing is false keeps the window
        /// instance alive so it can be shown again.
        /// </summary>
        void OwnerWindow_Closing(object sender, CancelEventArgs e)
        {
            // Viewを閉じる前にViewModelに通知する
            ViewModel.Hide();

            // 終了ではないのなら、ウィンドウをキャンセル(非表示にするだけ)
            if (!ViewModel.Closing)
                e.Cancel = true;
        }

        void ViewModel_ViewCommandNotified(object sender, ViewCommandEventArgs e)
        {
            // Only the strings Activate and Hide are acted on; any other command is ignored.
            switch (e.Command)
            {
                case "Activate":
                    OwnerWindow.Activate();
                    break;

                case "Hide":
                    OwnerWindow.Hide();
                    break;
            }
        }

        // 選択アイテムを反映する
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentItem")
            {
                if (this.ViewModel.CurrentItem != null)
                {
                    var current = FindTreeViewItem(this.ViewModel.CurrentItem);
                    if (current != null)
                        current.IsSelected = true;
                }
            }
        }

        #endregion

        #region methods

        // アイテムに対応するTreeViewItemを取得する
        TreeViewItem FindTreeViewItem(ViewLayoutItem item)
        {
            // Recurses through Parent up to a root item, so containers are resolved from the top
            // down: roots from treeView's generator, children from their parent's container. Each
            // level found is expanded and laid out so that its child containers exist before the
            // next lookup. For an item two levels deep, the root and the middle node are expanded
            // before the item is found; if any level has no container, the result is null.
            TreeViewItem current = null;
            if (item.Parent == null )
            {
                current = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(item);
            }
            else
            {
                var parent = FindTreeViewItem(item.Parent);
                if (parent != null)
                    current = (TreeViewItem)parent.ItemContainerGenerator.ContainerFromItem(item);
            }
            if (current != null)
            {
                current.IsExpanded = true;
                current.UpdateLayout();
            }
            return current;
        }

        // 右クリックでアイテムを選択し、既定の処理を止める
        void TreeViewItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TreeViewItem)
            {
                // Selecting first makes the context menu act on the clicked node; Handled stops
                // the event from going further.
                var item = sender as TreeViewItem;
                item.IsSelected = true;
                e.Handled = true;
            }
        }

        #endregion

        #region
        void MenuItemModify_Click(object sender, RoutedEventArgs e)
        {
            // The clicked MenuItem is taken from e.Source, and its CommandParameter is passed to
            // the command unchanged.
            var item = e.Source as MenuItem;
            if (item != null)
                this.ViewModel.ModifyControlCommand.Execute(item.CommandParameter);
        }

        void MenuItemAddItem_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = e.Source as MenuItem;
            if (menuItem != null)
                this.ViewModel.GenerateItemCommand.Execute(menuItem.CommandParameter);
        }

        void MenuItemAddControl_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = e.Source as MenuItem;
            if (menuItem != null)
                this.ViewModel.AddControlCommand.Execute(menuItem.CommandParameter);
        }

        void treeView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // アイテムの削除
            if (e.Key == Key.Delete)
            {
                // Without a current item, Delete does nothing; the key is not marked handled.
                if (ViewModel.CurrentItem == null)
                    return;
                this.ViewModel.RemoveItemCommand.Execute(null);
            }


            if (ViewModel.CurrentItem != null)
            {
                // Key states are read from the keyboard rather than from e.Key, and the arrows are
                // tested in the order Down, Up, Right, Left, so only the first held arrow is used;
                // Handled keeps the tree from also moving its selection.
                if (e.KeyboardDevice.IsKeyDown(Key.LeftShift) || e.KeyboardDevice.IsKeyDown(Key.RightShift))
                {
                    if (e.KeyboardDevice.IsKeyDown(Key.Down))
                    {
                        this.ViewModel.DownCommand.Execute(null);
                        e.Handled = true;
                    }
                    else if (e.KeyboardDevice.IsKeyDown(Key.Up))
                    {
                        this.ViewModel.UpCommand.Execute(null);
                        e.Handled = true;
                    }

                    else if (e.KeyboardDevice.IsKeyDown(Key.Right))
                    {
                        this.ViewModel.RightCommand.Execute(null);
                        e.Handled = true;
                    }
                    else if (e.KeyboardDevice.IsKeyDown(Key.Left))
                    {
                        this.ViewModel.LeftCommand.Execute(null);
                        e.Handled = true;
                    }

                }
            }

        }

        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A selection that is not a ViewLayoutItem, or no selection at all, sets CurrentItem
            // to null.
            this.ViewModel.CurrentItem = e.NewValue as ViewLayoutItem;
        }

        #endregion
    }
}
