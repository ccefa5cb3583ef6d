// Stand-in for namespaces the game only imports with a using line (RALTAVAN.Movement, ChromaticaEnums):
// a placeholder type in each makes the namespace exist.
namespace RALTAVAN.Movement
{
	internal static class Placeholder { }
}

namespace ChromaticaEnums
{
	internal static class Placeholder { }
}
