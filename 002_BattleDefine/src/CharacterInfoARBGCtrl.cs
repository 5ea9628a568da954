/*
 * Shows the device camera feed as the background of the character info screen. Init records the
 * transform's rotation and finds camera names. LoadBackground then creates a WebCamTexture for the
 * front or back camera at screen size and puts it on the RawImage, and the caller starts it with
 * PlayDeviceCamera. While the feed plays, Update rotates, mirrors and aspect-fits the image to
 * match it, and SwitchDeviceCamera only flips a flag that takes effect at the next LoadBackground.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラクター情報画面 背景ARカメラ
/// </summary>
public class CharacterInfoARBGCtrl : MonoBehaviour
{
    [SerializeField] RawImage m_Background;
    [SerializeField] AspectRatioFitter m_AspectRatioFitter;

    string m_FrontCameraDeviceName;
    string m_BackCameraDeviceName;

    WebCamTexture m_WebCamTexture;

    /// <summary>
    /// Rotation captured at Init; the camera's rotation is applied on top of it each frame instead
    /// of accumulating.
    /// </summary>
    Quaternion m_BaseRotation;

    public bool IsFrontCameraActive
    {
        get;
        private set;
    }


    /// <summary>
    /// Becomes true only when the texture callback runs with a texture; LoadBackground and
    /// UnloadBackground reset it.
    /// </summary>
    public bool IsCompleteLoad
    {
        get;
        private set;
    }

    BaseDebug m_BaseDebug = new BaseDebug();

    public void Init()
    {
        m_Background.enabled = false;

        m_BaseRotation = transform.rotation;

        InitDeviceCamera();
    }

    /// <summary>
    /// デバイスカメラを初期化
    /// </summary>
    void InitDeviceCamera()
    {
        WebCamDevice[] devices = WebCamTexture.devices;
        for (int i = 0; i < devices.Length; i++)
        {
            // Keeps the first front-facing and the first back-facing device; further devices of
            // either kind are logged but not used.
            if (devices[i].isFrontFacing && string.IsNullOrEmpty(m_FrontCameraDeviceName))
            {
                m_FrontCameraDeviceName = devices[i].name;
            }
            else if (!devices[i].isFrontFacing && string.IsNullOrEmpty(m_BackCameraDeviceName))
            {
                m_BackCameraDeviceName = devices[i].name;
            }
            m_BaseDebug.LogFormat("devices[{0}].name : {1}", i, devices[i].name);
        }

        m_BaseDebug.Log("Number Of Device Cameras : " + devices.Length);
        m_BaseDebug.Log("m_FrontCameraDeviceName : " + m_FrontCameraDeviceName);
        m_BaseDebug.Log("m_BackCameraDeviceName : " + m_BackCameraDeviceName);
    }

    /// <summary>
    /// テクスチャを作成
    /// </summary>
    bool CreateTexture(int width, int height, Action<Texture> callbackCreateFinished)
    {
        // Discards any previous texture, stopping it first, so only one camera texture exists at a
        // time.
        DestroyTexture();
        string deviceName = IsFrontCameraActive ? m_FrontCameraDeviceName : m_BackCameraDeviceName;
        m_WebCamTexture = new WebCamTexture(deviceName, width, height);
        // The callback runs only when the new texture reports a positive size; otherwise it
        // returns false and IsCompleteLoad stays false.
        if (m_WebCamTexture.width > 0 && m_WebCamTexture.height > 0)
        {
            callbackCreateFinished(m_WebCamTexture);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 現在のテクスチャ破棄
    /// </summary>
	void DestroyTexture()
    {
        if(m_WebCamTexture != null)
        {
            StopDeviceCamera();
            Destroy(m_WebCamTexture);
            m_WebCamTexture = null;
        }
    }

    /// <summary>
    /// 再生
    /// </summary>
    public void PlayDeviceCamera()
    {
        // Requires LoadBackground to have created a texture first.
        m_WebCamTexture.Play();
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void StopDeviceCamera()
    {
        // Also requires an existing texture; DestroyTexture calls it only when one exists.
        if (m_WebCamTexture.isPlaying)
        {
            m_WebCamTexture.Stop();
        }
    }

    /// <summary>
    /// 再生中か
    /// </summary>
    public bool IsPlayingDeviceCamera()
    {
        return m_WebCamTexture != null && m_WebCamTexture.isPlaying;
    }

    /// <summary>
    /// 切り替え可能か
    /// </summary>
    public bool CanSwitchDeviceCamera()
    {
        // Switching is possible only when both a front and a back camera were found.
        return !string.IsNullOrEmpty(m_FrontCameraDeviceName) && !string.IsNullOrEmpty(m_BackCameraDeviceName);
    }

    /// <summary>
    /// 切り替え要求
    /// </summary>
    public void SwitchDeviceCamera()
    {
        IsFrontCameraActive = !IsFrontCameraActive;
    }

    public void LoadBackground()
    {
        IsCompleteLoad = false;

        CreateTexture(Screen.width, Screen.height, (Texture texture) =>
        {
            if (texture != null)
            {
                m_Background.texture = texture;
                m_Background.enabled = true;
                IsCompleteLoad = true;
                texture = null;
            }
        });
    }

    public void UnloadBackground()
    {
        m_Background.enabled = false;
        m_Background.texture = null;
        DestroyTexture();
        IsCompleteLoad = false;
    }

    void AllDestroyGameObjectAndCtrl()
    {
        m_Background.texture = null;
        m_Background = null;
        DestroyTexture();
    }

    void OnDestroy()
    {
        AllDestroyGameObjectAndCtrl();
    }

    void Update()
    {
        if (IsPlayingDeviceCamera())
        {
            // Counter-rotates by the feed's reported angle around Vector3.back, relative to the
            // base rotation.
            transform.rotation = m_BaseRotation * Quaternion.AngleAxis(m_WebCamTexture.videoRotationAngle, Vector3.back);

            Vector3 baseScale = transform.localScale;

            // Takes absolute values first so the sign is set fresh each frame instead of flipping
            // back and forth; the front camera is mirrored horizontally.
            baseScale.x = Mathf.Abs(baseScale.x);
            if (IsFrontCameraActive)
            {
                baseScale.x = -baseScale.x;
            }

            baseScale.y = Mathf.Abs(baseScale.y);
            if (m_WebCamTexture.videoVerticallyMirrored)
            {
                baseScale.y = -baseScale.y;
            }

            transform.localScale = baseScale;

            // Matches the feed's shape, e.g. 1280 by 720 gives about 1.78.
            m_AspectRatioFitter.aspectRatio = (float)m_WebCamTexture.width / (float)m_WebCamTexture.height;
        }
    }
}
