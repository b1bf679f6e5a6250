using Sys = System;
using Win = System.Windows;
using Cnt = System.Windows.Controls;
using Doc = System.Windows.Documents;
using Input = System.Windows.Input;
using Media = System.Windows.Media;
using Imaging = System.Windows.Media.Imaging;
using Col = System.Collections.Generic;
using Linq = System.Linq;
using Txt = System.Text;
using Obs = System.Collections.ObjectModel;
using Img = System.Windows.Controls.Image;
using Conf = System.Configuration;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.Views {
	public partial class StatusFooterView : Cnt.UserControl {
		public StatusFooterView() {
            InitializeComponent();
            this.Loaded += StatusFooterView_Loaded;
        }

        void StatusFooterView_Loaded(object sender, Win.RoutedEventArgs e) {
            Win.Window.GetWindow(this).MouseDown -= new Input.MouseButtonEventHandler(StatusFooterView_MouseDown);
            Win.Window.GetWindow(this).KeyDown -= new Input.KeyEventHandler(StatusFooterView_KeyDown);
            Win.Window.GetWindow(this).MouseDown += new Input.MouseButtonEventHandler(StatusFooterView_MouseDown);
            Win.Window.GetWindow(this).KeyDown += new Input.KeyEventHandler(StatusFooterView_KeyDown);
        }

        void StatusFooterView_KeyDown(object sender, Input.KeyEventArgs e) {
            ((ViewModels.StatusFooterViewModel)DataContext).Message = "";
        }

        void StatusFooterView_MouseDown(object sender, Input.MouseButtonEventArgs e) {
            ((ViewMaker.Core.ViewModels.StatusFooterViewModel)DataContext).Message = "";
        }
	}
}
