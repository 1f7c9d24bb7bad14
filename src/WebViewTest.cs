using UnityEngine;

public class WebViewTest : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Unity can call OnGUI several times per frame, once per GUI event.
	/// </summary>
	void OnGUI ()
	{
		KitchenSink.OnGUIBack();
	}
}
