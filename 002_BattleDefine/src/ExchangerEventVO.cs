/*
 * Pairs an event achievement control id with an image URL. The constructor sets both values once.
 */
using UnityEngine;

public class ExchangerEventVO {

	public ExchangerEventVO(string _event_achievement_control_id, string _image_url) {
		this.event_achievement_control_id = _event_achievement_control_id;
		this.image_url = _image_url;
	}

	public string event_achievement_control_id{ get; private set; }
	
	public string image_url{ get; private set; }
}
