using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    /// <summary>
    /// One function parameter; only its name and type are read when matching overloads.
    /// </summary>
    [ComImport]
    [Guid("0CFBC2BD-0D4E-11D3-8997-00C04F688DDE")]
    [TypeIdentifier]
    [DefaultMember("Name")]
    public interface CodeParameter
    {
        string Name
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Type reference whose full and short names feed VSParameterItem for overload comparison.
        /// </summary>
        CodeTypeRef Type
        {
            [DispId(32)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [DispId(32)]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
    }
}
