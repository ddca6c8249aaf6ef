/*
 * A mail list entry looks up its icon sprite and three labels by child name on Awake. Init then
 * fills them from a MailVo and picks the icon from the mail's state string.
 */
using UnityEngine;

/// <summary>
/// 信箱物件
/// </summary>

public class MailSlot : MonoBehaviour
{
    [HideInInspector]
    public MailVo _mainData;
    
    UISprite _Pic;
    UILabel _Title;
    UILabel _ThemeLabel;
    UILabel _SendTimeLabel;

    void Awake()
    {
        _Pic = transform.Find("icon").GetComponent<UISprite>();
        _Title = transform.Find("BoardTitleLabel").GetComponent<UILabel>();
        _ThemeLabel = transform.Find("BoardThemeLabel").GetComponent<UILabel>();
        _SendTimeLabel = transform.Find("BoardSendTimeLabel").GetComponent<UILabel>();
    }

    public void Init(MailVo mData)
    {
        // The sprite is cleared first, so a state outside "1" to "5" leaves no icon rather than
        // one from earlier data.
        _Pic.spriteName = string.Empty;
        _mainData = mData;
        _Title.text = _mainData.title;
        _ThemeLabel.text = _mainData.sender;
        _SendTimeLabel.text = _mainData.sendTime;

        // The states "4" and "5" both map to the same read-with-attachment sprite.
        if (_mainData.state == "1")
            _Pic.spriteName = "icon_mail";
        else if (_mainData.state == "2")
            _Pic.spriteName = "mail_read";
        else if (_mainData.state == "3")
            _Pic.spriteName = "mail_attachment";
        else if (_mainData.state == "4")
            _Pic.spriteName = "mail_readattachment";
        else if (_mainData.state == "5")
            _Pic.spriteName = "mail_readattachment";
    }
}
