/*
 * Opens the url field with the system's handler when clicked.
 */
using UnityEngine;

public class OpenUrlOnClick : MonoBehaviour {

    public string url;
    public string iosUrl;

    private void OnClick()
    {

        Application.OpenURL(url);

    }
}
