// Stand-in for NGUI's panels and widgets: plain state that the views set and the example's print reads.
// Nothing is drawn; the host's click skips a disabled UIButton.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;

    public void SetDirty()
    {
    }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;

    public void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    public string text;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}
