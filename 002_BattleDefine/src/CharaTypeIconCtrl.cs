/*
 * Picks the character-type icon by mapping each CharacterType to a fixed slot in m_IconSprites,
 * with slot 0 for any other value, so the array needs at least eight sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaTypeIconCtrl : MonoBehaviour {
    [SerializeField]
    private Image m_IconImage;
    [SerializeField]
    private Sprite[] m_IconSprites;

    public void Init(CharaVO a_CharaVO) {
        // A null character leaves whatever sprite the Image already shows.
        if (a_CharaVO == null)
            return; // defualt image

		Init(a_CharaVO.m_CharacterType);
    }

	public void Init(CharacterType _type) {
		switch (_type) {
		case CharacterType.NORMAL:
			m_IconImage.sprite = m_IconSprites[1];
			break;
		case CharacterType.SPEED:
			m_IconImage.sprite = m_IconSprites[2];
			break;
		case CharacterType.LANCE:
			m_IconImage.sprite = m_IconSprites[5];
			break;
		case CharacterType.BOW:
			m_IconImage.sprite = m_IconSprites[6];
			break;
		case CharacterType.AREA:
			m_IconImage.sprite = m_IconSprites[4];
			break;
		case CharacterType.TANK:
			m_IconImage.sprite = m_IconSprites[7];
			break;
		case CharacterType.DAMAGE:
			m_IconImage.sprite = m_IconSprites[3];
			break;
		default:
			m_IconImage.sprite = m_IconSprites[0];
			break;
		}
	}
}
