/*
 * An empty class with only a default constructor and no members.
 */
namespace SYMERIX.ClassStructure
{
    public class Class1
    {
        public Class1()
        {
        }
    }
}
