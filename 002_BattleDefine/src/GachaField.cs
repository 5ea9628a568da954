using UnityEngine;

/// <summary>
/// ガチャの背景制御
/// </summary>
public class GachaField : MonoBehaviour {
	/// <summary>
	/// Background
	/// </summary>
	[SerializeField]
	private Material m_Background_Mat = null;

	/// <summary>
	/// Mt_Background
	/// </summary>
	[SerializeField]
	private Material m_Mt_Background_Mat = null;

	/// <summary>
	/// Eda
	/// </summary>
	[SerializeField]
	private Material m_Eda_Mat = null;

	/// <summary>
	/// Mt_Ground_Petal
	/// </summary>
	[SerializeField]
	private Material m_Mt_Ground_Petal_Mat = null;

	/// <summary>
	/// Mt_Light
	/// </summary>
	[SerializeField]
	private Material m_Mt_Light_Mat = null;

	/// <summary>
	/// Mt_Light_01
	/// </summary>
	[SerializeField]
	private Material m_Mt_Light_01_Mat = null;

	/// <summary>
	/// Mt_SAKURA
	/// </summary>
	[SerializeField]
	private Material m_Mt_SAKURA_Mat = null;

	/// <summary>
	/// Texture_01
	/// </summary>
	[SerializeField]
	private Material m_Texture_01_Mat = null;

	/// <summary>
	/// Bg_Sort
	/// </summary>
	[SerializeField, Space(20.0f)]
	private MeshRenderer m_Bg_Sort_Model = null;

	/// <summary>
	/// Eda
	/// </summary>
	[SerializeField]
	private MeshRenderer m_Eda_Model = null;

	/// <summary>
	/// Ground_Petal
	/// </summary>
	[SerializeField]
	private MeshRenderer m_Ground_Petal_Model = null;

	/// <summary>
	/// Light
	/// </summary>
	[SerializeField]
	private MeshRenderer m_Light_Model = null;

	/// <summary>
	/// PolySurface
	/// </summary>
	[SerializeField]
	private MeshRenderer m_PolySurface_Model = null;

	/// <summary>
	/// Sakura
	/// </summary>
	[SerializeField]
	private MeshRenderer m_Sakura_Model = null;

	/// <summary>
	/// 受け取ったテクスチャを背景モデルに適用する
	/// </summary>
	/// <param name="background"></param>
	/// <param name="mt_Background"></param>
	/// <param name="eda"></param>
	/// <param name="mt_Ground_Petal"></param>
	/// <param name="mt_Light"></param>
	/// <param name="mt_Light_01"></param>
	/// <param name="mt_SAKURA"></param>
	/// <param name="texture_01"></param>
	public void SetFieldTexture(Texture background, Texture mt_Background, Texture eda, Texture mt_Ground_Petal,
		Texture mt_Light, Texture mt_Light_01, Texture mt_SAKURA, Texture texture_01) {
		// Eight textures go to eight materials, but only six renderers follow;
		// m_Mt_Background_Mat, m_Mt_Light_01_Mat and m_Texture_01_Mat get a texture yet are bound
		// to no renderer below.
		m_Background_Mat.mainTexture = background;
		m_Mt_Background_Mat.mainTexture = mt_Background;
		m_Eda_Mat.mainTexture = eda;
		m_Mt_Ground_Petal_Mat.mainTexture = mt_Ground_Petal;
		m_Mt_Light_Mat.mainTexture = mt_Light;
		m_Mt_Light_01_Mat.mainTexture = mt_Light_01;
		m_Mt_SAKURA_Mat.mainTexture = mt_SAKURA;
		m_Texture_01_Mat.mainTexture = texture_01;

		SetModelTexture();
	}

	/// <summary>
	/// モデルにマテリアルを付ける
	/// </summary>
	private void SetModelTexture() {
		// Materials must be bound before the shader reset below, since the reset acts on each
		// renderer's GameObject as it stands at that point.
		m_Bg_Sort_Model.material = m_Background_Mat;
		m_Eda_Model.material = m_Eda_Mat;
		m_Ground_Petal_Model.material = m_Mt_Ground_Petal_Mat;
		m_Light_Model.material = m_Mt_Light_Mat;
		// PolySurface and Sakura both use the SAKURA material, so mt_SAKURA shows on two meshes.
		m_PolySurface_Model.material = m_Mt_SAKURA_Mat;
		m_Sakura_Model.material = m_Mt_SAKURA_Mat;

		// Each model goes through mfReSetSpineShader after its material is swapped; a new model
		// added here needs the same call.
		ResourceUtil.mfReSetSpineShader (m_Bg_Sort_Model.gameObject);
		ResourceUtil.mfReSetSpineShader (m_Eda_Model.gameObject);
		ResourceUtil.mfReSetSpineShader (m_Ground_Petal_Model.gameObject);
		ResourceUtil.mfReSetSpineShader (m_Light_Model.gameObject);
		ResourceUtil.mfReSetSpineShader (m_PolySurface_Model.gameObject);
		ResourceUtil.mfReSetSpineShader (m_Sakura_Model.gameObject);
	}
}
