namespace HDInsightStudio
{
    /// <summary>
    /// リテラルの型の値を持つTreeItemクラス。
    /// </summary>
    public class LiteralTreeItem : TreeItem
    {
        /// <summary>
        /// 名前を表す文字列。
        /// </summary>
        string _name;

        /// <summary>
        /// 名前を取得する。
        /// </summary>
        public override string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// 初期化を行うコンストラクタ。
        /// </summary>
        /// <param name="parent">親フォルダ。</param>
        /// <param name="name">名前</param>
        public LiteralTreeItem(TreeItem parent, string name)
            : base(parent)
        {
            // The name is stored as given, without a null or empty check, so Name returns exactly
            // what the constructor received.
            _name = name;
        }
    }
}
