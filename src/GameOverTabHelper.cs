/*
 * Switches a game-over screen between two mutually exclusive tabs: each tap handler shows one
 * tab's active object and the other's inactive object, then recolors both labels. Both handlers
 * and enabling call RefreshFlag first, which moves the top-run label right only when its flag
 * sprite has a name.
 */
using UnityEngine;

public class GameOverTabHelper : MonoBehaviour
{
    [SerializeField] GameObject _leaderhelmTabActive;
    [SerializeField] GameObject _leaderhelmTabInactive;
    [SerializeField] UILabel _leaderhelmTabLabel;
    
    [SerializeField] GameObject _toprunTabActive;
    [SerializeField] GameObject _toprunTabInactive;
    [SerializeField] UILabel _toprunTabLabel;
    [SerializeField] UISprite _toprunTabFlag;

    /// <summary>
    /// The horizontal shift applies only when a flag sprite is set. The vertical offset is used in
    /// both cases.
    /// </summary>
    int toprunLabelPixelOffsetX = 14;
    int toprunLabelPixelOffsetY = -2;

    void Awake()
    {
        // The screen starts on the leaderhelm tab.
        LeaderhelmTapped();
    }

    public void LeaderhelmTapped()
    {
        RefreshFlag();

        _leaderhelmTabActive.SetActive(true);
        _leaderhelmTabInactive.SetActive(false);
        SetLabelActive(_leaderhelmTabLabel, true);

        _toprunTabActive.SetActive(false);
        _toprunTabInactive.SetActive(true);
        SetLabelActive(_toprunTabLabel, false);  
    }

    void OnEnable()
    {
        RefreshFlag();
    }

    public void RefreshFlag()
    {
        UIAnchor anchor = _toprunTabLabel.GetComponent<UIAnchor>();

        // An empty sprite name means no flag is shown, so the label's x offset stays 0 instead of
        // 14.
        if (_toprunTabFlag.spriteName == string.Empty)
        {
            anchor.pixelOffset = new Vector2(0, toprunLabelPixelOffsetY);
        }
        else 
        {
            anchor.pixelOffset = new Vector2(toprunLabelPixelOffsetX, toprunLabelPixelOffsetY);
        }
    }

    void SetLabelActive(UILabel label, bool isActive)
    {
        // A selected label gets blue text with a white effect, and an unselected one gets white
        // text with black.
        if (isActive)
        {
            label.color = new Color32(28, 103, 156, 255);
            label.effectColor = new Color32(255, 255, 255, 255);
        }
        else
        {
            label.color = new Color32(255, 255, 255, 255);
            label.effectColor = new Color32(0, 0, 0, 255);
        }
    }

    public void TopRunTapped()
    {
        RefreshFlag();

        _leaderhelmTabActive.SetActive(false);
        _leaderhelmTabInactive.SetActive(true);
        SetLabelActive(_leaderhelmTabLabel, false);

        _toprunTabActive.SetActive(true);
        _toprunTabInactive.SetActive(false);
        SetLabelActive(_toprunTabLabel, true);  
    }
}
