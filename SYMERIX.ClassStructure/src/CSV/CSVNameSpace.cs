/*
 * Builds a namespace row: its stereotype, the parent module's name, the namespace name and its
 * Data, with the other cells empty.
 */
namespace SYMERIX.ClassStructure.CSV
{
	public class CSVNameSpace:  CSVNode
	{
        public CSVNameSpace(INode node) : base(node) { }

		public override bool CreateItemList()
		{
			INode parent = _node.Parent;

            _itemList.Add("");
            _itemList.Add("");

			_itemList.Add(_node.Sterotype);
			_itemList.Add(parent.Name);
			_itemList.Add(_node.Name);
			_itemList.Add("");
			_itemList.Add("");
			_itemList.Add("");
			_itemList.Add(_node.Data);

			return true;
		}
	}
}
