/*
 * Lists stored view layouts by name and lets the user view one as XML, export it to a file, or
 * delete it. The constructor fills LayoutDataList from the persistence service. The list box shows
 * that list and binds the chosen name to CurrentData. Every action reads CurrentData first and
 * does nothing when it is null. Deleting reloads the list so the view drops the removed name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Windows.Input;
using ViewMaker.Core.Utils;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using System.ComponentModel;

namespace ViewMaker.Core.ViewModels
{
    [View(ViewControlType.Grid, Title = "Layout List")]
    [ViewProperty("Window.Width", 600)]
    [ViewProperty("Window.Height", 300)]
    [ViewProperty("Margin", "10")]

    public class ViewLayoutDataViewModel : ViewModelBase
    {
        /// <summary>
        /// The service is resolved through the service locator on each access rather than being
        /// cached in a field.
        /// </summary>
        protected IViewLayoutPersistenceService ViewLayoutPersistence { get { return ServiceLocator.GetService<IViewLayoutPersistenceService>(); } }
        private List<string> _layoutDataList;
        [ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden)]
        [View(ViewControlType.ListBox)]

        [ViewProperty("ItemsSource", "LayoutDataList")]
        [ViewProperty("GridHeight", "*")]
        [ViewProperty("VerticalAlignment", LayoutVerticalAlignment.Stretch)]
        public string CurrentData { get; set; }

        [Browsable(false)]
        public List<string> LayoutDataList
        {
            get { return _layoutDataList; }
            set
            {
                _layoutDataList = value;
                // Raising the notification makes the bound list box refresh whenever the whole
                // list is replaced, as DeleteAction does.
                OnPropertyChanged(this.ToSymbol(x => x.LayoutDataList));
            }
        }
        public ViewLayoutDataViewModel()
        {
            LayoutDataList = ViewLayoutPersistence.ListData();
        }

        [Display(Name = "Show")]

        public ICommand ShowCommand { get { return CreateCommand(ShowAction); } }

        private void ShowAction()
        {
            if (CurrentData == null) return;

            using (var writer = new StringWriter())
            {
                // The loaded layout is written to XML text in memory, and that text is handed to a
                // CodeViewModel dialog for display.
                var serializer = new XmlSerializer(typeof (ViewLayoutItem));
                serializer.Serialize(writer, ViewLayoutPersistence.Load(CurrentData));

                ViewUtil.ShowDialog(new CodeViewModel { Code = writer.ToString() }, true);
            }


        }

        [Display(Name = "Save As")]

        public ICommand SaveAsCommand { get { return CreateCommand(SaveAsAction); } }

        private void SaveAsAction()
        {
            if (CurrentData == null) return;
            using (var stream = this.ShowSaveFile("(*.xml)|*.xml"))
            {
                // A null stream from the save dialog means nothing is written, and using skips
                // disposal of a null.
                if (stream != null)
                {
                    ViewLayoutPersistence.Serialize(ViewLayoutPersistence.Load(CurrentData), stream);
                }
            }
        }


        [Display( Name = "Delete")]
        public ICommand DeleteComamnd { get { return CreateCommand(DeleteAction); } }

        private void DeleteAction()
        {
            if (CurrentData == null) return;
            ViewLayoutPersistence.Delete(CurrentData);

            // Reloading from the store instead of removing the name locally keeps the list
            // matching what is actually persisted.
            LayoutDataList = ViewLayoutPersistence.ListData();
        }



        [Display(Name = "Close")]

        public ICommand CloseCommand { get { return CreateViewCommand(ViewCommands.Close); } }


    }
}
