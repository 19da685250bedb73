/*
 * Shows an item icon that rises 50 local units while fading out over m_Duration seconds, then
 * despawns its own GameObject.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Garvibex
{
	public class ProperItemEffect : MonoBehaviour 
	{
		/// <summary>
		/// At the default of 0, the move and the fade finish at once.
		/// </summary>
		public float m_Duration = 0.0f;
		
		public void Init()
		{
		}
		
		public void Play(string iconName)
		{
			Image image = GetComponent<Image>();
			image.sprite = SpriteUtility.GetSprite(iconName);
			// Alpha is reset to 1 because the fade leaves the image at 0.
			image.color = new Color(image.color.r,image.color.g,image.color.b,1);
			float yValue = transform.localPosition.y+50;

			Sequence mySeq = DOTween.Sequence();
			
			Sequence tweenSeq = DOTween.Sequence();
			tweenSeq.Insert(0, transform.DOLocalMoveY(yValue, m_Duration));
			tweenSeq.Insert(0, image.DOFade(0, m_Duration));
			
			mySeq.Append(tweenSeq);
			
			mySeq.OnComplete(delegate()
			{
				AssetManager.Instance.DeSpawn(gameObject);
			});
			
			mySeq.Play();
		}
	}
}
