using System;
using System.Xml.Serialization;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core
{
	/// <summary>
	/// ビューを生成するクラスにつける属性
	/// </summary>
	public class ViewAttribute : Attribute
	{
		/// <summary>
		/// ビュークラスの TypeName 。
		/// ここで指定されたクラスを構築する。
		/// そのクラスの引数なしコンストラクタをコールされるので、コンストラクタで必要な初期化は行う必要がある。
		/// </summary>
		public string ViewTypeName { get; private set; }

		/// <summary>
		/// ここで指定されたクラスで使用するユーザコントロールの種類
		/// </summary>
		public ViewControlType ControlType { get; private set; }

		/// <summary>
		/// (EditWindow の ControlType が window の場合で使用される) ウィンドウのタイトル名。
		/// </summary>
		public string Title { get; set; }

		/// <param name="viewTypeName">ビュークラスの TypeName</param>
		public ViewAttribute(string viewTypeName)
		{
			this.ViewTypeName = viewTypeName;
			// Both type-based constructors default to UserControl.
			this.ControlType = ViewControlType.UserControl;
		}
		/// <param name="viewType">ビュークラスの型</param>
		public ViewAttribute(Type viewType)
		{
			// The assembly-qualified name lets Type.GetType resolve the view type from any
			// assembly. A null viewType throws NullReferenceException here.
			this.ViewTypeName = viewType.AssemblyQualifiedName;
			this.ControlType = ViewControlType.UserControl;
		}
		/// <param name="controlType">ここで指定されたクラスで使用するユーザコントロールの種類。ビュークラスはビューを生成するとき ViewLayout から生成する。</param>
		public ViewAttribute(ViewControlType controlType)
		{
			// ViewTypeName stays null with this constructor; only the control type is recorded.
			this.ControlType = controlType;
		}
	}
}
