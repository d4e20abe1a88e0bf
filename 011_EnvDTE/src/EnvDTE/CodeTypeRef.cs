using System;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    /// <summary>
    /// Type reference; the two strings give different spellings of the same type.
    /// </summary>
    [ComImport]
    [TypeIdentifier]
    [Guid("0CFBC2BC-0D4E-11D3-8997-00C04F688DDE")]
    public interface CodeTypeRef
    {
        /// <summary>
        /// Short display form of the type.
        /// </summary>
        string AsString
        {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Fully qualified type name.
        /// </summary>
        string AsFullName
        {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
