/*
 * Caches the first child that carries an AwardContentCtrl so scroll code can reach it. Reset
 * searches only while nothing is cached, and GetAwardContent returns null until a search succeeds.
 */
using UnityEngine;

public class AwardScrollContent : MonoBehaviour {

    private AwardContentCtrl m_AwardContent;

    private void OnDestroy()
    {
        m_AwardContent = null;
    }

    public void Reset()
    {
        if (null == m_AwardContent)
        {
            for (var i = 0; i < transform.childCount; i ++ )
            {
                var cAwardContent = transform.GetChild(i).GetComponent<AwardContentCtrl>();
                if (null != cAwardContent)
                {
                    m_AwardContent = cAwardContent;
                    break;
                }
            }
        }
    }

    public AwardContentCtrl GetAwardContent()
    {
        return m_AwardContent;
    }
}
