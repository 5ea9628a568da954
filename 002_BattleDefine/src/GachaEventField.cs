using UnityEngine;

/// <summary>
/// Applies four textures to shared materials and then binds those materials to seven background
/// meshes.
/// </summary>
public class GachaEventField : MonoBehaviour {
	/// <summary>
	/// bg_1
	/// </summary>
	[SerializeField]
	private Material m_Bg_1_Mat = null;

	/// <summary>
	/// bg_6
	/// </summary>
	[SerializeField]
	private Material m_Bg_6_Mat = null;

	/// <summary>
	/// texture_01
	/// </summary>
	[SerializeField]
	private Material m_Texture_01_Mat = null;

	/// <summary>
	/// tourou_texture
	/// </summary>
	[SerializeField]
	private Material m_Tourou_Texture_Mat = null;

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
	/// Sakura_MeshPart0
	/// </summary>
	[SerializeField]
	private MeshRenderer m_Sakura_MeshPart0_Model = null;

	/// <summary>
	/// Sakura_MeshPart1
	/// </summary>
	[SerializeField]
	private MeshRenderer m_Sakura_MeshPart1_Model = null;

	/// <summary>
	/// 受け取ったテクスチャを背景モデルに適用する
	/// </summary>
	/// <param name="bg1"></param>
	/// <param name="bg6"></param>
	/// <param name="texture_01"></param>
	/// <param name="tourou_texture"></param>
	public void SetFieldTexture(Texture bg1, Texture bg6,
		Texture texture_01, Texture tourou_texture) {
		// Assigning to the serialized Material assets changes every renderer that shares them, not
		// only this scene.
		m_Bg_1_Mat.mainTexture = bg1;
		m_Bg_6_Mat.mainTexture = bg6;
		m_Texture_01_Mat.mainTexture = texture_01;
		m_Tourou_Texture_Mat.mainTexture = tourou_texture;

		SetModelTexture();
	}

	/// <summary>
	/// モデルにマテリアルを付ける
	/// </summary>
	private void SetModelTexture() {
		m_Bg_Sort_Model.material = m_Bg_1_Mat;
		// Four of the seven meshes share m_Texture_01_Mat, so the texture_01 argument shows on all
		// four.
		m_Eda_Model.material = m_Texture_01_Mat;
		m_Ground_Petal_Model.material = m_Bg_6_Mat;
		m_Light_Model.material = m_Tourou_Texture_Mat;
		m_PolySurface_Model.material = m_Texture_01_Mat;
		m_Sakura_MeshPart0_Model.material = m_Texture_01_Mat;
		m_Sakura_MeshPart1_Model.material = m_Texture_01_Mat;
	}
}
