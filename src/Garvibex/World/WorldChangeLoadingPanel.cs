/*
 * Loading panel that, on Start, randomly selects m_MaxTipCount tip texts and one tip image from
 * the data managers, caches that image's sprite, then shows tips in turn. m_TipCurrentIndex is the
 * shared counter: each ShowNextTips pass displays the text and image at that counter modulo each
 * list's length, advances it, waits five seconds and starts itself again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Garvibex.World
{
    public class WorldChangeLoadingPanel : MonoBehaviour
    {
        public Text m_LoadingText;
        public Slider m_LoadingProgress;
        public int m_MaxTipCount = 3;
        public Transform m_LoadingMoli;
        public Image m_BG;
		public Image m_TipImage;
		public Text m_TipText;
		private int m_TipCurrentIndex;
		private List<string> m_TipTextList = new List<string>();
		private List<TipImageData> m_TipImageDataList = new List<TipImageData>();
		
		// Use this for initialization
		void Start () 
        {
			InitLoadingTips();
		}
		
		private void InitLoadingTips()
		{
            m_TipTextList.Clear();
            m_TipImageDataList.Clear();
            // Reset so a re-init starts from the first selected tip.
            m_TipCurrentIndex = 0;
            var textData = TipTextDataManager.Instance.m_DataList;
            var imageData = TipImageDataManager.Instance.m_DataList;

            List<int> keys = new List<int>(textData.Keys);
            List<int> keys2 = ListExtension.RandomSelectList(keys, m_MaxTipCount);
            for (int i = 0; i < keys2.Count; i++)
            {
                TipTextData data = textData[keys2[i]] as TipTextData;
                m_TipTextList.Add(data.Text);
            }

            keys = new List<int>(imageData.Keys);
            keys2 = ListExtension.RandomSelectList(keys, 1);
            for (int i = 0; i < keys2.Count; i++)
            {
                TipImageData data = imageData[keys2[i]] as TipImageData;
                m_TipImageDataList.Add(data);
                SpriteUtility.CacheSprite(data.ImageName);
            }

			StartCoroutine( ShowNextTips() );
		}
		
		IEnumerator ShowNextTips()
		{
            // Modulo wraps the counter; with 3 texts, a counter of 4 shows text 1. An empty list
            // makes this throw DivideByZeroException.
            int index = m_TipCurrentIndex % m_TipTextList.Count;
            m_TipText.text = m_TipTextList[index];

            // Only one image is selected, so this index is always 0 and the image stays the same.
            index = m_TipCurrentIndex % m_TipImageDataList.Count;
            TipImageData imageData = m_TipImageDataList[index];
            m_TipImage.sprite = SpriteUtility.GetSprite(imageData.ImageName);
            m_TipImage.SetNativeSize();
            // ImagePos is used only with exactly two values, x then y; otherwise the fixed
            // fallback position applies.
            if (imageData.ImagePos.Count == 2)
            {
                m_TipImage.transform.localPosition = new Vector3(imageData.ImagePos[0], imageData.ImagePos[1]);
            }
            else
            {
                m_TipImage.transform.localPosition = new Vector3(320, 630);
            }

            m_TipCurrentIndex++;

            yield return new WaitForSeconds(5);

            // A fresh coroutine is started instead of looping.
            StartCoroutine(ShowNextTips());
		}
    }
}
