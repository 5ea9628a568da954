/*
 * Shows or hides the CanvasGroup on this GameObject through a request-then-complete cycle. OpenRq
 * or CloseRq stores a pending request, an optional callback and a starting alpha, and the next
 * Update sets the final alpha, marks the state as done, and calls the callback once. Opening
 * activates the object at request time so that Update can run. Closing deactivates the object once
 * the callback returns. Callers poll the IsOpen, IsOpenRq, IsClose and IsCloseRq flags to follow
 * progress.
 */
using UnityEngine;
using System;

[RequireComponent (typeof (CanvasGroup))]
public class CanvasGroupTweenAlpha : MonoBehaviour {
    
    private const float FADE_SPEED = 2.0f;
    private CanvasGroup m_CanvasGroup = null;
    private float m_Ratio = 0.0f;

    private bool m_IsOpen = false;
    private bool m_IsOpenRq = false;

    private bool m_IsClose = false;
    private bool m_IsCloseRq = false;

	private Action		m_CallbackFinished = null;

    private float m_Speed  = 0.0f;

    // Use this for initialization
    void Awake () {

        m_Speed = FADE_SPEED;

        this.SetCanvasGroup();
    }
    
    // Update is called once per frame
    void Update () {
    
        // The open request is checked first, but OpenRq and CloseRq each clear the other request's
        // flags, so only one request is pending at a time.
        if (this.m_IsOpenRq == true)
        {
            m_CanvasGroup.alpha = 1.0f;

                m_IsOpen = true;   
                m_IsOpenRq = false;

				if( m_CallbackFinished != null )
				{
					// The callback is cleared after the call, so it runs once per request.
					m_CallbackFinished();
					m_CallbackFinished = null;
				}
        }
        else if (this.m_IsCloseRq == true)
        {
            m_CanvasGroup.alpha = 0.0f;

                m_IsClose = true;
                m_IsCloseRq = false;

				if( m_CallbackFinished != null )
				{
					m_CallbackFinished();
					m_CallbackFinished = null;
				}

                // This runs after the callback. Update then stops until OpenRq activates the
                // object again.
                gameObject.SetActive(false);
        }
        

    }

    public void SetSpeed( float speed )
    {
        m_Speed = speed;
    }

	public void OpenRq( Action callbackFinished = null )
	{
		// A repeated request while one is pending, or while already open, returns early. The new
		// callback is dropped and the first one is kept.
		if( this.m_IsOpenRq == true )
		{
			return;
		}

		if( this.m_IsOpen == true )
		{
			return;
		}

		// On an inactive object, Awake may not have run yet, so the component is looked up here
		// before alpha is touched.
		this.SetCanvasGroup();

        m_Ratio = 0.0f;

		this.m_IsOpen = false;
		this.m_IsOpenRq = true;

		this.m_IsClose = false;
		this.m_IsCloseRq = false;

        m_CanvasGroup.alpha = 0.0f;

        // Activation lets Update run and complete the open request.
        gameObject.SetActive(true);

        m_CallbackFinished = callbackFinished;
	}

	public void CloseRq( Action callbackFinished = null )
	{
		if( this.m_IsCloseRq == true )
		{
			return;
		}

		if( this.m_IsClose == true )
		{
			return;
		}

		// CloseRq does not change activation. Completion happens only while the object is active
		// and updating.
		this.SetCanvasGroup();

        m_Ratio = 0.0f;

		this.m_IsOpen = false;
		this.m_IsOpenRq = false;

		this.m_IsClose = false;
		this.m_IsCloseRq = true;

        m_CanvasGroup.alpha = 1.0f;

        m_CallbackFinished = callbackFinished;
	}

    public float GetRatio()
    {
        return this.m_Ratio;
    }

    public bool IsOpen()
    {
        return this.m_IsOpen;
    }

    public bool IsOpenRq()
    {
        return this.m_IsOpenRq;
    }

    public bool IsClose()
    {
        return this.m_IsClose;
    }

    public bool IsCloseRq()
    {
        return this.m_IsCloseRq;
    }

    /// <summary>
    /// Sets the open state and full alpha at once, with no callback or activation. Any stored
    /// callback stays in place. It reads m_CanvasGroup directly, so SetCanvasGroup must have run
    /// beforehand.
    /// </summary>
    public void ResetToVisible()
    {
        this.m_IsOpen = true;
        this.m_IsOpenRq = false;

        this.m_IsClose = false;
        this.m_IsCloseRq = false;
        this.m_CanvasGroup.alpha = 1.0f;
    }

    private void SetCanvasGroup()
    {
        if (this.m_CanvasGroup == null)
        {
            this.m_CanvasGroup = this.GetComponent<CanvasGroup>();
        }
    }

}
