/*
 * Exported through MEF as the WPF IViewContentGenerateService. The public BuildContent resolves a
 * layout, wraps it in a WpfContentControlView and fills that view's content control. The protected
 * overload turns the layout into XAML, parses it with XamlReader, and sets the view model as
 * DataContext. When editable, it also connects a ViewLayoutViewModel for design-time editing. A
 * parse error is shown as text in the control rather than thrown.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ViewMaker.Core;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.Wpf
{
	[Export(typeof(IViewContentGenerateService))]
	public class WpfViewContentGenerateService : IViewContentGenerateService
	{
		
		public WpfViewContentGenerateService()
		{
		}

		#region IViewContentGenerateService インターフェース

		public IViewContent BuildContent(object viewModel, ViewLayoutItem layout = null, bool editable = true)
		{
			layout = GenerateViewLayout(viewModel, layout);
			var viewControl = new WpfContentControlView(layout, viewModel);

			BuildContent(viewControl.ContentControl, viewModel, layout, true, editable);
			return viewControl;
		}

		#endregion




		/// <summary>
		/// レイアウトを構築し、コンテンツにセットします。
		/// </summary>
		/// <param name="content">生成したコンテンツを配置するコントロール</param>
		/// <param name="viewModel">コンテンツに適用する ViewModel</param>
		/// <param name="layout">コンテンツにセットするレイアウト</param>
		/// <param name="commandHandling">コマンドバインディングを許可するかどうか。デザイナーの場合は許可したくないのでfalseを指定する。</param>
		/// <param name="editable">該当コントロールを編集可能にする場合は true。デザイナーではtrue。</param>
		protected ViewLayoutItem BuildContent(System.Windows.Controls.ContentControl content, object viewModel, ViewLayoutItem layout, bool commandHandling = false, bool editable = true)
		{

			var xaml = ServiceLocator.GetService<IXamlGenerator>().Generate(layout);
			try
			{
				content.Content = XamlReader.Parse(xaml);
			}
			catch (XamlParseException ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.ToString());
				System.Diagnostics.Debug.WriteLine(xaml);
				// With a known line number the failing XAML line is added to the message;
				// LineNumber 3 gives Skip(2).First(), the third line, and 0 adds nothing.
				string lineText = ex.LineNumber > 0 ? xaml.Split(new char[] { '\n' }).Skip(ex.LineNumber - 1).First() : "";
				content.Content = ex.Message + "\n" + lineText;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.ToString());
				System.Diagnostics.Debug.WriteLine(xaml);
				content.Content = ex.Message;
			}

			// DataContext is set even when parsing failed and the content is only an error
			// message.
			content.DataContext = viewModel;

			if (editable)
			{
				var viewLayout = new ViewMaker.Core.ViewModels.ViewLayoutViewModel(layout, viewModel.GetType());
				new WpfViewLayoutViewConnector(content, viewLayout);
			}

			return layout;
		}


		protected ViewLayoutItem GenerateViewLayout(object viewModel, ViewLayoutItem layout)
		{
			// Without a given layout, one is generated with all flags. If that gives null, a
			// placeholder root "Empty" holding one Label "Message" captioned "Empty" is used, so
			// the result is never null.
			layout = layout ?? ServiceLocator.GetService<IViewLayoutGenerator>().Generate(viewModel, LayoutGenerateFlag.All);
			if (layout == null)
			{
				layout = new ViewLayoutItem(null, "Empty");
				// エラーメッセージ表示用のダミー
				ViewLayoutBuilder.SetCaption(ViewLayoutBuilder.AddChild(layout, "Message", ViewControlType.Label), "Empty");
			}
			return layout;
		}
	}
}
