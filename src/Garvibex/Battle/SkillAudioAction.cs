/*
 * Plays one named sound through the AudioManager singleton when the action runs.
 */
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Plays a skill's sound effect.
    /// </summary>
    public class SkillAudioAction : BattleAction
    {
        private string m_AudioName;

        public SkillAudioAction(string audioName)
        {
            m_AudioName = audioName;
        }

        public override void Run()
        {
            // A null or empty name, or no AudioManager instance, means nothing plays.
            if (!string.IsNullOrEmpty(m_AudioName) && Singleton<AudioManager>.Instance != null)
            {
                Singleton<AudioManager>.Instance.Play(m_AudioName);
            }
        }
    }
}
