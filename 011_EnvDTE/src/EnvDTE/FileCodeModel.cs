using System;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    /// <summary>
    /// Code model of a single file, another possible input root for the walk.
    /// </summary>
    [ComImport]
    [Guid("ED1A3F99-4477-11D3-89BF-00C04F688DDE")]
    [TypeIdentifier]
    public interface FileCodeModel
    {
        /// <summary>
        /// Top-level elements of the file.
        /// </summary>
        CodeElements CodeElements
        {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
