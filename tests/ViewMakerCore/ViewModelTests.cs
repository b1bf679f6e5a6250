/*
 * Checks how ViewModel commands report their start, end and errors through ViewCommandNotified,
 * and how property change events are named. It also checks that the list and dictionary editors
 * change a working copy and write it back only on Ok. Record keeps a live list of notifications,
 * which each test reads after Execute and clears between phases.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ViewMaker.Core;
using ViewMaker.Core.ViewModels;
using Xunit;

namespace Tests.ViewMakerCore
{
    public class ViewModelTests
    {
        /// <summary>
        /// Exposes ViewModel's protected helpers. Each command property builds a new command on
        /// every get.
        /// </summary>
        class Sample : ViewModel
        {
            public ICommand Fail { get { return CreateCommand(() => { throw new InvalidOperationException("broken"); }); } }
            public ICommand Work { get { return CreateCommand(x => Received = x, x => x != null); } }
            public ICommand Close { get { return CreateViewCommand(ViewCommands.Close); } }
            public object Received;
            public void Notify(params string[] names) { OnPropertyChanged(names); }
            public void NotifyAll() { OnPropertyChanged(); }
        }

        static List<ViewCommandEventArgs> Record(ViewModel vm)
        {
            var list = new List<ViewCommandEventArgs>();
            // The handler stays subscribed, so later notifications keep landing in the same list.
            vm.ViewCommandNotified += (s, e) => list.Add(e);
            return list;
        }

        [Fact]
        public void CommandIsFramedByBeginAndEndCarryingItsError()
        {
            var vm = new Sample();
            var seen = Record(vm);

            vm.Fail.Execute(null);
            // The exception is caught rather than rethrown, and handed over as the EndCommand
            // parameter.
            Assert.Equal(new[] { ViewCommands.BeginCommand, ViewCommands.EndCommand }, seen.ConvertAll(x => x.Command));
            Assert.Equal("broken", Assert.IsType<InvalidOperationException>(seen[1].Parameter).Message);

            seen.Clear();
            // The guard rejects null. Execute with "p" still runs, and EndCommand then carries a
            // null parameter.
            Assert.False(vm.Work.CanExecute(null));
            vm.Work.Execute("p");
            Assert.Equal("p", vm.Received);
            Assert.Null(seen[1].Parameter);

            seen.Clear();
            vm.Close.Execute(null);
            // A view command is notified between the begin and end notifications.
            Assert.Equal(new[] { ViewCommands.BeginCommand, ViewCommands.Close, ViewCommands.EndCommand }, seen.ConvertAll(x => x.Command));

            var unframed = new RelayCommand(x => { throw new InvalidOperationException("unframed"); });
            // A bare RelayCommand has no begin and end frame, so its exception reaches the caller.
            Assert.Equal("unframed", Assert.Throws<InvalidOperationException>(() => unframed.Execute(null)).Message);
        }

        [Fact]
        public void PropertyChangeNamesEachPropertyOrAll()
        {
            var vm = new Sample();
            var names = new List<string>();
            vm.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            vm.Notify("A", "B");
            vm.NotifyAll();
            vm.Notify(null);
            // Each name raises its own event. The call with no names and the call with a null
            // array each raise one event with a null name.
            Assert.Equal(new[] { "A", "B", null, null }, names);
        }

        [Fact]
        public void StringListEditorEditsACopyUntilOk()
        {
            var original = new ObservableCollection<string> { "a", "b" };
            // Edits go to Data, a copy, and original is checked unchanged before Ok.
            var editor = new StringListEditViewModel(original);
            var seen = Record(editor);

            // With no new text entered, Add leaves Data as it was.
            editor.AddCommand.Execute(null);
            Assert.Equal(new[] { "a", "b" }, editor.Data);
            editor.NewItem = "c";
            editor.AddCommand.Execute(null);
            Assert.Equal("", editor.NewItem);
            editor.SelectedItem = "c";
            editor.UpCommand.Execute(null);
            editor.UpCommand.Execute(null);
            // c moves from index 2 to 1, then to 0; the third Up at the top does nothing.
            editor.UpCommand.Execute(null);
            Assert.Equal(new[] { "c", "a", "b" }, editor.Data);
            editor.DownCommand.Execute(null);
            editor.SelectedItem = "b";
            // c went down to index 1. b is last, so this Down does nothing, and Delete then
            // removes b.
            editor.DownCommand.Execute(null);
            editor.DeleteCommand.Execute(null);
            Assert.Equal(new[] { "a", "c" }, editor.Data);
            Assert.Equal(new[] { "a", "b" }, original);

            editor.OkCommand.Execute(null);
            // Ok copies Data into the original collection and asks the view to close.
            Assert.Equal(new[] { "a", "c" }, original);
            Assert.Contains(seen, x => x.Command == ViewCommands.Close);
        }

        [Fact]
        public void DictionaryEditorWritesTheKeyedEntriesOnOk()
        {
            var dictionary = new Dictionary<string, string> { { "Margin", "5" }, { "Tag", "x" } };
            var editor = new StringDictionayEditViewModel(dictionary);
            var changed = new List<string>();
            editor.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            Assert.False(editor.IsEditable);
            editor.Key = "ignored";
            // Until AddNew starts an entry, the editor is read-only and Key ignores assignment.
            Assert.Null(editor.Key);

            editor.AddNewCommand.Execute(null);
            Assert.True(editor.IsEditable);
            Assert.Contains("IsEditable", changed);
            editor.Key = "Padding";
            editor.Value = "2";
            editor.AddNewCommand.Execute(null);
            editor.SelectedItem = editor.List[1];
            // Selecting the second entry and deleting it removes Tag, which is absent from the
            // result.
            editor.DeleteCommand.Execute(null);
            editor.AddNewCommand.Execute(null);
            editor.Key = "Margin";
            editor.Value = "7";
            // The later Margin entry overwrites the value 5, and the Padding entry added earlier
            // is written too.
            editor.OkCommand.Execute(null);

            Assert.Equal(new Dictionary<string, string> { { "Margin", "7" }, { "Padding", "2" } }, dictionary);
        }
    }
}
