// Stand-in for UnityEngine.Component, Behaviour (Unity engine): parts attached to a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
    }

    public class Behaviour : Component
    {
    }
}
