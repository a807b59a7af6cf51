// ReSharper disable once CheckNamespace
namespace Biz.cylaVik.ColoredMeshes.Data
{
    /// <summary>
    /// Short key names shared by every raw-data constructor and ToRawData method, so reading and
    /// writing agree. Changing a value means data saved earlier no longer matches the keys those
    /// constructors look up.
    /// </summary>
    public class JsonConstValues
    {
        public const string ColorMeshes = "cm";
        public const string Color = "c";
        public const string Red = "r";
        public const string Green = "g";
        public const string Blue = "b";
        public const string Alpha = "a";
        public const string Level = "l";
        public const string NumLevels = "n";
        public const string Name = "name";
        public const string Submeshes = "s";
        public const string Vertices = "v";
        public const string Triangles = "t";
        public const string X = "x";
        public const string Y = "y";
    }
}
