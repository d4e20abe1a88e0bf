/*
 * Defines the nine-column CSV layout that loading and saving share: the header names, the position
 * of each column, and the markers looked for in an operation's Type cell.
 */
using System;
using System.Collections.Generic;

namespace SYMERIX.ClassStructure.CSV
{
    class CSVFormat
	{
        /// <summary>
        /// Header row in column order. CSVStructureDataSource.Load also accepts a header that drops
        /// the final Data column, giving eight columns.
        /// </summary>
        public static readonly List<string> _header_colums
            = new List<string>() 
            { "Non", "Type", "Stereotype", "Module", 
                "Name Space", "Class", "Attribute", "Operation", "Data" };

    	public static readonly int NON_INDEX = 0;
        public static readonly int TYPE_INDEX = 1;
        public static readonly int STEREOTYPE_INDEX = 2;
    	public static readonly int MODULE_INDEX = 3;
    	public static readonly int NAMESPACE_INDEX = 4;
    	public static readonly int CLASS_INDEX = 5;
    	public static readonly int ATTRIBUTE_INDEX = 6;
    	public static readonly int OPERATION_INDEX = 7;
        public static readonly int DATA_INDEX = 8;

        /// <summary>
        /// These are tested with Contains on the Type cell, and CSVOperation writes both joined for
        /// an operation that is static and abstract.
        /// </summary>
        public static readonly string ABSTRACT_STRING = "abstract";
        public static readonly string STATIC_STRING = "static";
    }
}
