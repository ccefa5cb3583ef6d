// CGame's "using Comm;" needs the namespace to exist; an empty declaration in this assembly is
// enough (only a referenced assembly would need a type in it).
namespace Comm
{
}
