/*
 * Builds the default formatting for the five outline column kinds (module, namespace, class,
 * attribute, operation) and pairs each with a resource ID from COLUMNSETTTINGS_ID. The other
 * string constants are resource IDs for separate setting switches. GetIntialColumnSettingList
 * creates new item objects on every call, so a caller can change the returned items without
 * affecting the defaults that later calls produce.
 */
using System.Collections.Generic;
using System.Drawing;
using Excel = Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public class LoadSettingsInfo
    {
        /// <summary>
        /// Order matters here. Indices 0 to 4 are read by position below, and the returned list
        /// follows the same order. Inserting an entry here would shift which defaults each ID
        /// receives.
        /// </summary>
        public static readonly string[] COLUMNSETTTINGS_ID = new string[] {
            "ENV_COLUMN_SETTINGS_MODULE" ,
            "ENV_COLUMN_SETTINGS_NAMESPACE", 
         "ENV_COLUMN_SETTINGS_CLASS",
         "ENV_COLUMN_SETTINGS_ATTRIBUTE", 
         "ENV_COLUMN_SETTINGS_OPERATION"};

        /// <summary>
        /// Resource IDs for single settings; none of them is used inside this class.
        /// </summary>
        public static readonly string SELECTCOLUMNEINSERT_ID = "ENV_SETTING_SELCOLINS";
        public static readonly string ADDNEWNODECOLUMNE_ID = "ENV_SETTING_ADDNEWCOL";
        public static readonly string LOADATTRIBUTEDATA_ID = "ENV_SETTING_LOADATTR";
        public static readonly string LOADOPERATIONEDATA_ID = "ENV_SETTING_LOADOP";

        /// <summary>
        /// Returns five new items in module, namespace, class, attribute, operation order. All five
        /// are non-bold and centred horizontally. Module, namespace and class are also centred
        /// vertically, while attribute and operation are bottom-aligned.
        /// </summary>
        public static List<TMColumnSettingItem> GetIntialColumnSettingList()
        {
            List<TMColumnSettingItem> initialList = new List<TMColumnSettingItem>();

            TMColumnSettingItem moduleInitSetttingItem = new TMColumnSettingItem();
            moduleInitSetttingItem._textColor.SetColor(Color.Black);
            moduleInitSetttingItem._backGroundColor.SetColor(Color.Red);
            moduleInitSetttingItem._resourceID = COLUMNSETTTINGS_ID[0]; ;
            moduleInitSetttingItem._bold = false;
            moduleInitSetttingItem._horizontalAlignment.SetxlData(Excel.Constants.xlCenter);
            moduleInitSetttingItem._verticalAlignment.SetxlData(Excel.Constants.xlCenter);

            TMColumnSettingItem namespaceInitSetttingItem = new TMColumnSettingItem();
            namespaceInitSetttingItem._textColor.SetColor(Color.Black);
            namespaceInitSetttingItem._backGroundColor.SetColor(Color.Yellow);
            namespaceInitSetttingItem._resourceID = COLUMNSETTTINGS_ID[1]; ;
            namespaceInitSetttingItem._bold = false;
            namespaceInitSetttingItem._horizontalAlignment.SetxlData(Excel.Constants.xlCenter);
            namespaceInitSetttingItem._verticalAlignment.SetxlData(Excel.Constants.xlCenter);

            TMColumnSettingItem classInitSetttingItem = new TMColumnSettingItem();
            classInitSetttingItem._textColor.SetColor(Color.Black);
            // Color.FromArgb(0, 0, 0, 0) has alpha zero. Class, attribute and operation share this
            // background, while module and namespace get red and yellow.
            classInitSetttingItem._backGroundColor.SetColor(Color.FromArgb(0, 0, 0, 0));
            classInitSetttingItem._resourceID = COLUMNSETTTINGS_ID[2]; ;
            classInitSetttingItem._bold = false;
            classInitSetttingItem._horizontalAlignment.SetxlData(Excel.Constants.xlCenter);
            classInitSetttingItem._verticalAlignment.SetxlData(Excel.Constants.xlCenter);

            TMColumnSettingItem attributeInitSetttingItem = new TMColumnSettingItem();
            // Only the text colour tells attribute (red) and operation (blue) apart from the black
            // text of the structural columns.
            attributeInitSetttingItem._textColor.SetColor(Color.Red);
            attributeInitSetttingItem._backGroundColor.SetColor(Color.FromArgb(0, 0, 0, 0));
            attributeInitSetttingItem._resourceID = COLUMNSETTTINGS_ID[3]; ;
            attributeInitSetttingItem._bold = false;
            attributeInitSetttingItem._horizontalAlignment.SetxlData(Excel.Constants.xlCenter);
            attributeInitSetttingItem._verticalAlignment.SetxlData(Excel.Constants.xlBottom);

            TMColumnSettingItem operationInitSetttingItem = new TMColumnSettingItem();
            operationInitSetttingItem._textColor.SetColor(Color.Blue);
            operationInitSetttingItem._backGroundColor.SetColor(Color.FromArgb(0, 0, 0, 0));
            operationInitSetttingItem._resourceID = COLUMNSETTTINGS_ID[4];
            operationInitSetttingItem._bold = false;
            operationInitSetttingItem._horizontalAlignment.SetxlData(Excel.Constants.xlCenter);
            operationInitSetttingItem._verticalAlignment.SetxlData(Excel.Constants.xlBottom);

            // The Add order must match COLUMNSETTTINGS_ID so that list position i and resource ID
            // i describe the same column kind.
            initialList.Add(moduleInitSetttingItem);
            initialList.Add(namespaceInitSetttingItem);
            initialList.Add(classInitSetttingItem);
            initialList.Add(attributeInitSetttingItem);
            initialList.Add(operationInitSetttingItem);

            return initialList;

        }
    }
}
