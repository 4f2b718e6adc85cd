// Stand-in for the PathCreation package: only its namespace PathCreation.Examples, which the game names in a using line.
namespace PathCreation.Examples
{
    static class NamespacePlaceholder { }
}
