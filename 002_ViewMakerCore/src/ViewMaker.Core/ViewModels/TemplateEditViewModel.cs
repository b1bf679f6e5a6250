/*
 * View model for editing the XAML generator template stored in WindowSettings. The constructor
 * loads the stored template or the WpfXamlGenerator default, and OK saves only text that
 * XamlReader can parse. Reset restores the default and clears the stored template, while Cancel
 * closes without saving.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using ViewMaker.Core.Controls;
using ViewMaker.Core.Wpf;
using ViewMaker.Core.ViewModels;
using System.Windows.Controls;
using System.Windows.Markup;

namespace ViewMaker.Core.ViewModels
{
	[View(ViewControlType.Grid, Title = "XamlGenerator Template")]
	[ViewProperty("Window.Height", 400)]
	[ViewProperty("Window.Width", 600)]
	[ViewProperty("Margin", "10")]
	public class TemplateEditViewModel : ViewModel
	{
		WindowSettings settings;
		
		public string _template;
		
		[ViewProperty("Height", null)]
		[ViewProperty("GridHeight", "*")]
		[ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden)]
		[ViewProperty("IsMultiline", true)]
		[ViewProperty("HorizontalAlignment", LayoutHorizontalAlignment.Stretch)]
		public string Template{
			get{ return _template;}
			set{
				_template = value;
				OnPropertyChanged("Template");
			}
		}
		
		[Display(Name = "OK", Order = 1)]
		public ICommand OK
		{
			get
			{
				return CreateCommand(() =>
			                     {
			                     	try {
				                     	// Parsing only checks the text. A failure shows the
				                     	// message, leaves the settings untouched and keeps the
				                     	// window open.
				                     	XamlReader.Parse(this.Template);				             
				                     	settings.Template = this.Template;
			                     	}
			                     	catch (Exception ex) {
			                     		this.ShowMessage(ex.Message, "Error");
			                     		return;
			                     	}
			                     	ExecuteViewCommand(ViewCommands.Close, null);
			                     });
			}
		}
		
		[Display(Name = "Reset", Order = 2)]
		public ICommand Reset
		{
			get
			{
				return CreateCommand(() =>
				                     {
				                     	// The window stays open. A null stored template makes the
				                     	// constructor fall back to the default next time.
				                     	this.Template = WpfXamlGenerator.Template;
				                     	settings.Template = null;
				                     });
			}
		}
		[Display(Name = "Cancel", Order = 3)]
		public ICommand Cancel
		{
			get
			{
				return CreateViewCommand(ViewCommands.Close);
			}
		}
		
		public TemplateEditViewModel(WindowSettings settings)
		{
			this.settings = settings;
			this.Template = settings.Template;
			// Null, empty or whitespace stored text falls back to the built-in template.
			if(string.IsNullOrWhiteSpace(Template))
				Template = WpfXamlGenerator.Template;
		}
	}
}
