/*
 * Checks how FunctionParameter splits a signature such as "<property>Move(x:int,p:geo.Point):void"
 * into its name and its parameter types. The instance EqualsType compares a list of "name:type"
 * strings with those types, first by count and then type by type. The static overload compares two
 * type names; its flag decides whether differing namespace heads may still match.
 */
using SYMERIX.UMLProc;
using Xunit;

namespace SYMERIX.Tests
{
    public class UMLProcTests
    {
        [Fact]
        public void ParameterTypesMatchByCountThenType()
        {
            var function = new FunctionParameter("<property>Move(x:int,p:geo.Point):void");
            Assert.Equal("Move", function._functionName);
            Assert.True(function.EqualsType(new[] { "a:int", "b:geo.Point" }));
            // Qualified names match when their tails agree.
            Assert.True(function.EqualsType(new[] { "a:int", "b:Point" }));
            Assert.False(function.EqualsType(new[] { "a:int", "b:other.Point" }));
            Assert.False(function.EqualsType(new[] { "a:int" }));
            // An entry without a "name:" part does not match, even though its text is the right
            // type tail.
            Assert.False(function.EqualsType(new[] { "a:int", "Point" }));
            Assert.True(new FunctionParameter("Stop()").EqualsType(new string[0]));

            // With true, only the class part must agree; with false, the shorter name must be the
            // tail of the longer, so "b.C" matches "a.b.C" but "x.C" does not.
            Assert.True(FunctionParameter.EqualsType("a.b.C", "x.b.C", true));
            Assert.False(FunctionParameter.EqualsType("a.b.C", "x.b.C", false));
            Assert.True(FunctionParameter.EqualsType("b.C", "a.b.C", false));
            Assert.False(FunctionParameter.EqualsType("x.C", "a.b.C", false));
        }
    }
}
