/*
 * Opens the target of any link clicked in the LinkImageText on the same object as a URL, and
 * listens for clicks only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameNoticeText : MonoBehaviour {
    public LinkImageText textPic;

    private void Awake() {
        textPic = GetComponent<LinkImageText>();
    }

    private void OnEnable() {
        textPic.onHrefClick.AddListener(OnHrefClick);
    }

    private void OnDisable() {
        textPic.onHrefClick.RemoveListener(OnHrefClick);
    }

    /// <summary>
    /// The href value is logged and then passed unchanged to Application.OpenURL.
    /// </summary>
    void OnHrefClick(string hrefName)
    {
        PelviRio.GameDebug.Log("点击了 " + hrefName);
        Application.OpenURL(hrefName);
    }
}
