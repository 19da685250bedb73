using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The title scene's activation panel: the key typed in the input is checked by the server (CheckCDKEYCmd);
    /// Scene0Manager hears the answer (CheckCDKEYEvent) and closes the panel on success.
    /// </summary>
    public class CDKEYPanel : UIPanelBase
    {
        public InputField m_Input;

        public void OnOkButtonClick()
        {
            // Trimming makes whitespace-only input count as empty, which is never sent. Leading
            // and trailing spaces are not sent either.
            string key = m_Input.text.Trim();
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            CheckCDKEYCmd cmd = new CheckCDKEYCmd();
            cmd.CDKEY = key;
            NetworkManager.Instance.Send(cmd);
        }
    }
}
