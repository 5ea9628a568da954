// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): nothing is drawn, so a raycast hits only the object the pointer event was aimed at; it also builds the changed graphics' meshes once a frame.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        // Unity's canvas builds the meshes of changed graphics once a frame before drawing; the
        // stand-in's event system does it at the end of each frame's LateUpdate calls.
        private void LateUpdate()
        {
            UnityEngine.UI.Graphic.RebuildDirty();
        }

        public void RaycastAll(PointerEventData eventDataPointer, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            GameObject target = eventDataPointer.m_Target;
            if (target != null && target.activeInHierarchy)
                raycastResults.Add(new RaycastResult { gameObject = target });
        }
    }
}
