using UnityEngine;

namespace Garvibex.Core
{
	/// <summary>
	/// 人物表情类型定义
	/// </summary>
	public enum EmotionType {
	    None,
	    Emotion_Click,		
	    Emotion_Choose,			
		Emotion_OnGround,	
	    Emotion_Fall,
	    Emotion_Hint,
	    Emotion_Eliminate,
	    Emotion_Sad,
	    Emotion_Happy
	}
}
