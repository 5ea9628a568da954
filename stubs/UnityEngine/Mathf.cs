// Stand-in for UnityEngine.Mathf and UnityEngine.Random (Unity engine): float maths and a seeded random source.
namespace UnityEngine
{
    public static class Mathf
    {
    }

    public static class Random
    {
    }
}
