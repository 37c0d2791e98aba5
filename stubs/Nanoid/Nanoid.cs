// Adapter, not a stand-in: the served Nanoid package (3.1.0) declares its generator as NanoidDotNet.Nanoid,
// while DefaultProjectService calls Nanoid.Nanoid.Generate. This hands the call on to the package.
namespace Nanoid
{
    public static class Nanoid
    {
        public static string Generate(string alphabet, int size) => NanoidDotNet.Nanoid.Generate(alphabet, size);
    }
}
