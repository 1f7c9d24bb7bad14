/*
 * Base class for UI screens. Show and Hide set the UIPanel's alpha on the same object to 1 or 0,
 * mark the panel dirty so it redraws, and record the result in isVisible. Subclasses can override
 * Show and call the base version first.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class View : MonoBehaviour {

    public bool isVisible;


    public virtual void Show()
    {
        UpdatePanelVisibility(true);
    }

    public virtual void Hide()
    {
        UpdatePanelVisibility(false);
    }
    
    private void UpdatePanelVisibility(bool show)
    {
        float alpha;
        if (show)
        {
            alpha = 1f;
        }
        else
        {
            alpha = 0f;
        }
       
        if (GetComponent<UIPanel>() != null)
        {
            GetComponent<UIPanel>().alpha = alpha;
        }
        GetComponent<UIPanel>().SetDirty();
        isVisible = show;
    }

	
}
