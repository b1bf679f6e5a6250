/*
 * Serializable data for a show-message view command: the title, message text and MessageBoxStyle,
 * plus a nullable Result that can also hold no answer.
 */
using System;
using System.Windows;

namespace ViewMaker.Core
{
	[Serializable]
	public class ShowMeesageViewCommandInfo
	{
		string _title; public string Title {
			get { return _title; }
			set { _title = value; }
		}
		string _message; public string Message {
			get { return _message; }
			set { _message = value; }
		}
		MessageBoxStyle _style; public MessageBoxStyle Style {
			get { return _style; }
			set { _style = value; }
		}
		bool? _result; public bool? Result {
			get { return _result; }
			set { _result = value; }
		}
	}
}
