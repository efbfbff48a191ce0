// Stand-in for UnityEngine: filled in by the engine stand-in.
namespace UnityEngine
{
}
