using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    /// <summary>
    /// Local COM interop declaration of the EnvDTE element; only the members this finder uses are
    /// declared.
    /// </summary>
    [ComImport]
    [Guid("0CFBC2B6-0D4E-11D3-8997-00C04F688DDE")]
    [TypeIdentifier]
    [DefaultMember("Name")]
    public interface CodeElement {
        string Name { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0)] [param: MarshalAs(UnmanagedType.BStr)] set; }
        vsCMElement Kind { [DispId(5)] get; }
        /// <summary>
        /// May be null, so VSFinder checks it before using it as a child collection.
        /// </summary>
        CodeElements Children { [DispId(8)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

}
