/*
 * Gives dialog controllers a DialogAutoResizer reference in Awake: the serialized one if set, else
 * the one on this object, else a newly added one.
 */
using UnityEngine;

[RequireComponent(typeof(DialogAutoResizer))]
public class BaseDialogCtrl : MonoBehaviour
{
  [SerializeField]
  protected DialogAutoResizer m_AutoResizer;

  protected virtual void Awake()
  {
    // 付けたがりやな部分
    if (m_AutoResizer == null)
    {
      m_AutoResizer = gameObject.GetComponent<DialogAutoResizer>();
      if(m_AutoResizer == null)
      {
        m_AutoResizer = gameObject.AddComponent<DialogAutoResizer>();
      }
    }
  }
}
