/*
 * When NGUI reports a click, sends function with index to target if clicking is enabled; a target
 * with no such method is ignored.
 */
using UnityEngine;

public class UIButtonClick : MonoBehaviour {
	public GameObject target;
	public string function;
	public int index;
	public bool clickEnable = true;

	public Color color{
		get{ return GetComponent<UISprite>().color; }
		set{ GetComponent<UISprite>().color = value; }
	}

	void OnClick(){
		if(clickEnable && target != null) target.SendMessage(function,index,SendMessageOptions.DontRequireReceiver);
	}
}
