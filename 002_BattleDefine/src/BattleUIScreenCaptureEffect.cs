/*
 * Plays screen-shatter and slash effects by rendering the battle view once into a RenderTexture
 * and showing it on several RawImage faces that drift apart. Init must run first: it creates the
 * texture at screen size, points the disabled capture camera at it and assigns it to every face.
 * ResetBreak, ResetSlash and ResetThreeSlash all go through mfReset, which captures the frame,
 * clears positions and speeds, rotates the slash root and sets how many faces show. Update then
 * waits out the delay, moves the active faces by their speeds and hides them when the time runs
 * out. PlayEffect separately spawns named prefab effects.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面を写した絵を割る・斬る演出.
/// 写した絵を面 (m_Faces) に貼り、面ごとの速度で動かして AnimeTime 秒で消す.
/// 名前付きのスクリーンエフェクト (m_ScreenEffects のプレハブ名がエフェクト ID) はここで再生する.
/// </summary>
public class BattleUIScreenCaptureEffect : MonoBehaviour
{
	// 写した絵を貼る面 (割る:全部、斬る:0 と 1、三連斬り:0～2)
	[SerializeField]
	private RawImage[] m_Faces = new RawImage[0];

	// 斬る線の向きに回す根元
	[SerializeField]
	private RectTransform m_SlashRoot;

	// 合成方法ごとのマテリアル (BattleDefine.BLEND の順)
	[SerializeField]
	private Material[] m_BlendMaterials = new Material[0];

	// スクリーンエフェクトのプレハブ (名前がエフェクト ID)
	[SerializeField]
	private GameObject[] m_ScreenEffects = new GameObject[0];

	// 戦闘画面を写した絵
	private RenderTexture m_CaptureTexture;

	/// <summary>
	/// Velocity of each face in local units per second, sized to m_Faces by Init; before Init it is
	/// empty, so the speed setters ignore every index.
	/// </summary>
	private Vector3[] m_FaceSpeeds = new Vector3[0];
	/// <summary>
	/// Animation seconds left; Update does nothing while this is zero or less.
	/// </summary>
	private float m_Time;
	/// <summary>
	/// Seconds to hold the captured image still before the faces start moving.
	/// </summary>
	private float m_DelayTime;

	/// <summary>
	/// 戦闘のカメラが写す先を面に貼る絵にする (写すのは割る・斬る時だけ)
	/// </summary>
	public void Init()
	{
		// The texture is made once and reused by later Init calls, so it keeps the screen size
		// from the first call.
		if (m_CaptureTexture == null)
		{
			m_CaptureTexture = new RenderTexture(Screen.width, Screen.height, 24);
		}
		Camera captureCamera = SQ_BattleCtrl.Instance.BattleCamera.ScreenCaptureCamera;
		captureCamera.targetTexture = m_CaptureTexture;
		// Disabled so that it renders only when mfReset calls Render.
		captureCamera.enabled = false;
		m_FaceSpeeds = new Vector3[m_Faces.Length];
		for (int i = 0; i < m_Faces.Length; i++)
		{
			m_Faces[i].texture = m_CaptureTexture;
		}
		mfSetFaceCount(0);
		m_Time = 0f;
	}

	/// <summary>
	/// スクリーンエフェクトなら再生して true
	/// </summary>
	public bool PlayEffect(BattleCharacterBase attacker, BattleEffectData effectData, float time)
	{
		for (int i = 0; i < m_ScreenEffects.Length; i++)
		{
			// Compares the prefab's asset name with the effect ID, and the first match wins.
			if (m_ScreenEffects[i] != null && m_ScreenEffects[i].name == effectData.EffectId)
			{
				GameObject obj = Instantiate(m_ScreenEffects[i]);
				obj.transform.SetParent(transform, false);
				// 攻撃者の向きに合わせる
				if (attacker != null && attacker.MoveSign < 0)
				{
					// A negative MoveSign mirrors the effect horizontally.
					obj.transform.localScale = new Vector3(-1f, 1f, 1f);
				}
				// AnimeTime takes priority when above zero; for example, AnimeTime 0 with time 1.5
				// destroys the object after 1.5 s.
				Destroy(obj, effectData.AnimeTime > 0f ? effectData.AnimeTime : time);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 画面を割る
	/// </summary>
	public void ResetBreak(float animeTime)
	{
		// Uses every face with no delay and no rotation; speeds start at zero, so the faces stay
		// still unless AddPolySpeed adds motion.
		mfReset(m_Faces.Length, animeTime, 0f, 0f);
	}

	/// <summary>
	/// 画面を二つに斬る (angle は斬る線の角度、offset は斬った後に離れる速さ)
	/// </summary>
	public void ResetSlash(float animeTime, float offsetTime, float angle, Vector3 offset)
	{
		mfReset(2, animeTime, offsetTime, angle);
		// The halves move in opposite directions; for example, offset (100, 0, 0) sends face 0
		// right and face 1 left.
		mfSetFaceSpeed(0, offset);
		mfSetFaceSpeed(1, -offset);
	}

	/// <summary>
	/// 画面を三つに斬る (真ん中は動かさず、外側を scaleY の幅で離す)
	/// </summary>
	public void ResetThreeSlash(float animeTime, float offsetTime, float angle, Vector3 offset, float scaleY, int moveSign)
	{
		// moveSign mirrors the angle, so with -1 an angle of 30 becomes -30.
		mfReset(3, animeTime, offsetTime, angle * moveSign);
		// For example, offset (50, 20, 0), scaleY 2 and moveSign -1 give (-50, 40, 0) for face 0
		// and (50, -40, 0) for face 2, while face 1 keeps the zero speed set by mfReset.
		Vector3 speed = new Vector3(offset.x * moveSign, offset.y * scaleY, offset.z);
		mfSetFaceSpeed(0, speed);
		mfSetFaceSpeed(2, -speed);
	}

	/// <summary>
	/// 面の速度を足す
	/// </summary>
	public void AddPolySpeed(int faceIndex, Vector3 speed)
	{
		// Indexes past the array are ignored, and added speeds build up until the next reset.
		if (faceIndex < m_FaceSpeeds.Length)
		{
			m_FaceSpeeds[faceIndex] += speed;
		}
	}

	public void Blend(BattleDefine.BLEND blend)
	{
		int index = (int)blend;
		// A BLEND value beyond the material list sets the material to null.
		Material material = index < m_BlendMaterials.Length ? m_BlendMaterials[index] : null;
		for (int i = 0; i < m_Faces.Length; i++)
		{
			m_Faces[i].material = material;
		}
	}

	private void Update()
	{
		if (m_Time <= 0f)
		{
			return;
		}
		// Uses scaled Time.deltaTime, unlike the other battle UI here, which uses the battle
		// controller's unscaled time.
		float deltaTime = Time.deltaTime;
		if (m_DelayTime > 0f)
		{
			// The frame on which the delay crosses zero still does no movement, and the overshoot
			// is not applied.
			m_DelayTime -= deltaTime;
			return;
		}
		for (int i = 0; i < m_Faces.Length; i++)
		{
			// Only visible faces move; hidden ones keep their reset position.
			if (m_Faces[i].gameObject.activeSelf)
			{
				m_Faces[i].rectTransform.localPosition += m_FaceSpeeds[i] * deltaTime;
			}
		}
		m_Time -= deltaTime;
		if (m_Time <= 0f)
		{
			// When the time runs out every face is hidden, which ends the effect.
			mfSetFaceCount(0);
		}
	}

	private void mfReset(int faceCount, float animeTime, float delayTime, float angle)
	{
		// 今の戦闘画面を写す
		SQ_BattleCtrl.Instance.BattleCamera.ScreenCaptureCamera.Render();
		// Loops over the speed array, which Init sized to match the faces.
		for (int i = 0; i < m_FaceSpeeds.Length; i++)
		{
			m_FaceSpeeds[i] = Vector3.zero;
			m_Faces[i].rectTransform.localPosition = Vector3.zero;
		}
		m_SlashRoot.localEulerAngles = new Vector3(0f, 0f, angle);
		// Faces with an index below faceCount are shown.
		mfSetFaceCount(faceCount);
		m_Time = animeTime;
		m_DelayTime = delayTime;
	}

	private void mfSetFaceSpeed(int faceIndex, Vector3 speed)
	{
		if (faceIndex < m_FaceSpeeds.Length)
		{
			m_FaceSpeeds[faceIndex] = speed;
		}
	}

	private void mfSetFaceCount(int faceCount)
	{
		for (int i = 0; i < m_Faces.Length; i++)
		{
			m_Faces[i].gameObject.SetActive(i < faceCount);
		}
	}
}
