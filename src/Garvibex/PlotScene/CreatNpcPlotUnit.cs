/*
 * Plot step that puts a character or a level land into the plot scene, depending on creatType. For
 * Player, it uses DefaultObject or creates one from model data and makes sure it has a
 * CharacterFSM. Battle characters get a MateController or EnemyController wired into Battlemain.
 * The unit then registers itself with the manager through AddNpc. For Land, it loads the land
 * prefab and applies its lightmap; for BattleLeader, it reuses Battlemain.MateLeader. RunPlot ends
 * with PlotEnd on every path, so the step finishes within the same call.
 */
using PelviRio;
using Garvibex.Battle;

using UnityEngine;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/Creat Npc PlotUnit")]
    public class CreatNpcPlotUnit : PlotUnitBase
    {
        public NpcType creatType;

		public string LandModelName;

        public GameObject DefaultObject;

        public int PlayerId;
        public int ModelId;

        public Vector3 StartPosition;
        public Vector3 StartRotation;

        public bool IsBattlePlayer;
        public int CharacterInfoId;
        public Vector2 PlayerCoordinate;
        public CharacterGroup CharacterGroup;

        /// <summary>
        /// Filled by RunPlot. It stays null when a battle player's character data is missing or its
        /// group is neither Mate nor Enemy.
        /// </summary>
        [HideInInspector]
        public CharacterFSM NpcFSM;
        public CreatNpcPlotUnit()
        {
            
        }

        void Awake()
        {
            Type = PlotMode.CreatNpc;
        }

        public override void RunPlot(int index)
        {
            if (creatType == NpcType.Player)
            {
                // A DefaultObject set in the inspector keeps its own transform. Only a newly
                // created object is moved to StartPosition and StartRotation in world space.
                if (DefaultObject == null)
                {
                    DefaultObject = CreatNpc();
                    if (DefaultObject != null)
                    {
                        DefaultObject.transform.position = StartPosition;
                        DefaultObject.transform.rotation = Quaternion.Euler(StartRotation);
                    }
                }

                if(DefaultObject != null)
				{
					NpcFSM = DefaultObject.GetComponent<CharacterFSM>();
					// A CharacterFSM already on the object is kept, and a component is added only
					// when none exists.
					if (NpcFSM == null) 
					{

						if (IsBattlePlayer && m_Manager.Battlemain != null)
						{
							CharacterData charInfo = CharacterDataManager.Instance.GetData(CharacterInfoId);
							if (charInfo != null)
							{
								// Coordinates are truncated to ints, so (2.7, 1.2) becomes (2, 1).
								// A Mate is stored in Battlemain.MatesMap under that coordinate,
								// while an Enemy becomes Battlemain.Enemy.
								Coordinate coord = new Coordinate((int)PlayerCoordinate.x,(int)PlayerCoordinate.y);
								if(CharacterGroup == CharacterGroup.Mate)
								{
									NpcFSM = DefaultObject.AddComponent <MateController>();
									MateController mc =  (MateController)NpcFSM;
									mc.InitContoller(new MateInfo(charInfo),coord);

									m_Manager.Battlemain.MatesMap[coord] = mc;
								}
								else if(CharacterGroup == CharacterGroup.Enemy)
								{
                                    NpcFSM = DefaultObject.AddComponent<EnemyController>();
                                    EnemyController ec = (EnemyController)NpcFSM;
                                    ec.InitContoller(new EnemyInfo(charInfo));
                                    m_Manager.Battlemain.Enemy = ec;
				                }
							}
						}
						else
						{
							NpcFSM = DefaultObject.AddComponent <CharacterFSM>();
						}
					}

                    // The unit is registered even when NpcFSM is still null.
                    m_Manager.AddNpc(this);
                }
            }
            else if(creatType == NpcType.Land)
            {
                CreatLand();
            }
            else if (creatType == NpcType.BattleLeader)
            {
                if (m_Manager.Battlemain != null)
                {
                    NpcFSM = m_Manager.Battlemain.MateLeader;
                    m_Manager.AddNpc(this);
                }
            }
            PlotEnd();
        }

        private GameObject CreatNpc()
        {
            GameObject returnObj = null;

            // For battle players, ModelId is replaced by the character data's ModelId before the
            // model lookup. If that data is missing, the field's own value is used.
            if (IsBattlePlayer)
            {
                CharacterData charInfo = CharacterDataManager.Instance.GetData(CharacterInfoId);
                if (charInfo != null)
                {
                    ModelId = charInfo.ModelId;
                }
            }

            CharModelData model = CharModelDataManager.Instance.GetData(ModelId);
            if (model != null)
            {
                returnObj = Singleton<AssetManager>.Instance.LoadInstance(model.ModelName);

                if (returnObj != null)
                {
                    // Battle players go under Battlemain when it exists. All other objects go
                    // under the manager's Root.
                    if (IsBattlePlayer && m_Manager.Battlemain != null)
                    {
                        returnObj.transform.SetParent(m_Manager.Battlemain.transform);
                    }
                    else
                    {
                        returnObj.transform.SetParent(m_Manager.Root);
                    }
                }
                else
                {
					GameDebug.Log ("the modelname is null, model name:"+model.ModelName + "|| model id = "+ModelId);
                }
            }
            return returnObj;
        }

        private void CreatLand()
        {
            GameObject LandObject = Singleton<AssetManager>.Instance.LoadInstance(LandModelName);
            if (LandObject != null)
            {
                LandObject.transform.SetParent(m_Manager.Root);
                LandObject.transform.localPosition = Vector3.zero;
                LandObject.transform.localEulerAngles = Vector3.zero;

                // The lightmap is looked up by the land name with _lightMapping appended.
                LightMapUtility.SetLightMap( LandModelName + "_lightMapping");

                // Only in the Battle level with a Battlemain is the land's BattleLevelLandManager
                // attached and initialised. A land without that component is logged as an error.
                if (m_Manager.Battlemain != null && LevelManager.Instance.CurrentLevel == Level.Battle)
                {
                    m_Manager.Battlemain.LevelLandManager = LandObject.GetComponent<BattleLevelLandManager>();
                    if (m_Manager.Battlemain.LevelLandManager != null)
                    {
                        m_Manager.Battlemain.LevelLandManager.InitLand(m_Manager.Battlemain);
                    }
                    else
                    {
                        GameDebug.LogError("Can't find BattleLevelLandManager check LandObject,Name = " + LandModelName);
                    }
                }
            }
            else
            {
                GameDebug.LogError("Can't find LevelLand PrefabName = " + LandModelName);
            }
        }
    }
}
