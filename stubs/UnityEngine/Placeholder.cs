// Stand-in for the Unity engine (UnityEngine assembly); filled by the engine core.
namespace UnityEngine
{
}
