/*
 * Three Unity property attributes tag string fields as Spine skin, animation or atlas region
 * names. The first two carry startsWith and dataField strings, both empty by default, and the
 * third has no settings.
 */
using UnityEngine;

public class SpineSkin : PropertyAttribute{
	public string startsWith = string.Empty;
	public string dataField = string.Empty;
	public SpineSkin (string startsWith = "", string dataField = "") {
		this.startsWith = startsWith;
		this.dataField = dataField;
	}
}
public class SpineAnimation : PropertyAttribute{
	public string startsWith = string.Empty;
	public string dataField = string.Empty;
	public SpineAnimation (string startsWith = "", string dataField = "") {
		this.startsWith = startsWith;
		this.dataField = dataField;
	}
}
public class SpineAtlasRegion : PropertyAttribute{
	public SpineAtlasRegion () {
	}
}
