namespace SYMERIX.Tests
{
    /// <summary>The C# files of the solution that VSHost opens in the tests.</summary>
    public static class VSSolution
    {
        public const string Shapes =
            "namespace Demo.Shapes\n{\n    public class Circle\n    {\n        public const double Pi = 3.14;\n        private double radius;\n\n" +
            "        public double Area(double scale)\n        {\n            return Pi * radius * radius * scale;\n        }\n\n" +
            "        public double Area()\n        {\n            return Area(1.0);\n        }\n    }\n\n    public enum Color { Red, Green }\n}\n";
        public const string Use =
            "namespace Demo\n{\n    class Use\n    {\n        static double Run(Shapes.Circle c)\n        {\n" +
            "            double a = c.Area(2.0);\n            return a + c.Area(3.0);\n        }\n    }\n}\n";

        /// <summary>VSHost in its own process on a folder of Shapes.cs, Use.cs and readme.txt.</summary>
        public static HostRun Start()
        {
            HostRun vs = new HostRun("VSHost.exe");
            vs.File("Shapes.cs", Shapes);
            vs.File("Use.cs", Use);
            vs.File("readme.txt", "notes\n");
            vs.Start(vs.Dir);
            return vs;
        }
    }
}
