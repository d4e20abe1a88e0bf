using System.Runtime.InteropServices;

namespace EnvDTE
{
    /// <summary>
    /// Local copy of the element-kind enumeration; the values must match EnvDTE's exactly because
    /// they arrive from COM as plain integers.
    /// </summary>
    [TypeIdentifier("80cc9f66-e7d8-4ddd-85b6-d9e6cd0e93e2", "EnvDTE.vsCMElement")]
    public enum vsCMElement
    {
        vsCMElementOther = 0,
        /// <summary>
        /// Class, Interface, Struct, Enum and Union are the kinds treated as types by
        /// CheckClassType.
        /// </summary>
        vsCMElementClass = 1,
        vsCMElementFunction = 2,
        /// <summary>
        /// Only this kind is matched as a field by VSAttributeFinder.
        /// </summary>
        vsCMElementVariable = 3,
        /// <summary>
        /// Functions and properties are the kinds VSFunctionFinder considers.
        /// </summary>
        vsCMElementProperty = 4,
        /// <summary>
        /// Only this kind is descended into by VSNameSpaceFinder.
        /// </summary>
        vsCMElementNamespace = 5,
        vsCMElementParameter = 6,
        vsCMElementAttribute = 7,
        vsCMElementInterface = 8,
        vsCMElementDelegate = 9,
        vsCMElementEnum = 10,
        vsCMElementStruct = 11,
        vsCMElementUnion = 12,
        vsCMElementLocalDeclStmt = 13,
        vsCMElementFunctionInvokeStmt = 14,
        vsCMElementPropertySetStmt = 15,
        vsCMElementAssignmentStmt = 16,
        vsCMElementInheritsStmt = 17,
        vsCMElementImplementsStmt = 18,
        vsCMElementOptionStmt = 19,
        vsCMElementVBAttributeStmt = 20,
        vsCMElementVBAttributeGroup = 21,
        vsCMElementEventsDeclaration = 22,
        vsCMElementUDTDecl = 23,
        vsCMElementDeclareDecl = 24,
        vsCMElementDefineStmt = 25,
        vsCMElementTypeDef = 26,
        vsCMElementIncludeStmt = 27,
        vsCMElementUsingStmt = 28,
        vsCMElementMacro = 29,
        vsCMElementMap = 30,
        vsCMElementIDLImport = 31,
        vsCMElementIDLImportLib = 32,
        vsCMElementIDLCoClass = 33,
        vsCMElementIDLLibrary = 34,
        vsCMElementImportStmt = 35,
        vsCMElementMapEntry = 36,
        vsCMElementVCBase = 37,
        vsCMElementEvent = 38,
        vsCMElementModule = 39,
    }
}
