/*
 * Drives a test scene in which buttons step an EmotePlayer through rendering settings, swap its
 * emote data, play its timelines and move it, while Update shows a frame rate. Each cycle keeps
 * its position in its own enum field, and every press applies the values for the next state and
 * advances that field. The handlers that change player settings finish with ChangeText, which
 * rebuilds the readout from the player's current values. ChangeViewRatio advances nothing and
 * reads the texture cycle's state, so the layout it applies depends on how far ChangeParamTex has
 * stepped.
 */
using System;
using UnityEngine;
using UnityEngine.UI; // uGUIを使うのに必要

public class TestEmoteScene : MonoBehaviour {
    /// <summary>
    /// fieldOfView is set by ChangeViewRatio and shown as the last line of the readout.
    /// </summary>
    [SerializeField] private Camera mainCamera;
    [SerializeField] private EmotePlayer      m_EmotePlayer;
    [SerializeField] private ButtonCtrl エモート変更ボタン;
    [SerializeField] private ButtonCtrl 驚くボタン;
    [SerializeField] private ButtonCtrl 普通ボタン;
    [SerializeField] private ButtonCtrl パラムテクスチャーボタン;
    [SerializeField] private ButtonCtrl パラムメッシュボタン;
    [SerializeField] private ButtonCtrl 倍率ボタン;
    [SerializeField] private ButtonCtrl カメラViewボタン;
    [SerializeField] private ButtonCtrl 位置変更ボタン;
    [SerializeField] private ButtonCtrl Scale変更ボタン;
    [SerializeField] private ButtonCtrl ScaleCut変更ボタン;
    [SerializeField] private Text fpsText;
    /// <summary>
    /// The three emote data assets are loaded in rotation by エモート変更.
    /// </summary>
    [SerializeField] private TextAsset 抜丸;
    [SerializeField] private TextAsset 波泳ぎ;
    [SerializeField] private TextAsset 加州;
    [SerializeField] private TextAsset サンプルエモート;
    [SerializeField] private Text paramText;

    /// <summary>
    /// Frames counted since the last frame-rate sample; Update resets this and prevTime every half
    /// second or more.
    /// </summary>
    private int frameCount;
    private float prevTime;
    /// <summary>
    /// Set true in Awake and never changed here; ChangeViewRatio reads it to pick the Normal
    /// layout's height.
    /// </summary>
    private bool 通常エモートか;
    /// <summary>
    /// Position in the texture cycle; ChangeViewRatio also branches on it to choose a camera and
    /// player layout.
    /// </summary>
    private EmoteParamState emoteParamStateTex;
    private EmoteParamState emoteParamStateMesh;
    private EmoteParamState emoteParamStateRatio;
    /// <summary>
    /// Its integer value indexes the マイページ position arrays, so the enum order must match the array
    /// order.
    /// </summary>
    private EmoteScaleState emoteScaleState;
    private EmotePlayerState emotePlayerState;

    [SerializeField] private Vector3 通常位置;
    [SerializeField] private Vector3 マイページ位置;
    /// <summary>
    /// Indexed by (int)EmoteScaleState (0 to 4), so this array and the two below need at least five
    /// entries or the scale handlers throw.
    /// </summary>
    [SerializeField] private Vector3[] マイページScale位置;
    [SerializeField] private Vector3[] マイページ描画外カットScale位置;
    [SerializeField] private Vector2[] マイページ描画外カットCoord;
    /// <summary>
    /// True while the player is at 通常位置; 位置変更 reads it before flipping it.
    /// </summary>
    private bool 通常位置か;

    /// <summary>
    /// Wires each button to its handler, then resets counters and cycle states; the player's own
    /// values are not set here, so each first press applies the values for that cycle's Light
    /// state.
    /// </summary>
    private void Awake()
    {
        驚くボタン.SetOnPointerClickCallback(驚くアニメーション);
        普通ボタン.SetOnPointerClickCallback(普通アニメーション);
        エモート変更ボタン.SetOnPointerClickCallback(エモート変更);
        パラムテクスチャーボタン.SetOnPointerClickCallback(ChangeParamTex);
        パラムメッシュボタン.SetOnPointerClickCallback(ChangeParamMesh);
        倍率ボタン.SetOnPointerClickCallback(ChangeParamRatio);
        カメラViewボタン.SetOnPointerClickCallback(ChangeViewRatio);
        位置変更ボタン.SetOnPointerClickCallback(位置変更);
        Scale変更ボタン.SetOnPointerClickCallback(ChangeScale);
        ScaleCut変更ボタン.SetOnPointerClickCallback(ChangeScaleCut);

        frameCount = 0;
        prevTime = 0;
        通常エモートか = true;
        通常位置か = true;
        emoteParamStateTex    = EmoteParamState.Normal;
        emoteParamStateMesh   = EmoteParamState.Normal;
        emoteParamStateRatio = EmoteParamState.Normal;
        emoteScaleState       = EmoteScaleState.Normal;
        // Starting at Nukemaru means the first emote change loads 波泳ぎ.
        emotePlayerState      = EmotePlayerState.Nukemaru;
        ChangeText();
    }
    private void Update()
    {
        frameCount++;
        // prevTime starts at 0, so the first sample covers the time since startup.
        float time = Time.realtimeSinceStartup - prevTime;

        if (time >= 0.5f) {
            // Truncates to one decimal: 30 frames over 0.51 s gives 58.82..., times 10 is 588.2,
            // floored to 588, shown as 58.8.
            double fps = Math.Floor((frameCount / time) * 10) / 10;
            fpsText.text = fps.ToString();
            frameCount   = 0;
            prevTime     = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Only Light, SuperLight and Normal have cases; in UltraLight or Minimum nothing changes but
    /// the readout is refreshed.
    /// </summary>
    private void ChangeViewRatio() {
        switch (emoteParamStateTex) {
            case EmoteParamState.Light:
                mainCamera.fieldOfView = 71.1f;
                m_EmotePlayer.coord = new Vector2(0, -150);
                m_EmotePlayer.scale = 0.5f;
                m_EmotePlayer.gameObject.transform.localPosition = new Vector3(-1.25f, 0.81f, -3);
                m_EmotePlayer.gameObject.transform.localScale    = Vector3.one;
                break;
            case EmoteParamState.SuperLight:
                mainCamera.fieldOfView = 75.9f;
                m_EmotePlayer.coord = new Vector2(0, -86);
                m_EmotePlayer.scale = 0.27f;
                m_EmotePlayer.gameObject.transform.localPosition = new Vector3(-1.42f, 0.73f, -3);
                m_EmotePlayer.gameObject.transform.localScale    = new Vector3(1, 1, 1);
                break;
            case EmoteParamState.Normal:
                mainCamera.fieldOfView = 60f;
                m_EmotePlayer.coord = Vector2.zero;
                m_EmotePlayer.scale = 0.8f;
                // The Normal layout sits higher when 通常エモートか is true (y 2 instead of 0.8).
                if (通常エモートか) m_EmotePlayer.gameObject.transform.localPosition = new Vector3(-1f, 2f, -3);
                 else               m_EmotePlayer.gameObject.transform.localPosition = new Vector3(-1f, 0.8f, -3);
                m_EmotePlayer.gameObject.transform.localScale = Vector3.one;
                break;
        }
        ChangeText();
    }

    /// <summary>
    /// The first line comes from 通常位置か; the rest are read from the player and camera at call time.
    /// </summary>
    private void ChangeText()
    {
        string position = 通常位置か ? "通常位置" : "マイページ位置";
        paramText.text = position + 
                         "\nMeshDivisionRatio:" + m_EmotePlayer.meshDivisionRatio +
                         "\nTexWidth:"          + m_EmotePlayer.texWidth + 
                         "\nTexHeight:"         + m_EmotePlayer.texHeight + 
                         "\ncoord.X:"           + m_EmotePlayer.coord.x + 
                         "\ncoord.Y:"           + m_EmotePlayer.coord.y + 
                         "\nScale:"             + m_EmotePlayer.scale + 
                         "\nbustScale:"         + m_EmotePlayer.bustScale + 
                         "\nHairScale:"         + m_EmotePlayer.hairScale + 
                         "\nPartsScale:"        + m_EmotePlayer.partsScale +
                         "\nWindPowMax:"        + m_EmotePlayer.windPowMax +
                         "\nCamera Ratio:"      + mainCamera.fieldOfView;
    }

    /// <summary>
    /// Cycles meshDivisionRatio 0.4, 0.3, 0.2, 0.1, then back to 0.5; each case writes the value of
    /// the state it moves to.
    /// </summary>
    private void ChangeParamMesh() {
        switch (emoteParamStateMesh) {
            case EmoteParamState.Normal:
                m_EmotePlayer.meshDivisionRatio = 0.4f;
                emoteParamStateMesh = EmoteParamState.Light;
                break;
            case EmoteParamState.Light:
                m_EmotePlayer.meshDivisionRatio = 0.3f;
                emoteParamStateMesh = EmoteParamState.SuperLight;
                break;
            case EmoteParamState.SuperLight:
                m_EmotePlayer.meshDivisionRatio = 0.2f;
                emoteParamStateMesh = EmoteParamState.UltraLight;
                break;
            case EmoteParamState.UltraLight:
                m_EmotePlayer.meshDivisionRatio = 0.1f;
                emoteParamStateMesh = EmoteParamState.Minimum;
                break;
            case EmoteParamState.Minimum:
                m_EmotePlayer.meshDivisionRatio = 0.5f;
                emoteParamStateMesh = EmoteParamState.Normal;
                break;
        }
        ChangeText();
    }
    /// <summary>
    /// Halves the square texture size on each press (1024, 512, 256, 128) while lowering scale,
    /// then wraps to 2048 with scale 0.8 from Minimum.
    /// </summary>
    private void ChangeParamTex() {
        switch (emoteParamStateTex) {
            case EmoteParamState.Normal:
                m_EmotePlayer.texWidth  = 1024;
                m_EmotePlayer.texHeight = 1024;
                m_EmotePlayer.scale = 0.5f;
                emoteParamStateTex = EmoteParamState.Light;
                break;
            case EmoteParamState.Light:
                m_EmotePlayer.texWidth  = 512;
                m_EmotePlayer.texHeight = 512;
                m_EmotePlayer.scale = 0.2f;
                emoteParamStateTex = EmoteParamState.SuperLight;
                break;
            case EmoteParamState.SuperLight:
                m_EmotePlayer.texWidth  = 256;
                m_EmotePlayer.texHeight = 256;
                m_EmotePlayer.scale = 0.1f;
                emoteParamStateTex = EmoteParamState.UltraLight;
                break;
            case EmoteParamState.UltraLight:
                m_EmotePlayer.texWidth  = 128;
                m_EmotePlayer.texHeight = 128;
                m_EmotePlayer.scale = 0.05f;
                emoteParamStateTex = EmoteParamState.Minimum;
                break;
            case EmoteParamState.Minimum:
                m_EmotePlayer.texWidth  = 2048;
                m_EmotePlayer.texHeight = 2048;
                m_EmotePlayer.scale = 0.8f;
                emoteParamStateTex = EmoteParamState.Normal;
                break;
        }
        ChangeText();
    }
    /// <summary>
    /// Bust, hair and parts scales fall together by 0.2 each press (0.8 to 0.2) while windPowMax
    /// falls from 1 to 0.4; Minimum wraps to scales of 1 and wind 2.
    /// </summary>
    private void ChangeParamRatio() {
        switch (emoteParamStateRatio) {
            case EmoteParamState.Normal:
                m_EmotePlayer.bustScale = 0.8f;
                m_EmotePlayer.hairScale = 0.8f;
                m_EmotePlayer.partsScale = 0.8f;
                m_EmotePlayer.windPowMax = 1;
                emoteParamStateRatio = EmoteParamState.Light;
                break;
            case EmoteParamState.Light:
                m_EmotePlayer.bustScale = 0.6f;
                m_EmotePlayer.hairScale = 0.6f;
                m_EmotePlayer.partsScale = 0.6f;
                m_EmotePlayer.windPowMax = 0.8f;
                emoteParamStateRatio = EmoteParamState.SuperLight;
                break;
            case EmoteParamState.SuperLight:
                m_EmotePlayer.bustScale = 0.4f;
                m_EmotePlayer.hairScale = 0.4f;
                m_EmotePlayer.partsScale = 0.4f;
                m_EmotePlayer.windPowMax = 0.6f;
                emoteParamStateRatio = EmoteParamState.UltraLight;
                break;
            case EmoteParamState.UltraLight:
                m_EmotePlayer.bustScale = 0.2f;
                m_EmotePlayer.hairScale = 0.2f;
                m_EmotePlayer.partsScale = 0.2f;
                m_EmotePlayer.windPowMax = 0.4f;
                emoteParamStateRatio = EmoteParamState.Minimum;
                break;
            case EmoteParamState.Minimum:
                m_EmotePlayer.bustScale = 1f;
                m_EmotePlayer.hairScale = 1f;
                m_EmotePlayer.partsScale = 1f;
                m_EmotePlayer.windPowMax = 2f;
                emoteParamStateRatio = EmoteParamState.Normal;
                break;
        }
        ChangeText();
    }

    /// <summary>
    /// Rotates 抜丸, 波泳ぎ, 加州 and back; the state records which asset is now loaded.
    /// </summary>
    private void エモート変更()
    {
        Debug.Log("エモート変更");
        switch (emotePlayerState) {
            case EmotePlayerState.Nukemaru:
                m_EmotePlayer.LoadData(波泳ぎ);
                emotePlayerState = EmotePlayerState.Namioyogi;
                break;
            case EmotePlayerState.Namioyogi:
                m_EmotePlayer.LoadData(加州);
                emotePlayerState = EmotePlayerState.Kasyu;
                break;
            case EmotePlayerState.Kasyu:
                m_EmotePlayer.LoadData(抜丸);
                emotePlayerState = EmotePlayerState.Nukemaru;
                break;
        }
        // After any load the player returns to the same spot and the "初期化" timeline starts,
        // whatever position or layout was applied before.
        m_EmotePlayer.gameObject.transform.localPosition = new Vector3(-1f, 2f, -3);
        m_EmotePlayer.PlayTimeline("初期化");
    }

    /// <summary>
    /// Starts two timelines together, passing 0 and 1 as the second argument.
    /// </summary>
    private void 普通アニメーション()
    {
        Debug.Log("普通アニメーション");
        m_EmotePlayer.PlayTimeline("平常", 0);
        m_EmotePlayer.PlayTimeline("普通", 1);
    }
    /// <summary>
    /// Same pattern as 普通アニメーション with the "怒る00" and "驚く" timelines.
    /// </summary>
    private void 驚くアニメーション()
    {
        Debug.Log("驚くアニメーション");
        m_EmotePlayer.PlayTimeline("怒る00", 0);
        m_EmotePlayer.PlayTimeline("驚く", 1);
    }

    private void 位置変更()
    {
        // Uses the flag before it flips: while true the player moves to マイページ位置 and the flag
        // becomes false.
        m_EmotePlayer.transform.localPosition = 通常位置か ? マイページ位置 : 通常位置;
        通常位置か = !通常位置か;
    }

    /// <summary>
    /// Cycles scale 0.6, 0.5, 0.4, 0.3, then back to 0.8, each time clearing coord.
    /// </summary>
    private void ChangeScale()
    {
        switch (emoteScaleState) {
            case EmoteScaleState.Normal:
                m_EmotePlayer.scale   = 0.6f;
                m_EmotePlayer.coord = Vector2.zero;
                emoteScaleState     = EmoteScaleState.Light;
                break;
            case EmoteScaleState.Light:
                m_EmotePlayer.scale   = 0.5f;
                m_EmotePlayer.coord = Vector2.zero;
                emoteScaleState     = EmoteScaleState.SuperLight;
                break;
            case EmoteScaleState.SuperLight:
                m_EmotePlayer.scale   = 0.4f;
                m_EmotePlayer.coord = Vector2.zero;
                emoteScaleState     = EmoteScaleState.UltraLight;
                break;
            case EmoteScaleState.UltraLight:
                m_EmotePlayer.scale   = 0.3f;
                m_EmotePlayer.coord = Vector2.zero;
                emoteScaleState     = EmoteScaleState.Minimum;
                break;
            case EmoteScaleState.Minimum:
                m_EmotePlayer.scale   = 0.8f;
                m_EmotePlayer.coord = Vector2.zero;
                emoteScaleState     = EmoteScaleState.Normal;
                break;
        }
        // Indexes with the state just assigned: a press from Normal sets Light, so the position
        // comes from element 1.
        m_EmotePlayer.gameObject.transform.localPosition = マイページScale位置[(int)emoteScaleState];
        ChangeText();
    }
    /// <summary>
    /// Advances no state; it takes the current scale state's cut position and coord, replacing the
    /// zero coord set by ChangeScale until the next scale press.
    /// </summary>
    private void ChangeScaleCut()
    {
        m_EmotePlayer.gameObject.transform.localPosition = マイページ描画外カットScale位置[(int)emoteScaleState];
        m_EmotePlayer.coord = マイページ描画外カットCoord[(int)emoteScaleState];
        ChangeText();
    }
    /// <summary>
    /// One enum shared by the texture, mesh and ratio cycles, each keeping its own field.
    /// </summary>
    private enum EmoteParamState {
        Normal,
        Light,
        SuperLight,
        UltraLight,
        Minimum,
    }
    private enum EmotePlayerState {
        Nukemaru,   // 抜丸
        Namioyogi,  // 波泳ぎ
        Kasyu,      // 加州
    }
    /// <summary>
    /// Declaration order sets the integer values 0 to 4 used as array indices, so reordering shifts
    /// which positions are applied.
    /// </summary>
    private enum EmoteScaleState {
        Normal,     // 通常
        Light,
        SuperLight,
        UltraLight,
        Minimum,
    }
}
