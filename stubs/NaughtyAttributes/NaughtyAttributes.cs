// Stand-in for the NaughtyAttributes inspector package: the scripts import the namespace and use none of its attributes.
namespace NaughtyAttributes
{
    // A namespace needs a type to exist.
    internal static class Placeholder
    {
    }
}
