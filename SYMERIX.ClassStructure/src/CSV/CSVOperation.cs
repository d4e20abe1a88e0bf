/*
 * Builds an operation row that carries its module, namespace and class names taken from three
 * levels of parents, plus its flags in the Type cell.
 */
namespace SYMERIX.ClassStructure.CSV
{
	public class CSVOperation : CSVNode
	{
        public CSVOperation(INode node) : base(node) { }

		public override bool CreateItemList()
		{
            INode classNode = _node.Parent;
            INode nsNode = classNode.Parent;
            INode moduleNode = nsNode.Parent;

            Operation ope = _node as Operation;
            string type;
            // Both flags set give staticabstract, which the loader's Contains checks read back as
            // both flags; neither flag set gives an empty Type.
            if (!ope.IsStatic && !ope.IsAbstract)
            {
                type = "";
            }
            else if (ope.IsStatic && !ope.IsAbstract)
            {
                type = CSVFormat.STATIC_STRING;
            }
            else if (!ope.IsStatic && ope.IsAbstract)
            {
                type = CSVFormat.ABSTRACT_STRING;
            }
            else
            {
                type = CSVFormat.STATIC_STRING + CSVFormat.ABSTRACT_STRING;
            }

            _itemList.Add("");
            _itemList.Add(type);
            _itemList.Add(_node.Sterotype);
            _itemList.Add(moduleNode.Name);
            _itemList.Add(nsNode.Name);
            _itemList.Add(classNode.Name);
            _itemList.Add("");
            _itemList.Add(_node.Name);
            _itemList.Add(_node.Data);

			return true;
		}
	}
}
