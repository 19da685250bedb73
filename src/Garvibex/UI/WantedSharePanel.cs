/*
 * Lays out the beaten enemies on the wanted share panel, together with the user's UDID and score.
 */
namespace Garvibex.UI
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class WantedSharePanel : MonoBehaviour
    {
        public Text m_UDID;
        public Text m_Score;
        public List<Transform> m_Obj;
        public LocalizeImage m_LocalImage;
        public Vector3 m_FirstPos = new Vector3(-184.4f, -21f);
        public Vector3 m_SecondPos = new Vector3(-40.6f, -5.9f);
        public Vector3 m_ThirdPos = new Vector3(102.9f, 9.3f);
        public Vector3 m_TwoItemFirstPos = new Vector3(-117f, -14f);
        public Vector3 m_TwoItemSecondPos = new Vector3(41f, 3f);

        public void InitPanel(List<GameObject> beatobj, int score)
        {
            this.m_UDID.text = UserDataManager.Instance.UserInfoData.UDID.ToString();
            this.m_Score.text = score.ToString();
            // One enemy is centred at the second position, two use their own pair of positions,
            // and three use all three; any other count keeps the slot positions from before.
            if (beatobj.Count == 1)
            {
                this.m_Obj[0].localPosition = this.m_SecondPos;
            }
            else if (beatobj.Count == 2)
            {
                this.m_Obj[0].localPosition = this.m_TwoItemFirstPos;
                this.m_Obj[1].localPosition = this.m_TwoItemSecondPos;
            }
            else if (beatobj.Count == 3)
            {
                this.m_Obj[0].localPosition = this.m_FirstPos;
                this.m_Obj[1].localPosition = this.m_SecondPos;
                this.m_Obj[2].localPosition = this.m_ThirdPos;
            }
            // Slots beyond the enemy count are hidden. Each enemy object is moved under its slot
            // with its transform reset, and it stays there after the call. Enemies beyond the slot
            // count are not placed.
            for (int i = 0; i < this.m_Obj.Count; i++)
            {
                if (i >= beatobj.Count)
                {
                    this.m_Obj[i].gameObject.SetActive(false);
                }
                else
                {
                    this.m_Obj[i].gameObject.SetActive(true);
                    beatobj[i].transform.SetParent(this.m_Obj[i]);
                    beatobj[i].transform.localPosition = Vector3.zero;
                    beatobj[i].transform.localEulerAngles = Vector3.zero;
                    beatobj[i].transform.localScale = Vector3.one;
                }
            }
            this.m_LocalImage.RefreshImage();
        }
    }
}
