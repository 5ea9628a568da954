// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI): the base of the UI components, with the messages they override.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void Start() { }

        protected virtual void OnEnable() { }

        protected virtual void OnDisable() { }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        protected virtual void OnTransformParentChanged() { }

        // Unity sends it to the components at and below a CanvasGroup whose values change.
        protected virtual void OnCanvasGroupChanged() { }
    }
}
