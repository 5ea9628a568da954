/*
 * Colours a layered HP gauge: the integer part of the character's HpBarRate selects a colour
 * index, so each whole unit of rate gets another colour. A second gauge, m_NextHp, shows the layer
 * beneath. Reset computes the index and recolours the main gauge, its light image, the next-layer
 * gauge and the layer number. Update recomputes the index every frame and calls Reset only when it
 * differs from the index cached in m_OldColorIndex. Player and player-gimmick characters use the
 * one-entry CHAR tables; all others use the five-entry ENEMY tables.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleUIEnemyHp : BattleUICharacterHp
{
    /// <summary>
    /// Enemy layer colours, looked up by the computed colour index. ENEMY_HP_GRD_COLORS gives the
    /// light-image colour at the same index, so the two arrays must stay the same length.
    /// </summary>
    public static readonly Color[] ENEMY_HP_COLORS = new Color[]
    {
        new Color32(0x00, 0x20, 0x86, 0xFF),
        new Color32(0x15, 0x00, 0xB5, 0xFF),
        new Color32(0x58, 0x00, 0xCB, 0xFF),
        new Color32(0x8D, 0x04, 0x82, 0xFF),
        new Color32(0x73, 0x01, 0x01, 0xFF),
    };
    public static readonly Color[] ENEMY_HP_GRD_COLORS = new Color[]
    {
        new Color32(0x5C, 0xB0, 0xFF, 0xFF),
        new Color32(0x7A, 0x51, 0xFF, 0xFF),
        new Color32(0xDE, 0x5C, 0xFF, 0xFF),
        new Color32(0xFF, 0x14, 0xD6, 0xFF),
        new Color32(0xFE, 0x20, 0x3A, 0xFF),
    };
    /// <summary>
    /// Players have a single entry, so every player layer maps to index 0, and the matching GRD
    /// table must hold at least one entry.
    /// </summary>
    public static readonly Color[] CHAR_HP_COLORS = new Color[]
    {
        new Color32(0x18, 0xBF, 0x8D, 0xFF),
    };
    public static readonly Color[] CHAR_HP_GRD_COLORS = new Color[]
    {
        new Color32(0x63, 0xF5, 0xFF, 0xFF),
    };

    [SerializeField]
    protected GaugeData m_NextHp;

    [SerializeField]
    private Text m_HpNum;

    /// <summary>
    /// Holds the raw index from the last Reset, taken before any wrapping, so Update compares it
    /// with an equally raw index.
    /// </summary>
    private int m_OldColorIndex;

    public override void Reset( BattleCharacterBase character )
    {
        base.Reset( character );

        // キャラクターが登録されていない場合処理しない
        if( m_Character == null ) return;

        var colorCount = ( m_Character.Region == BattleDefine.REGION.PLAYER || m_Character.Region == BattleDefine.REGION.PLAYER_GIMMICK ? CHAR_HP_COLORS.Length : ENEMY_HP_COLORS.Length );

        float hp = m_Character.HpBarRate;
        var colorIndex = (int)hp;
        // An exact whole number counts as the top of the layer below: rate 2.0 gives index 1,
        // while 2.5 gives index 2.
        if( hp - (int)hp == 0f && 0 < colorIndex )
        {
            colorIndex--;
        }
        m_OldColorIndex = colorIndex;

        var nextColorIndex = colorIndex - 1;
        // Past the end of the table, indices wrap over entries 1..colorCount-1, and entry 0 is
        // kept for the bottom layer. With 5 enemy colours, index 5 becomes 4%4+1 = 1 and its next
        // index is -1%4+1 = 0. Index 6 becomes 2, with next index 1.
        if(colorCount <= colorIndex)
        {
            if( colorCount <= 1 )
            {
                colorIndex = 0;
                nextColorIndex = 0;
            }
            else
            {
                colorIndex = ( colorIndex - 1 ) % ( colorCount - 1 ) + 1;
                nextColorIndex = ( colorIndex - 2 ) % ( colorCount - 1 ) + 1;
            }
        }
        colorIndex = Mathf.Clamp( colorIndex, 0, colorCount - 1 );

        var hpColor = ( m_Character.Region == BattleDefine.REGION.PLAYER || m_Character.Region == BattleDefine.REGION.PLAYER_GIMMICK ? CHAR_HP_COLORS : ENEMY_HP_COLORS )[ colorIndex ];
        m_Hp.Gauge.color = hpColor;
        m_Hp.Gauge.color = hpColor;
        if( m_Hp.GaugeLight != null )
            m_Hp.GaugeLight.color = ( m_Character.Region == BattleDefine.REGION.PLAYER || m_Character.Region == BattleDefine.REGION.PLAYER_GIMMICK ? CHAR_HP_GRD_COLORS : ENEMY_HP_GRD_COLORS )[ colorIndex ];

        if( m_NextHp.Gauge != null )
        {
            // The next-layer gauge is filled completely only when another layer lies beneath (rate
            // above 1), and is emptied otherwise. Rate 1.5 gives index 1, so it shows colour 0.
            if( 1f < hp )
            {
                m_NextHp.Gauge.color = ( m_Character.Region == BattleDefine.REGION.PLAYER || m_Character.Region == BattleDefine.REGION.PLAYER_GIMMICK ? CHAR_HP_COLORS : ENEMY_HP_COLORS )[ nextColorIndex ];
                if( m_NextHp.GaugeLight != null )
                    m_NextHp.GaugeLight.color = ( m_Character.Region == BattleDefine.REGION.PLAYER || m_Character.Region == BattleDefine.REGION.PLAYER_GIMMICK ? CHAR_HP_GRD_COLORS : ENEMY_HP_GRD_COLORS )[ nextColorIndex ];
                m_NextHp.GaugeRate = 1f;
            }
            else m_NextHp.GaugeRate = 0f;
        }

        if( m_HpNum != null )
        {
            // Shows the colour index plus one and is blank on the bottom layer; after wrapping it
            // follows the wrapped index, not the raw layer count.
            if( 0 < colorIndex ) m_HpNum.text = ( colorIndex + 1 ).ToString();
            else                 m_HpNum.text = string.Empty;
        }
    }

    public override void Update()
    {
        if( m_IsInit == false ) return;

        // キャラクターが登録されていない場合処理しない
        if( m_Character == null ) return;

        float hp = m_Character.HpBarRate;
        int colorIndex = (int)hp;
        if( hp - (int)hp == 0f && 0 < colorIndex )
        {
            colorIndex--;
        }
        if( m_OldColorIndex != colorIndex )
        {
            // On a layer change, the base class's back-gauge rate restarts from the new fractional
            // part, clamped to 0..1, before Reset recolours everything.
            m_OldBackHpRate = Mathf.Max( Mathf.Min( hp - (int)hp, 1f ), 0f );

            Reset( m_Character );
        }

        // Runs after any Reset, so the base update works with the layer just set; the light image
        // then copies the main gauge's resulting fillAmount.
        base.Update();

        // Lightがあれば
        if( m_Hp.GaugeLight != null ) m_Hp.GaugeLight.fillAmount = m_Hp.Gauge.fillAmount;
    }
}
