/*
 * Builds the nine cells of a module row: its stereotype, its name in the Module column and its
 * Data last, with the other cells empty.
 */
namespace SYMERIX.ClassStructure.CSV
{
	public class CSVModule : CSVNode
	{
		public override bool CreateItemList()
		{
			_itemList.Clear();

            _itemList.Add("");
            _itemList.Add("");
			_itemList.Add(_node.Sterotype);
			_itemList.Add(_node.Name);
			_itemList.Add("");
			_itemList.Add("");
			_itemList.Add("");
			_itemList.Add("");
			_itemList.Add(_node.Data);
			return true;
		}

        public CSVModule(INode node): base(node)
        {

        }
     
	}
}
