using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    /// <summary>
    /// Namespace view of an element; Members gives its child elements for the walk.
    /// </summary>
    [ComImport]
    [TypeIdentifier]
    [Guid("0CFBC2B8-0D4E-11D3-8997-00C04F688DDE")]
    [DefaultMember("Name")]
    public interface CodeNamespace
    {
        /// <summary>
        /// Used instead of Children when the input is a CodeNamespace.
        /// </summary>
        CodeElements Members
        {
            [DispId(32)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
