/*
 * Runs the rage meter. AddRage fills a slider toward the current cost from the level's RageConst
 * list, and FetchRageSkill spends a full meter, drains it and moves to the next cost. After a
 * spend, m_used blocks filling until RoundEnd clears it. AtStart copies the costs, so it must run
 * first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex.Core
{
	public class PuzzleRageManger: MonoBehaviour
	{

		public PuzzlePanScene m_panScene;
		public Slider m_slider;
		public Text m_totalText;
        public GameObject m_FillFx;
        public Transform m_AddFxPos;

        private int m_currentCount;
		/// <summary>
		/// Index into m_rageCost; it stops at the last entry, so the final cost then repeats.
		/// </summary>
		private int m_currentRageIndex;
		private bool m_used;

        private List<int> m_rageCost = new List<int>();
	
		public bool Used
		{
			get
			{
				return m_used;
			}
		}

		public void AtStart(PuzzlePanScene scene)
		{
			m_panScene = scene;
            m_rageCost.AddRange(Singleton<GameManager>.Instance.CurrentLevelData.RageConst);
			Reset();
		}

		public void Reset()
		{
			m_currentCount = 0;
			m_used = false;
			m_currentRageIndex = 0;
            RageChange(0, 0);
			RefreshText();
		}

		/// <summary>
		/// Fill is capped at the current cost: with cost 10 and count 7, adding 5 gives 10. A meter
		/// that is already full returns with no animation or particle.
		/// </summary>
		public void AddRage(int count)
		{
			if (!m_used)
			{
				int toValue = 0;
				if (m_currentRageIndex < m_rageCost.Count)
				{
					toValue = m_rageCost[m_currentRageIndex];
				}

				if (m_currentCount >= toValue)
                    return;

                toValue = Mathf.Clamp(m_currentCount + count, 0, toValue);
                RageChange(m_currentCount, toValue);
                ParticleFactory.CreatParticle(40029, m_AddFxPos);
			}
		}

		/// <summary>
		/// Sets the count at once but tweens a local copy of from over 0.5 s, so the slider
		/// animates while game logic already sees the final value. The ratio uses the cost in
		/// effect at each update.
		/// </summary>
		public void RageChange(int from, int toValue)
		{
            m_currentCount = toValue;
            DOTween.To(() => from, x => from = x, toValue, 0.5f).OnUpdate(delegate
            {
                float value = (float)from / (float)m_rageCost[m_currentRageIndex];
                value = Mathf.Clamp01(value);
                m_slider.value = value;
                if (toValue > from)
                {
                    m_FillFx.SetActive(true);
                }
            }).OnComplete(delegate
			{
				RefreshText();
                m_FillFx.SetActive(false);
			});
		}

		public bool FetchRageSkill()
		{
			if (m_currentCount >= m_rageCost[m_currentRageIndex])
			{
                RageChange(m_currentCount,0);

				m_used = true;
                if (m_currentRageIndex < m_rageCost.Count - 1)
				{
					m_currentRageIndex++;
					PerformCostChange();
				}

				return true;
			}
			else
			{
				return false;
			}
		}

		public void PerformCostChange()
		{
			RefreshText();
			m_totalText.transform.DOScale(1.2f, 0.5f).SetLoops(2, LoopType.Yoyo);
		}

		private void RefreshText()
		{
			m_totalText.text = string.Format("{0}/{1}", m_currentCount, m_rageCost[m_currentRageIndex]);
		}

		public void RoundEnd()
		{
			m_used = false;
		}

	}
}
