/*
 * Declares an empty internal class with no members or behavior.
 */
using EA;
using System.Windows.Forms;
using SYMERIX.ClassStructure;

namespace SYMERIX.EAOutputClassStructure
{
    class EAModuleController
    {
    }
}
