/*
 * Binds one enemy slot of a level view. Init looks up the level's enemy character to fill the
 * avatar, name and strategy text, and caches the level id and the model's attack time for callers
 * to read.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    [Serializable]
    public class EnemyObj
    {
        public AvatarRenderImage Image;
        public Text EnemyName;
        public Text EnemyInfo;

        private int m_LevelDataId;

        private float m_AtkTime;

        public int LevelDataId { get { return m_LevelDataId; } }

        public float AtkTime { get { return m_AtkTime; } }

        public void Init(LevelData leveldata)
        {
            m_LevelDataId = leveldata.Id;

            CharacterData cData = CharacterDataManager.Instance.GetData(leveldata.Enemy);
            if (cData != null)
            {
                Image.Init(new GameCharacterData(cData.Id));
                EnemyName.text = cData.Name;
                EnemyInfo.text = leveldata.LevelStrategy;

                CharModelData modeldata = CharModelDataManager.Instance.GetData(cData.ModelId);
                if(modeldata != null)
                {
                    // If either lookup fails, AtkTime keeps its previous value, which is 0 on a
                    // fresh object.
                    m_AtkTime = modeldata.AttackTime;
                }
            }
        }

        public void Destroy()
        {
            Image.HideRender(true);
        }
    }
}
