/*
 * Makes an Image's color swing back and forth between m_ColorStart and m_ColorEnd. Each direction
 * takes m_SetLoopSec seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorPingPong2D : MonoBehaviour 
{
	public Image		m_Image;

	[SerializeField]
	public Color 		m_ColorStart 	= new Color(1.0f,1.0f,1.0f,1.0f);
	[SerializeField]
	public Color		m_ColorEnd 		= new Color(0.8f,0.8f,0.8f,1.0f);
	[SerializeField]
	public float		m_SetLoopSec	= 2.0f;
	
    //-----------------------------------------------------------------------------------
	/**
	* @brief 起動時.
	*/
    //-----------------------------------------------------------------------------------
    void Awake () 
    {
		m_Image = this.GetComponent<Image>();	
    }

    //-----------------------------------------------------------------------------------
	/**
	 * @brief 更新
	 */
    //-----------------------------------------------------------------------------------
    void Update () 
    {
		// PingPong climbs from 0 to m_SetLoopSec and back again, and dividing gives 0..1. With a
		// loop of 2: time 1.5 gives 0.75, and time 3 gives 1 → 0.5.
		float f = Mathf.PingPong(Time.time,m_SetLoopSec)/m_SetLoopSec;
		m_Image.color = Color.Lerp(m_ColorStart,m_ColorEnd,f);

    }


}
