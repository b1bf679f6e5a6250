/*
 * Data for a message box: the ShowMessage view command hands it to the view as its parameter with
 * title, text and style, and Result is a nullable bool that stays null until something sets it.
 */
using System;

namespace ViewMaker.Core {
    [Serializable]
    public class ShowMessageViewCommandInfo {
        string m_Title;
        string m_Message;
        MessageBoxStyle m_Style;
        bool? m_Result;
        public string Title {
            get { return m_Title; }
            set { m_Title = value; }
        }
        public string Message {
            get { return m_Message; }
            set { m_Message = value; }
        }
        public MessageBoxStyle Style {
            get { return m_Style; }
            set { m_Style = value; }
        }
        public bool? Result {
            get { return m_Result; }
            set { m_Result = value; }
        }
    }
}
