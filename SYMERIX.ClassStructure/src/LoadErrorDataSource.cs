/*
 * Holds the Line values of CSV rows rejected by a failed load, as assigned by
 * CSVStructureDataSource.Load.
 */
using System.Collections.Generic;


namespace SYMERIX.ClassStructure
{
    public class LoadErrorDataSource
    {
        public List<int> occurErrorLine = new List<int>();
    }
}
