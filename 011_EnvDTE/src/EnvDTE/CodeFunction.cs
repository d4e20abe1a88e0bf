using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    /// <summary>
    /// Declares only Parameters, since overload matching is the only use of functions here.
    /// </summary>
    [ComImport]
    [Guid("0CFBC2B9-0D4E-11D3-8997-00C04F688DDE")]
    [TypeIdentifier]
    [DefaultMember("Name")]
    public interface CodeFunction
    {
        /// <summary>
        /// Each parameter is read as a CodeParameter by VSFunctionParameter.
        /// </summary>
        CodeElements Parameters
        {
            [DispId(36)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
