/*
 * Represents an operation node, a leaf that adds static and abstract flags to Node and counts as
 * one in the operation slot.
 */
namespace SYMERIX.ClassStructure
{
    public class Operation : Node
    {
        public const short _INDEX = 4;

        public const string _GUID_TYPE = "m";

        bool _isAbstract;
        public bool IsAbstract
        {
            get { return _isAbstract; }
            set { _isAbstract = value; }
        }

        bool _isStatic;
        public bool IsStatic
        {
            get { return _isStatic; }
            set { _isStatic = value; }
        }

        /// <summary>
        /// Create Constructor
        /// </summary>
        public Operation()
        {
        }

        public static bool _Countable = true;

        #region "Count"

        /// <summary>
        /// Returns 1, or 0 when the shared _Countable flag is false. bNewNodeCount is not used, and
        /// slot 4 is raised only if the array has at least five entries.
        /// </summary>
        public override long CountNode(bool bNewNodeCount, long[] eachCountNum)
        {

            if (_Countable)
            {
                if (eachCountNum != null)
                {
                    if (eachCountNum.Length > _INDEX)
                    {
                        eachCountNum[_INDEX]++;
                    }
                }

                
                return 1;
            }
            return 0;
        }

        #endregion


        /// <summary>
        /// Copies from another Operation. It returns false for other node types or when the base
        /// copy refuses, and only then leaves both flags unchanged; otherwise it takes IsStatic and
        /// IsAbstract after the base copy succeeds.
        /// </summary>
        public override bool SetNodeProperty(INode node, SetProperty sp)
        {
            Operation operation = node as Operation;

            if (operation == null)
            {
                return false;
            }

            if (!base.SetNodeProperty(node, sp))
            {
                return false;
            }
            

            _isStatic = operation.IsStatic;
            _isAbstract = operation.IsAbstract;
            return true;
        }        
    }
}
