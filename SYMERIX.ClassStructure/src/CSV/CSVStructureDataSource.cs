/*
 * Reads and writes the class structure as a comma-separated file. Load checks the header row
 * against CSVFormat, optionally clears the existing modules, and hands the parser to
 * CSVLoadController, keeping its error lines in LoadError on failure. Save writes the header and
 * then walks Structure depth-first. Each module, namespace, class, attribute and operation becomes
 * one row right after its parent's row, which is the grouping the loader threads expect. Every
 * cell passes through StringHelper.CheckModifyCSVItem before it is written.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using System.IO;

namespace SYMERIX.ClassStructure.CSV
{
   public class CSVStructureDataSource : IStructureDataSource
    {
        /// <summary>
        /// Holds the error lines of the last failed Load; a successful Load leaves them unchanged.
        /// </summary>
        private LoadErrorDataSource _loadError = new LoadErrorDataSource();

        public LoadErrorDataSource LoadError
        {
            get { return _loadError; }
        }


        #region Write helpers

        /// <summary>
        /// Writes one escaped cell, with the separator in front when it is not the row's first
        /// cell.
        /// </summary>
        private static void WriteValue(
            string value,
            StreamWriter sw,
            string separator,
            bool bAddSeparatorBeforValue)
        {
            if (bAddSeparatorBeforValue)
            {
                sw.Write(separator);
            }

            string item = StringHelper.CheckModifyCSVItem(value, separator);
            sw.Write(item);

        }

        /// <summary>
        /// Writes a full row with the separator between cells but not before the first, then a line
        /// break. An empty list writes only the line break.
        /// </summary>
        private static void WriteValue(
            List<string> itemList,
            StreamWriter sw,
            string separator)
        {
            bool bAddSeparatorBeforValue = false;

            foreach (string item in itemList)
            {
               WriteValue(
                    item,
                    sw,
                    separator,
                    bAddSeparatorBeforValue
                    );

               if (!bAddSeparatorBeforValue)
               {
                   bAddSeparatorBeforValue = true;
               }
            }
            sw.WriteLine();
        }


        /// <summary>
        /// Writes the row for one node. When CreateNode returns null, nothing is written for that
        /// node.
        /// </summary>
        private static void WriteValue(
            INode node,
            StreamWriter sw,
            string separator
            )
        {
            ICSVNode csvNode = CSVItemClassCreater.CreateNode(node);

            if (csvNode != null)
            {
                WriteValue(
                    csvNode.ItemList,
                    sw,
                    separator
                    );

                csvNode = null;                
            }
        }


        #endregion


        #region CSV

        /// <summary>
        /// Used both as the parser delimiter and to join cells on save, so a saved file is read
        /// back with the same separator.
        /// </summary>
        public static readonly string CSV_SEPARATOR = ",";

        #region Load

        public LOADRESULT_TYPE Load(string strFileName, bool bOverwrite, Structure cs, bool bSortStereotype, Encoding loadEncod)
        {
            // When no encoding is given, UTF-8 is used.
            Encoding enc = null;
            if (loadEncod == null)
                enc = new UTF8Encoding(true);
            else
                enc = loadEncod;

            using (TextFieldParser parser = new TextFieldParser(strFileName, enc))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(CSVStructureDataSource.CSV_SEPARATOR);
                // The parser ignores lines that begin with the controller's comment token.
                parser.CommentTokens = new string[] { CSVLoadController._CSV_COMMENT_TOKEN };

                // A file with no readable line at all is rejected as a format error.
                if (parser.EndOfData)
                {
                    return LOADRESULT_TYPE.ERROR_FORMAT;
                }

                string[] columns = parser.ReadFields();
                bool bIsMatchColumsHeader = false;
                // The header may carry all nine names, or eight with the final Data column left
                // out.
                if (columns.Length == CSVFormat._header_colums.Count)
                {
                    bIsMatchColumsHeader = true;
                } 
                else if (columns.Length + 1 == CSVFormat._header_colums.Count)
                {
                    bIsMatchColumsHeader = true;
                }

                if (bIsMatchColumsHeader)
                {
                    // Names are compared in order up to the header's length, so an eight-column
                    // header is checked against the first eight names. A header with Kind in place
                    // of Type fails at index 1.
                    int i = 0;
                    foreach (string item in CSVFormat._header_colums)
                    {
                        if (i >= columns.Length)
                            break;

                        if (!item.Equals(columns[i]))
                        {
                            bIsMatchColumsHeader = false;
                            break;
                        }
                        i++;
                    }
                }

                if (!bIsMatchColumsHeader)
                {
                    return LOADRESULT_TYPE.ERROR_FORMAT;
                }

                if (bOverwrite)
                {
                    // Overwrite clears the existing modules once the header is accepted; otherwise
                    // the loaded ones are added to them.
                    cs.Module.Clear();
                }

                // The controller parses the remaining rows into cs; when it reports failure, its
                // collected error lines are kept in LoadError.
                if (CSVLoadController.Load(parser , cs,bSortStereotype))
                {
                    return LOADRESULT_TYPE.SUCCESS;
                }

                _loadError.occurErrorLine = CSVLoadController.ALLErrorLineList;
                return LOADRESULT_TYPE.ERROR;                

            }
        }

        #endregion

        #region "CSV converter"

        public bool Save(string strFileName, Structure cs)
        {

            bool bIsSuccessSave = false;

            Module currentModule = null;
            NameSpace currentNameSpace = null;
            Class currentClass = null;

            // Without a file name nothing is written and false is returned.
            if (string.IsNullOrEmpty(strFileName))
            {
                return bIsSuccessSave;
            }

           if (System.IO.File.Exists(strFileName))
        {
            System.IO.File.Delete(strFileName);
        }

            // FileShare.None keeps other handles off the file while it is written, and the UTF-8
            // writer emits a byte-order mark.
            using (FileStream fStream = new FileStream(
                strFileName,
                FileMode.Create,
                System.IO.FileAccess.Write,
                FileShare.None)
                )
            {
                using (StreamWriter sw = new StreamWriter(
                    fStream,
                    new UTF8Encoding(true)
                    ))
                {
                    //Header
                    WriteValue(
                        CSVFormat._header_colums,
                        sw,
                        CSV_SEPARATOR
                        );


                    //Module
                    foreach (string moduleKey in cs.Module.Keys)
                    {
                        // Keys are visited in SterotypeComparer order and each list in its stored
                        // order, so the rows follow the sorted structure.
                        List<INode> moduleList = cs.Module[moduleKey];
                        foreach (INode module in moduleList)
                        {
                            WriteValue(
                                module,
                                sw,
                                CSV_SEPARATOR
                                );

                            currentModule = module as Module;

                            //NameSpace
                            foreach (string nameSpaceKey
                                in currentModule.NameSpace.Keys)
                            {
                                List<INode> nameSpaceList
                                    = currentModule.NameSpace[nameSpaceKey];

                                foreach (INode nameSpace in nameSpaceList)
                                {
                                    WriteValue(
                                        nameSpace,
                                        sw,
                                        CSV_SEPARATOR
                                        );

                                    currentNameSpace = nameSpace as NameSpace;

                                    //Class
                                    foreach (string cmnClassKey
                                        in currentNameSpace.Class.Keys)
                                    {
                                        List<INode> cmnClassList
                                            = currentNameSpace.Class[cmnClassKey];

                                        foreach (INode cmnClass in cmnClassList)
                                        {
                                            WriteValue(
                                                cmnClass,
                                                sw,
                                                CSV_SEPARATOR
                                                );

                                            // Within a class, all attribute rows are written
                                            // before any operation row.
                                            currentClass = cmnClass as Class;

                                            //Attribute
                                            foreach (string attributeKey
                                                in currentClass.Attrbute.Keys)
                                            {
                                                List<INode> attributeList
                                                    = currentClass.Attrbute[attributeKey];
                                                foreach (INode attribute in attributeList)
                                                {
                                                    WriteValue(
                                                        attribute,
                                                        sw,
                                                        CSV_SEPARATOR
                                                        );
                                                }
                                            }//end foreach

                                            //Operation
                                            foreach (string operationKey
                                                in currentClass.Operation.Keys)
                                            {
                                                List<INode> operationList
                                                    = currentClass.Operation[operationKey];

                                                foreach (INode operation in operationList)
                                                {
                                                    WriteValue(
                                                        operation,
                                                        sw,
                                                        CSV_SEPARATOR
                                                        );
                                                }
                                            }//end foreach

                                        }//end foreach

                                    }//end foreach

                                }//end foreach
                            }//end foreach
                        }//end foreach
                    }//end foreach

                    // Set only after every row is written. An I/O exception is not caught here and
                    // reaches the caller.
                    bIsSuccessSave = true;
                }//using - StreamWriter
            }//using - FileStream

            return bIsSuccessSave;
        }

        #endregion

        #endregion
    }
}
