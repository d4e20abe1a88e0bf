using System;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    /// <summary>
    /// Project-wide code model; its CodeElements are the top-level elements searched by the
    /// finders.
    /// </summary>
    [ComImport]
    [TypeIdentifier]
    [Guid("0CFBC2B4-0D4E-11D3-8997-00C04F688DDE")]
    public interface CodeModel
    {
        CodeElements CodeElements
        {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
