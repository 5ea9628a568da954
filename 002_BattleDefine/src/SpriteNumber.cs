/*
 * Shows an integer as a row of Image slots, one per digit plus comma or colon slots, using a
 * sprite table where indices 0 to 9 are digits and 10 and 11 are comma and colon. Init clones the
 * template image into the slot array once, and from then on each set of Value or Time redraws
 * through UpdateNumber. Slots are filled from the ones digit upward, so numbers[0] holds the
 * lowest digit and sits rightmost. Each slot is then placed by adding up slot widths from a start
 * offset that depends on the anchor.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 0~9までの数字スプライトから数値を複数桁表示する
/// </summary>
public class SpriteNumber : MonoBehaviour
{
    /// <summary>デフォルト数値</summary>
    [UnityEngine.SerializeField]
    private Sprite[] numberSprites;

    /// <summary>
    /// Template digit image: it becomes numbers[0], the clones copy it, and its starting local
    /// position is the reference for every slot.
    /// </summary>
    [SerializeField]
    private Image numberOrigine;

    [SerializeField]
    private ANCHOR anchor = ANCHOR.RIGHT;

    /// <summary>数字表示の上限桁</summary>
    [SerializeField]
    private int limitNum;

    /// <summary>1文字の幅</summary>
    [SerializeField]
    private int width;

    [SerializeField]
    private FORMAT_TYPE format;

    /// <summary>
    /// When set, positions above the highest digit show 0 and their separators stay visible instead
    /// of being hidden.
    /// </summary>
    [SerializeField]
    private bool isZeroSup;

    /// <summary>
    /// Optional object moved by the same horizontal offset as the rightmost digit, so it stays
    /// beside the number.
    /// </summary>
    [SerializeField]
    private GameObject rightWord;

    /// <summary>表示オブジェクト達</summary>
    private Image[] numbers;
    /// <summary>
    /// Matching slot of numbers; holds null where a slot has no UiGradation2D component.
    /// </summary>
    private UiGradation2D[] numberGrads;

    private Vector3 defaultPos;
    private Vector3 rightWordDefaultPos;

    /// <summary>表示される値</summary>
    private int value = 0;
    internal int Value
    {
        set
        {
            // Skipping an equal value avoids a redraw. Before Init, the value is only stored and
            // Init draws it later.
            if (this.value == value)
                return;

            this.value = value;
            if (numbers != null)
                UpdateNumber();
        }
        get { return value; }
    }

    internal Image[] Numbers { get { return numbers; } }
    internal UiGradation2D[] NumberGrads { get { return numberGrads; } }


    /// <summary>時間に変換して時間表記</summary>
    internal float Time
    {
        set
        {
            int o;
            int i;
            int h;
            // The fractional part gives two decimal places, the remainder gives the value below
            // 60, and the quotient gives the count of 60s. Example: 75.25 gives o=25, i=15, h=1,
            // so the six-digit form is 11525 (1:15:25) and the short form is 115 (1:15).
            o = (int)(value * 100) % 100;
            i = (int)value % 60;
            h = (int)(value / 60);
            if (format == FORMAT_TYPE.TIME_00_00_00)
                this.value = h * 10000 + i * 100 + o;
            else
                this.value = h * 100 + i;
            if (numbers != null)
                UpdateNumber();
        }
    }

    public int MaxValue { get; private set; }

    // カンマ、コロンのスプライト配列の添字
    internal static readonly int COMMMA_INDEX = 10;
    internal static readonly int COLON_INDEX = 11;
    /// <summary>
    /// Fraction of one slot width taken by the COMMA-format slots singled out in the layout.
    /// </summary>
    internal static readonly float COMMA_SIZA_RATE = 0.6f;

    //--------------------------------------------------
    //
    // ■ Unity関数
    //
    //--------------------------------------------------

    // Use this for initialization
    void Start()
    {
        Init();
    }

    #region MonoBehaviour functions
    //--------------------------------------------------
    //
    // ■ MonoBehaviour関数
    //
    //--------------------------------------------------
    public void Init()
    {
        // Repeat calls do nothing, so other code may call Init before Start runs.
        if (numbers != null)
            return;

        defaultPos = numberOrigine.transform.localPosition;
        if (rightWord != null)
            rightWordDefaultPos = rightWord.transform.localPosition;

        // 文字数本生成
        int commaCount = 0;
        // Separator slot counts: COMMA with limitNum 7 gives 2, TIME_00_00_00 with limitNum 6
        // gives 2, and TIME_00_00 is capped at 1 colon.
        if (format == FORMAT_TYPE.COMMA)
            commaCount = (limitNum - 1) / 3;
        else if (format == FORMAT_TYPE.TIME_00_00_00)
            commaCount = (limitNum - 1) / 2;
        else if (format == FORMAT_TYPE.TIME_00_00)
            commaCount = Mathf.Min((limitNum - 1) / 2, 1);

        numbers = new Image[limitNum + commaCount];
        numbers[0] = numberOrigine;
        for (int i = 1; i < numbers.Length; i++)
        {
            numbers[i] = Instantiate(numberOrigine) as Image;
            numbers[i].transform.SetParent(numberOrigine.transform.parent, false);
        }

        // グラデーション初期化
        numberGrads = new UiGradation2D[numbers.Length];
        for (int i = 0; i < numbers.Length; i++)
        {
            numberGrads[i] = numbers[i].gameObject.GetComponent<UiGradation2D>();
        }

        // Largest value that fits in limitNum digits, e.g. limitNum 4 gives 9999; UpdateNumber
        // clamps to it.
        MaxValue = (int)Mathf.Pow(10, limitNum) - 1;

        UpdateNumber();
    }

    // Destroy
    void OnDestroy()
    {
        for (int i = 0; i < numberSprites.Length; i++)
            numberSprites[i] = null;
        numberSprites = null;

        numberOrigine.sprite = null;
        numberOrigine.material = null;
        numberOrigine = null;

        if (numbers != null)
        {
            for (int i = 0; i < numbers.Length; i++)
            {
                numbers[i].sprite = null;
                numbers[i].material = null;
                numbers[i] = null;
            }
        }
        numbers = null;
    }
    #endregion //MonoBehaviour functions

    //--------------------------------------------------
    //
    // ■ private関数
    //
    //--------------------------------------------------
    /// <summary>
    /// 表示の更新
    /// </summary>
    private void UpdateNumber()
    {
        if (MaxValue < value)
            value = MaxValue;

        int num = value;
        int index = 0;
        // index runs ahead of i by one for each separator slot used. Example with COMMA, limitNum
        // 6 and value 12345: digits 5, 4 and 3 go to slots 0 to 2, the comma to slot 3, and digits
        // 2 and 1 to slots 4 and 5, while slot 6 is hidden.
        for (int i = 0; i < limitNum; i++)
        {
            if (num > 0 || isZeroSup)
            {
                // カンマ、コロンの存在
                if ((format == FORMAT_TYPE.COMMA && i >= 3 && i % 3 == 0) ||
                    (format == FORMAT_TYPE.TIME_00_00_00 && (i == 2 || i == 4)) ||
                    (format == FORMAT_TYPE.TIME_00_00 && i == 2))
                {
                    numbers[index].gameObject.SetActive(true);
                    numbers[index].sprite = numberSprites[format == FORMAT_TYPE.COMMA ? COMMMA_INDEX : COLON_INDEX];
                    index++;
                }
            }
            else
            {
                // カンマ、コロンの存在
                if ((format == FORMAT_TYPE.COMMA && i >= 3 && i % 3 == 0) ||
                    (format == FORMAT_TYPE.TIME_00_00_00 && i >= 2 && i % 2 == 0) ||
                    (format == FORMAT_TYPE.TIME_00_00 && i == 2))
                {
                    numbers[index].gameObject.SetActive(false);
                    index++;
                }
            }

            // A value of 0 still shows one 0 in the ones place.
            if (num > 0 || (i == 0 && value == 0))
            {
                numbers[index].gameObject.SetActive(true);
                numbers[index].sprite = numberSprites[num % 10];
            }
            else
            {
                if (isZeroSup)
                {
                    numbers[index].gameObject.SetActive(true);
                    numbers[index].sprite = numberSprites[0];
                }
                else
                {
                    numbers[index].gameObject.SetActive(false);
                }
            }

            num /= 10;
            index++;
        }

        float allWidth = 0;
        for (int i = 0; i < numbers.Length; i++)
        {
            if (numbers[i].gameObject.activeSelf == false)
                continue;

            // In COMMA format, slots 3, 7 and so on (the commas in the trace above) and slots 4, 8
            // and so on each count as 0.6 of a width.
            if (format == FORMAT_TYPE.COMMA && i >= 3 && i % 4 == 3)
                allWidth += COMMA_SIZA_RATE;
            else if (format == FORMAT_TYPE.COMMA && i >= 3 && i % 4 == 0)
                allWidth += COMMA_SIZA_RATE;
            else
                allWidth += 1;
        }

        float sumWidth = 0;
        // Each slot's x is defaultPos minus width times its running sum. RIGHT starts at -1, so
        // slot 0 lands on defaultPos. LEFT starts at -allWidth, so the last visible slot lands on
        // defaultPos. CENTER makes the visible run symmetric about it.
        switch (anchor)
        {
            case ANCHOR.LEFT:
                sumWidth = -allWidth;
                break;
            case ANCHOR.CENTER:
                sumWidth = -allWidth / 2 - 0.5f;
                break;
            case ANCHOR.RIGHT:
            default:
                sumWidth = -1;
                break;
        }

        if (rightWord != null)
        {
            // Gives the shift of the first slot, e.g. 0 for RIGHT and width*(allWidth-1) for LEFT.
            rightWord.transform.localPosition = rightWordDefaultPos +
                (new Vector3(-width * (sumWidth + 1), 0));
        }

        for (int i = 0; i < numbers.Length; i++)
        {
            var fix = 0f;
            if (format == FORMAT_TYPE.COMMA && i >= 3 && i % 4 == 3)
            {
                sumWidth += COMMA_SIZA_RATE;
                // Comma slots are lowered by 20% of their own height.
                fix = -0.2f;
            }
            else if (format == FORMAT_TYPE.COMMA && i >= 3 && i % 4 == 0)
            {
                sumWidth += COMMA_SIZA_RATE;
            }
            else
            {
                sumWidth += 1;
            }
            numbers[i].transform.localPosition = defaultPos +
                (new Vector3(-width * sumWidth, numbers[i].rectTransform.sizeDelta.y * fix));
        }
    }

    public void AllNumberSetActive(bool isActive)
    {
        // Before Init there are no slots, so this does nothing; the next UpdateNumber resets the
        // visibility of each slot.
        if (numbers == null)
            return;

        for (int i = 0; i < numbers.Length; i++)
        {
            numbers[i].gameObject.SetActive(isActive);
        }
    }
    #region Sub types
    //--------------------------------------------------
    //
    // ■ サブ型
    //
    //--------------------------------------------------
    /// <summary>表示形式</summary>
    /// <remarks>将来作る用。まだ改定途中</remarks>
    private enum FORMAT_TYPE
    {
        NUM = 0,
        COMMA,
        TIME_00_00_00,
        TIME_00_00
    }

    /// <summary>表示位置の基準</summary>
    /// <remarks>将来作る用。まだ改定途中</remarks>
    private enum ANCHOR
    {
        LEFT = 0,
        CENTER,
        RIGHT,
    }
    #endregion //Sub types
}
