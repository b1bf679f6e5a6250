/*
 * Holds the state shown by StatusFooterView: a message, its colour, a progress value and a
 * progress visibility flag. Every setter raises a change notification on each assignment, even
 * when the value does not change. SetInformationMessage and SetWarningMessage set the text first
 * and then the colour, so two notifications fire per call, in that order.
 */
using ViewMaker.Core.Controls;
using ViewMaker.Core.ViewModels;
using ViewMaker.Core.Views;

namespace ViewMaker.Core.ViewModels
{
    [View(typeof(StatusFooterView))]
    public class StatusFooterViewModel : ViewModel
    {
        #region fields

        private string _message;
        private string _messageColor;

        /// <summary>
        /// Any int is stored as given; no range is enforced here.
        /// </summary>
        private int _progressvalue;
        private bool _progressVisibility;
        #endregion


        public string Message
        {
            get
            {
                return this._message;
            }
            set
            {
                this._message = value;
                this.OnPropertyChanged("Message");
            }
        }

        public string MessageColor
        {
            get
            {
                return this._messageColor;
            }
            set
            {
                this._messageColor = value;
                this.OnPropertyChanged("MessageColor");
            }
        }

        public int ProgressValue
        {
            get
            {
                return this._progressvalue;
            }
            set
            {
                this._progressvalue = value;
                this.OnPropertyChanged("ProgressValue");
            }
        }

        public bool ProgressVisibility
        {
            get
            {
                return this._progressVisibility;
            }
            set
            {
                this._progressVisibility = value;
                this.OnPropertyChanged("ProgressVisibility");
            }
        }

        public void SetInformationMessage(string message)
        {
            Message = message;
            // The colour is stored as a colour name string, so a bound view must be able to turn
            // "Blue" or "Red" into a brush.
            MessageColor = "Blue";
        }

        public void SetWarningMessage(string message)
        {
            Message = message;
            MessageColor = "Red";
        }
    }
}
