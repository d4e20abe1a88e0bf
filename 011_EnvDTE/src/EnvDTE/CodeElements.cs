using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace EnvDTE
{
    /// <summary>
    /// Enumerable child collection; foreach over it goes through the COM enumerator below.
    /// </summary>
    [ComImport]
    [Guid("0CFBC2B5-0D4E-11D3-8997-00C04F688DDE")]
    [DefaultMember("Item")]
    [TypeIdentifier]
    public interface CodeElements: System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM new-enum member; the marshaler turns its enumerator into a
        /// .NET IEnumerator.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
