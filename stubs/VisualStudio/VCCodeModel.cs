// Stand-in: Microsoft.VisualStudio.VCCodeModel (VS の C++ コードモデル) は配布されていないため、
// 012 が呼ぶメンバーだけを宣言する。実装するものはなく、C# のコードモデルでは as キャストが null になる。
using EnvDTE;

namespace Microsoft.VisualStudio.VCCodeModel
{
    /// <summary>C++ のコード要素</summary>
    public interface VCCodeElement
    {
        VCCodeModel CodeModel { get; }
    }

    /// <summary>C++ のコードモデル</summary>
    public interface VCCodeModel
    {
        CodeElements Typedefs { get; }
    }

    /// <summary>C++ の typedef</summary>
    public interface VCCodeTypedef
    {
        string Name { get; }
        string TypeString { get; }
    }
}
