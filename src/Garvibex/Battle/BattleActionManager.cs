/*
 * Builds and plays the battle presentation. Skill-resolution methods turn a skill, its attacker
 * and its targets into lists of BattleAction objects: damage, heals, buffs and removals are
 * applied to the controllers while the list is built, and the matching animations, particles,
 * numbers and camera moves are queued. RunAction plays a list in order inside a coroutine, and
 * RunSpawnAction starts several lists at once. Character state is not held here but read through
 * m_BattleMain (mates keyed by Coordinate, a single enemy, the cameras), so Init must run before
 * any other call. Helper groups pick targets, compute damage through equipment, leader, crit and
 * reduction rules, project world points into the UI camera for HP bars and damage labels, and swap
 * the skill and show-time cameras.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using DG.Tweening;
using Garvibex.Core;
using Garvibex.UI;

namespace Garvibex.Battle {
	public class BattleActionManager : MonoBehaviour {

		#region constant value

		/// <summary>
		/// Asset name loaded once per character by AddHpShow; the same name also prefixes each HP
		/// object's name.
		/// </summary>
		public const string BattleHpPrefabName = "Battle_HpShow";
		/// <summary>
		/// Text shown by the SkillDamage overload of ShowDamage when the hit is a miss.
		/// </summary>
		private const string m_DodgeString = "Dodge";

		#endregion

		#region public parameter

		/// <summary>
		/// Parent for every HP bar and damage label this class creates; it must be assigned before
		/// characters are instantiated or damage is shown.
		/// </summary>
		public GameObject m_BattleUIPanel;
		/// <summary>
		/// Camera that turns screen points back into UI-space positions, used by every projection
		/// in this class together with the battle or skill camera.
		/// </summary>
		public Camera m_UICamera;

		#endregion
	
		#region public property

		private Camera BattleCamera {
			get { return m_BattleMain.m_3DCamera; }
		}

		private BattleCenterManager CenterManager {
			get { return m_BattleMain.CenterManager; }
		}

		private Dictionary<Coordinate,MateController> MatesMap {
			get { return m_BattleMain.MatesMap; }
		}

		private EnemyController m_Enemy {
			get { return m_BattleMain.Enemy; }
			set { m_BattleMain.Enemy = value; }
		}

		/// <summary>
		/// While a skill camera exists, damage labels project through it so they line up with what
		/// the player sees; after ResetCamera nulls m_SkillCamera this falls back to the main 3D
		/// camera.
		/// </summary>
		public Camera UIBattleCamera {
			get {
				if(m_SkillCamera == null)
					return m_BattleMain.m_3DCamera;
				else
					return m_SkillCamera.GetComponent<Camera>();
			}
		}

		public float SpeActionCameraTime {
			get { return m_SpeActionCameraTime; }
		}

		#endregion

		/// <summary>
		/// Shared battle state (mates, enemy, cameras, timing values); set only by Init and read
		/// through the private properties above.
		/// </summary>
		private BattleMain m_BattleMain;
		/// <summary>
		/// Show-time sequence currently spawned, or null; created by ShowTimeStart or
		/// PlayerShowTimeAction and despawned by ShowTimeEnd.
		/// </summary>
		private ShowTimeManager m_ShowTimeManager;
		/// <summary>
		/// The single skill camera instance; each new one despawns the previous one so at most one
		/// exists.
		/// </summary>
		private GameObject m_SkillCamera;
		/// <summary>
		/// Every HP bar created by AddHpShow, so HideUI can toggle them together; entries are taken
		/// out when their character leaves the battle.
		/// </summary>
		private List<GameObject> m_HpShowUIList = new List<GameObject>();
		private float m_SpeActionCameraTime = 0.5f;

		public void Init(BattleMain manager) {
			m_BattleMain = manager;
		}

		/// <summary>
		/// Forgets the HP bar list without destroying the objects, and stops every coroutine, which
		/// cuts short any action sequence still waiting between steps.
		/// </summary>
		public void Clear() {
			m_HpShowUIList.Clear();
			StopAllCoroutines();
		}

		#region public function

		public void RunAction(List<BattleAction> actionlist) {
			StartCoroutine(RunActionSequence(actionlist));
		}

		/// <summary>
		/// Each action runs at once; the loop only pauses when Duration is positive, so
		/// zero-duration actions in a row all fire in the same frame. Example: durations 0, 0.3, 0
		/// run the first two together, wait 0.3 s, then run the third.
		/// </summary>
		IEnumerator RunActionSequence(List<BattleAction> actionlist) {
			for(int i = 0;i < actionlist.Count;++ i) {
				actionlist[i].Run();
				if(actionlist[i].Duration > 0) {
					yield return new WaitForSeconds (actionlist[i].Duration);
				}
			}
		}

		/// <summary>
		/// A null action is ignored instead of throwing, so callers can pass optional actions
		/// straight through.
		/// </summary>
		public void RunAction(BattleAction action) {
			if(action != null) {
				action.Run();
			}
		}

		/// <summary>
		/// Every action starts in the same frame; none waits for another's Duration.
		/// </summary>
		public void RunSpawnAction(List<BattleAction> actionlist) {
			actionlist.ForEach(s=>{RunAction(s);});
		}

		/// <summary>
		/// Each inner list gets its own coroutine, so the lists play side by side while each one
		/// stays sequential inside; this is how several targets react to one hit at the same time.
		/// </summary>
		public void RunSpawnAction(List<List<BattleAction>> actionSeqList) {
			actionSeqList.ForEach(s=>{RunAction(s);});
		}

		/// <summary>
		/// Instantiate the character to battle scene.
		/// </summary>
		public bool InstantiateCharacter(Coordinate pos, CharacterInfo Info,CharacterGroup group) {
			// Loads the prefab, attaches or reuses the right controller, parents it under this
			// object, creates its HP bar and records it in the battle state; returns false and
			// logs when the prefab is missing or the mate slot is taken.
			bool isSuccess = true;
			GameObject instance = Singleton<AssetManager>.Instance.LoadInstance(Info.PrefabName);
			if (instance != null) {
				// A mate is only placed on a free coordinate; an occupied slot, or any group other
				// than Mate and Enemy, falls through to the else branch that despawns the new
				// instance.
				if(group == CharacterGroup.Mate && !MatesMap.ContainsKey(pos)) {
					MateInfo tInfo = (MateInfo)Info;
					MateController tMate = instance.GetComponent<MateController>();
					// The avatar is initialised only when the controller had to be added, so
					// prefabs that already carry a MateController keep their own avatar setup.
					if(tMate == null) {
						tMate = instance.AddComponent<MateController>();
						tMate.AvatarCon.InitAvatar(tInfo.AvatarInfo);
					}
					instance.transform.SetParent(this.gameObject.transform);
					tMate.InitContoller(tInfo,pos);
					AddHpShow(tMate);
					MatesMap.Add(pos,tMate);
					// The mate is hidden right away; MatesCome shows it again when it runs into
					// its slot.
					tMate.ShowChar(false);
				} else if(group == CharacterGroup.Enemy) {
					EnemyController tEnemy = instance.GetComponent<EnemyController>();
					if(tEnemy == null) {
						tEnemy = instance.AddComponent<EnemyController>();
					}
					instance.transform.SetParent(this.gameObject.transform);
					tEnemy.InitContoller((EnemyInfo)Info);
					AddHpShow(tEnemy);
					// Enemy placement never checks for an existing enemy; the new controller
					// simply replaces m_Enemy.
					m_Enemy = tEnemy;
				} else {
					Singleton<AssetManager>.Instance.DeSpawn(instance);
					GameDebug.LogError("The Coordinate is already had a Character!Coordinate= "+pos);
					isSuccess = false;
				}
			} else {
				GameDebug.LogError ("there don't have this Prefab,Name = "+Info.PrefabName);
				isSuccess = false;
			}
			return isSuccess;
		}

		public void AddHpShow(BattleCharController controller) {
			if (controller != null) {
				GameObject hpUIObject = Singleton<AssetManager>.Instance.LoadInstance(BattleHpPrefabName);
				if(hpUIObject != null) {
					hpUIObject.transform.SetParent( m_BattleUIPanel.transform);
					hpUIObject.transform.localScale = Vector3.one;
					// Starts at local (1000,0,0) inside the UI panel; Init then receives the
					// character's UI anchor and both cameras.
					hpUIObject.transform.localPosition = new Vector3(1000,0,0);
					UICharHpController hpUI = hpUIObject.GetComponent<UICharHpController>();
					hpUI.Init(controller.CharUIPos,BattleCamera,m_UICamera);
					controller.SetUI(hpUI);
					m_HpShowUIList.Add(hpUIObject);
					// Named after the character's prefab, e.g. "Battle_HpShow_" followed by the
					// prefab name.
					hpUIObject.name = string.Format("{0}_{1}",BattleHpPrefabName,controller.CharInfo.PrefabName);
				}
			}
		}

		public void ShowDamage(Transform controller,int damage) {
			if(controller != null) {
				// Label anchor is one unit above the transform; the point goes world → screen
				// through UIBattleCamera, then screen → world through the UI camera, and z is
				// flattened to 0 so it sits on the UI plane.
				Vector3 wordpos = controller.position + new Vector3(0, 1, 0);
				Vector3 viewpos = UIBattleCamera.WorldToScreenPoint(wordpos);
				Vector3 pos = m_UICamera.ScreenToWorldPoint(viewpos);
				GameObject gameobj = Singleton<AssetManager>.Instance.LoadInstance("Battle_DamageShow", m_BattleUIPanel.transform, Vector3.zero, Vector3.zero, Vector3.one * 0.5f);

				if(gameobj != null) {
					gameobj.transform.position = new Vector3(pos.x, pos.y, 0);
					CharacterDamageShow tDamageShow = gameobj.GetComponent<CharacterDamageShow>();
					tDamageShow.Init();
					Text tText = gameobj.GetComponent<Text>();
					tText.text = damage.ToString();
					tText.color = Color.white;
					// Sign picks the font: negative values (damage) use RedFont, zero and positive
					// (heals) use BlueFont.
					if (damage < 0) {
						tText.font = tDamageShow.RedFont;
					} else {
						tText.font = tDamageShow.BlueFont;
					}
				}
			}
		}

		/// <summary>
		/// Queues a label on the character instead of spawning it here: negative values red, zero
		/// and positive blue.
		/// </summary>
		public void ShowDamage(BattleCharController controller,int damage) {
			if(controller != null) {
				DamageShow damageshow = new DamageShow();
				damageshow.text = damage.ToString();
				if (damage < 0)
					damageshow.color = Color.red;
				else
					damageshow.color = Color.blue;
				controller.AddDamageShow(damageshow);
			}
		}

		public void ShowDamage(BattleCharController controller,SkillDamage damage) {
			if(controller != null) {
				DamageShow damageshow = new DamageShow();
				// Flags are checked in a fixed priority: miss, then resist, then crit, then
				// reduction, then a plain number; only the first match sets the text.
				if(damage.IsMiss) {
					damageshow.text = m_DodgeString;
					damageshow.color = Color.blue;
				} else if(damage.IsResist) {
					damageshow.text = "Resist!\n" + damage.Value;
					damageshow.color = Color.gray;
				} else if(damage.IsCrit) {
					damageshow.text = GameUtility.GetString(StringType.BattleText_Cirt) + "\n" + damage.Value;
					damageshow.color = Color.red;
				} else if(damage.IsReduction) {
					damageshow.text = "Defend!\n" + damage.Value;
					damageshow.color = Color.gray;
				}
				else {
					damageshow.text = damage.Value.ToString();
					damageshow.color = Color.red;
				}
				// Overrides every branch above: any positive value, such as a heal, is always
				// shown in blue.
				if(damage.Value > 0)
					damageshow.color = Color.blue;
				controller.AddDamageShow(damageshow);
			}
		}

		public void CharacterHpChange(List<BattleMovePlayer> player, int value) {
			for (int i = 0; i < player.Count; ++i) {
				if (player[i] != null) {
					CharacterHpChange(player[i], value);
				}
			}
		}

		/// <summary>
		/// Positive values heal and show the amount GetHeal actually applied; zero or negative
		/// values go through the target's reduction and buffs before being applied.
		/// </summary>
		public void CharacterHpChange(BattleMovePlayer player, int value) {
			BattleCharController tMover = player.Controller;
			if (value > 0) {
				ShowDamage(tMover.transform,tMover.GetHeal(value));
				tMover.UpdateHp();
			} else {
				// The negative input is flipped to a positive SkillDamage, fixed, and comes back
				// negative again. Example: value -50 with a 30% reduction gives 50*70*0.01 = 35,
				// returned as -35; GetDamage receives 35 and the label shows -35 in the red font.
				value = FixDamageWithHiter(new SkillDamage(-value,false),tMover).Value;
				tMover.GetDamage(-value);
				tMover.UpdateHp();
				ShowDamage(tMover.transform,value);
				tMover.TriggerHit();
				// A lethal hit takes the character off the map and triggers the death animation
				// through PlayerDead.
				if (tMover.IsTriggerDead()) {
					PlayerDead(tMover);
				}
			}
		}

		public void BattlePlayerComeBattle(float time,Callback callback) {
			MatesCome(time, callback);
		}

		/// <summary>
		/// Every mate is shown, placed 5 units along -x from its slot, turned to face the slot at
		/// its own height, and tweened into position and rotation over the given time.
		/// </summary>
		public void MatesCome(float time,Callback callback) {
			float tTime = time;
			foreach (var pair in MatesMap) {
				pair.Value.ShowChar(true);

				Transform tTransform = CenterManager.GetCharacterWorldPosByCoordinate(pair.Key,CharacterGroup.Mate);
				pair.Value.transform.position = tTransform.position - new Vector3(5f,0 ,0);

				Vector3 tPos = new Vector3(tTransform.position.x,pair.Value.transform.position.y,tTransform.position.z);
				pair.Value.transform.LookAt(tPos);
				pair.Value.TriggerRun();

				pair.Value.transform.DOMove(tTransform.position, tTime);
				pair.Value.transform.DORotate(tTransform.eulerAngles, tTime);
			}

			// One timer for the whole group; it fires after the same duration the tweens use, so
			// all mates arrive before MatesComeEnd runs.
			Singleton<UnityTimer>.Instance.StartTimer(tTime,()=>{MatesComeEnd(callback);});
		}

		/// <summary>
		/// Switches every mate to idle, then flags the group move as finished on BattleMain before
		/// the callback, so the callback already sees IsGroupMoveEnd true.
		/// </summary>
		void MatesComeEnd(Callback callback) {
			foreach (var pair in MatesMap) {
				pair.Value.TriggerIdle();
			}
			m_BattleMain.IsGroupMoveEnd = true;
			if(callback != null) {
				callback();
			}
		}

		/// <summary>
		/// The enemy always goes to the slot for a default Coordinate; its end callback waits 0.2 s
		/// longer than the tween itself.
		/// </summary>
		public void EnemiesCome(float time,Callback callback) {
			float tTime = time;
			Transform tTransform = CenterManager.GetCharacterWorldPosByCoordinate(new Coordinate(),CharacterGroup.Enemy);

			m_Enemy.TriggerRun();
			m_Enemy.transform.DOMove(tTransform.position, tTime);
			m_Enemy.transform.DORotate(tTransform.eulerAngles, tTime);
			Singleton<UnityTimer>.Instance.StartTimer(tTime + 0.2f,()=>{EnemiesComeEnd(callback);});
		}

		void EnemiesComeEnd(Callback callback) {
			m_Enemy.TriggerIdle();
			if(callback != null)
				callback();
		}

		/// <summary>
		/// Brings a hidden enemy back into its battle position.
		/// </summary>
		public void EnemiesComeFromBack(float time) {
			// Only an inactive enemy is moved: it starts 8 units along +x from its current
			// position and runs into its slot. An enemy that is already active stays where it is.
			if(!m_Enemy.gameObject.activeSelf) {
				Transform tTransform = CenterManager.GetCharacterWorldPosByCoordinate(new Coordinate(),CharacterGroup.Enemy);
				m_Enemy.transform.position += new Vector3 (8, 0, 0);
				m_Enemy.gameObject.SetActive(true);
				m_Enemy.TriggerRun();
				m_Enemy.transform.DOMove(tTransform.position, time);
				m_Enemy.transform.DORotate(tTransform.eulerAngles, time);
			}
			// Scheduled whether or not the enemy was moved, so an active enemy is also set back to
			// idle after the given time.
			Singleton<UnityTimer>.Instance.StartTimer(time,()=>{m_Enemy.TriggerIdle();});
		}

		public void CameraShakeAction(float time) {
			if (time > 0) {
				// Shakes the main 3D camera with strength 0.2 and vibrato 10; a zero or negative
				// time only logs.
				BattleCamera.transform.DOShakePosition (time ,0.2f,10);
			} else {
				GameDebug.Log("the cameraShake time error!,time:"+time);
			}
		}

		/// <summary>
		/// Damage is applied to every target while the list is built, so later death checks here
		/// and in HitPlayerDoAction already see the new HP. The list is ordered: area effect, all
		/// targets' hit reactions in parallel, the skill's own passive, normal-attack passives,
		/// attack passives, then each target's be-hit passives or removal.
		/// </summary>
		public List<BattleAction> DamageSkillAction(SkillDamage damageValue,BattleMovePlayer player,List<BattleMovePlayer> targetMap,SkillData skilldata,bool isNormalAtk) {
			List<BattleAction> ActionList = new List<BattleAction>();
			if (targetMap.Count > 0) {
				if (skilldata.SkillAction.AoeParticle != 0) {
					ActionList.Add(new BattleEffectAction(this, CenterManager.GetOppGroupSpeObjectPos(player.Controller.CharGroup), skilldata.SkillAction.AoeParticle, skilldata.SkillAction.AoeTime));
				}

				List<List<BattleAction>> mutilHitTarget = new List<List<BattleAction>>();
				foreach (BattleMovePlayer tMover in targetMap) {
					List<BattleAction> tActionList = new List<BattleAction>();
					BattleCharController tMoverController = tMover.Controller;
					// The shared damage is fixed per target, so each target's reduction and buffs
					// give its own negative value.
					SkillDamage tDamge = FixDamageWithHiter(damageValue,tMoverController);
					// FixDamageWithHiter returns a negative number, so negating it passes a
					// positive amount to GetDamage.
					tMoverController.GetDamage(-tDamge.Value);
					tActionList.AddRange(HitPlayerDoAction(player,tMover,skilldata,tDamge));
					mutilHitTarget.Add(tActionList);
				}
				ActionList.Add(new SpawnAction(this, mutilHitTarget));

				ActionList.AddRange(SkillPassiveAction(player, targetMap, skilldata.PassiveSkill, damageValue.Value));
				// Normal-attack passives only add to the generic attack passives below; both sets
				// can fire on the same hit.
				if(isNormalAtk && player != null) {
					List<int> tList = player.Controller.FindIfPassiveSkillUse(SkillTriggerType.NormalAtk);
					ActionList.AddRange(SkillPassiveAction(player,targetMap,tList,damageValue.Value));
				}
				List<int> tList2 = player.Controller.FindIfPassiveSkillUse(SkillTriggerType.Atk);
				ActionList.AddRange(SkillPassiveAction(player,targetMap,tList2,damageValue.Value));

				foreach (BattleMovePlayer tMover in targetMap) {
					// Living targets may answer with their be-hit passives, placed after a delay
					// equal to their hit animation time; a dead target is removed from the map
					// right away instead.
					if(!tMover.Controller.IsTriggerDead()) {
						List<int> tBehitSkillIdDataList = tMover.Controller.FindIfPassiveSkillUse(SkillTriggerType.BeHit);
						if(tBehitSkillIdDataList.Count > 0) {
							List<BattleAction> tSkillActions = SkillPassiveAction(tMover,player,tBehitSkillIdDataList,damageValue.Value);
							if(tSkillActions.Count > 0) {
								float tTime = tMover.Controller.CharInfo.GetActionTime(CharActionType.Hit);
								ActionList.Add(new DelayTimeAction(tTime));
								ActionList.AddRange(tSkillActions);
							}
						}
						// A melee attack (which sets IsMoved in AtkPlayerAction) ends with an idle
						// action for the target.
						if(tMover.IsMoved) {
							ActionList.Add(new CharAction(tMover.Controller, CharActionType.Idle));
						}
					}
					else {
						RemoveCharacterInMap(tMover.Pos,tMover.Controller.CharGroup);
					}
				}
			}
			return ActionList;
		}

		/// <summary>
		/// Buffs are added to the target controllers while the list is built; the returned actions
		/// only show effects and refresh buff icons. Dead targets and a missing buff record add
		/// nothing.
		/// </summary>
		public List<BattleAction> BuffSkillAction(BattleMovePlayer player,List<BattleMovePlayer> targetMap,SkillData skilldata,bool isNormalAtk,bool needRefrshEffect) {
			List<BattleAction> actionlist = new List<BattleAction>();
			if (targetMap.Count > 0) {
				if (skilldata.SkillAction.AoeParticle != 0) {
					actionlist.Add(new BattleEffectAction(this, CenterManager.GetOppGroupSpeObjectPos(player.Controller.CharGroup), skilldata.SkillAction.AoeParticle, skilldata.SkillAction.AoeTime));
				}
				List<List<BattleAction>> mutilHitTarget = new List<List<BattleAction>>();
				foreach (BattleMovePlayer tMover in targetMap) {
					if(!tMover.Controller.IsTriggerDead()) {
						BattleBuffData tData = BattleBuffDataManager.Instance.GetData(skilldata.TypeArg1);
						if (tData != null) {
							List<BattleAction> tOneAction = new List<BattleAction>();
							int tValue = tData.GetBuffValue(new DamageOperationArg(player.Controller,tMover.Controller,0));
							// A debuff against a target holding an UnDamage buff is not applied;
							// instead the target's be-hit buffs run and its UnDamage buff is
							// consumed.
							if(tData.IsDebuff(tValue) && tMover.Controller.IsHaveBuffByType(BattleBuffType.UnDamage)) {
								List<BuffUseInfo> tbuffList = tMover.Controller.FindBuffCheck(BuffCheckTime.BeHit);
								tOneAction.Add(new CharBuffAction(tMover.Controller,tbuffList));
								tOneAction.Add(new CharUseBuff(tMover.Controller,BattleBuffType.UnDamage));
							} else {
								BuffEffect tEffect = new BuffEffect();
								if(tData != null) {
									ParticleData tDataPre = ParticleDataManager.Instance.GetSafeData(tData.EffectId);
									// An effect object already running on the target under the
									// same particle name is reused; a new one is loaded inactive
									// only when none exists, and an action is queued to show it.
									tEffect = tMover.Controller.FindEffectUsed(tDataPre.ParticleName);
									if(tEffect == null) {
										GameObject tempgameobject = Singleton<AssetManager>.Instance.LoadInstance(tDataPre.ParticleName);
										if(tempgameobject != null) {
											tempgameobject.SetActive(false);
											tEffect = new BuffEffect();
											tEffect.EffectObject = tempgameobject;
											tEffect.EffectName = tDataPre.ParticleName;
											tOneAction.Add(new BuffEffectShowAction(tMover.Controller,tempgameobject));
										}
									}
								}
								BuffUseInfo tCurrentBuffInfo = new BuffUseInfo(player,tData,tEffect,tValue);
								tMover.Controller.AddBuff(tCurrentBuffInfo);
								// Refreshing the buff display is optional; BurstAction passes
								// false here.
								if(needRefrshEffect) {
									tOneAction.Add(new CharRefreshBuffShowAction(tMover.Controller));
								}
							}
							mutilHitTarget.Add(tOneAction);
						}
					}
				}
				actionlist.Add(new SpawnAction(this, mutilHitTarget));
				actionlist.AddRange(SkillPassiveAction(player, targetMap, skilldata.PassiveSkill, 0));
			}
			return actionlist;
		}

		/// <summary>
		/// GetHeal is applied while the list is built and returns the amount actually healed, which
		/// is what the number and HP bar show. Each target's list ends with a wait equal to the
		/// attacker's attack end time so the parallel lists last as long as the cast.
		/// </summary>
		public List<BattleAction> HealSkillAction(SkillDamage healValue,BattleMovePlayer player,List<BattleMovePlayer> targetMap,SkillData skilldata,bool isNormalAtk) {
			List<BattleAction> ActionList = new List<BattleAction>();
			if (targetMap.Count > 0) {
				if (skilldata.SkillAction.AoeParticle != 0) {
					ActionList.Add(new BattleEffectAction(this, CenterManager.GetOppGroupSpeObjectPos(player.Controller.CharGroup), skilldata.SkillAction.AoeParticle, skilldata.SkillAction.AoeTime));
				}
				List<List<BattleAction>> mutilHitTarget = new List<List<BattleAction>>();
				for (int i = 0; i < targetMap.Count; ++i) {
					List<BattleAction> tActionList = new List<BattleAction>();
					BattleMovePlayer tHiter = targetMap[i];
					int tHealVale = tHiter.Controller.GetHeal(healValue.Value);
					tActionList.Add(new ShowDamageAction(this, tHiter.Controller, tHealVale, 0));
					tActionList.Add(new CharHpChangeShowAction(tHiter.Controller, tHealVale));
					if (skilldata.SkillAction.HiterParticle != 0) {
						tActionList.Add(new CharEffectAction(tHiter.Controller, skilldata.SkillAction.HiterParticle, skilldata.SkillAction.PreSpaceTime));
					}
					tActionList.Add(new DelayTimeAction(player.Controller.CharInfo.GetEndTime(skilldata.SkillAction.AtkAction)));
					mutilHitTarget.Add(tActionList);
				}
				ActionList.Add(new SpawnAction(this, mutilHitTarget));
				ActionList.AddRange(SkillPassiveAction(player, targetMap, skilldata.PassiveSkill, healValue.Value));
				if(player != null) {
					// Heal-triggered passives of the caster come after the skill's own passive.
					List<int> tList = player.Controller.FindIfPassiveSkillUse(SkillTriggerType.Heal);
					ActionList.AddRange(SkillPassiveAction(player,targetMap,tList,healValue.Value));
				}
			}
			return ActionList;
		}

		/// <summary>
		/// The block skill itself is only a deferred call to SendBlockSkillToPan. When no passive
		/// follows, a mate attacker adds a wait of its attack end time so the sequence does not
		/// finish early; enemies get no wait.
		/// </summary>
		public List<BattleAction> BlockSkillAction(BattleMovePlayer player,List<BattleMovePlayer> targetMap,SkillData skilldata,bool isNormalAtk) {
			List<BattleAction> ActionList = new List<BattleAction>();
			SendToPanArg tArg = new SendToPanArg();
			tArg.Atker = player;
			tArg.TargetMap = targetMap;
			tArg.Skilldata = skilldata;
			tArg.IsSheilded = false;
			ActionList.Add(new CallFuncAction(SendBlockSkillToPan,tArg));
			
			List<BattleAction> tPassiveActionList = SkillPassiveAction(player, targetMap, skilldata.PassiveSkill, 0);
			if(tPassiveActionList.Count == 0) {
				if(player.Controller.CharGroup == CharacterGroup.Mate) {
					ActionList.Add(new DelayTimeAction(player.Controller.CharInfo.GetEndTime(CharActionType.Attack)));
				}
			} else {
				ActionList.AddRange(tPassiveActionList);
			}
			return ActionList;
		}

		/// <summary>
		/// Joint attack: the caster plus allies picked by the range whose id is TypeArg1 each
		/// strike with their own normal skill at once. Nothing is produced unless TypeArg2 is 1 and
		/// the caster's normal skill finds at least one target.
		/// </summary>
		public List<BattleAction> TogetherAtkAction(BattleMovePlayer player,List<BattleMovePlayer> targetMap,SkillData skilldata,bool isNormalAtk) {
			List<BattleAction> ActionList = new List<BattleAction>();
			List<List<BattleAction>> mutilHitTarget = new List<List<BattleAction>>();
			List<BattleMovePlayer> tTarget = new List<BattleMovePlayer>();
			tTarget.Add(player);
			if(skilldata.TypeArg1 != 0) {
				SkillRangeData tRange = SkillRangeDataManager.Instance.GetSafeData(skilldata.TypeArg1);
				tTarget.AddRange(FindSimpleActionTarget(player,tRange,false));
			}

			if(skilldata.TypeArg2 == 1) {
				SkillData tNormalSkill = SkillDataManager.Instance.GetSafeData(player.Controller.CharInfo.NormalSkill);
				List<BattleMovePlayer> tMainPlayer = FindActionTarget(player,tNormalSkill);
				if(tMainPlayer.Count > 0) {
					for (int i = 0; i < tTarget.Count; ++ i) {
						BattleMovePlayer ttarget = tTarget[i];
						List<BattleAction> tList = new List<BattleAction>();
						SkillData tData = SkillDataManager.Instance.GetSafeData(ttarget.Controller.CharInfo.NormalSkill);
						List<BattleMovePlayer> tList2 = new List<BattleMovePlayer>();
						// Single-target opposite-side skills are forced onto the caster's main
						// target, so every participant hits the same foe; other ranges pick their
						// own targets.
						if(tData.Range.IsOppositeSide) {
							switch(tData.Range.Type) {
							case SkillRangeType.Single:
								tList2.Add(tMainPlayer[0]);
								break;
							default :
								tList2 = FindActionTarget(ttarget,tData);
								break;
							}
						} else {
							tList2 = FindActionTarget(ttarget,tData);
						}
						// The main target is always included; a match counts by coordinate and
						// group, so a duplicate is not added.
						if(!IsPlayerExists(tList2,tMainPlayer[0])) {
							tList2.Add(tMainPlayer[0]);
						}
						// Each participant's damage counts blocks and is treated as a normal
						// attack; m_BattleMain.SkillAction builds the resulting actions.
						SkillDamage tDamage = GetSkillDamage(tData, ttarget, null, 0,true,true);
						tList.AddRange(m_BattleMain.SkillAction(tDamage,ttarget,tList2,tData,true));
						mutilHitTarget.Add(tList);
					}
					ActionList.Add(new SpawnAction(this, mutilHitTarget));
				}
			}

			return ActionList;
		}

		/// <summary>
		/// Debuffs are cleared while the list is built; the returned objects are destroyed only
		/// when the queued action runs. The skill's passive is added even when there are no
		/// targets.
		/// </summary>
		public List<BattleAction> DeBuffClearSkillAction(BattleMovePlayer player, List<BattleMovePlayer> targetMap, SkillData skilldata) {
			List<BattleAction> ActionList = new List<BattleAction>();
			if (targetMap.Count > 0) {
				if (skilldata.SkillAction.AoeParticle != 0) {
					ActionList.Add(new BattleEffectAction(this, CenterManager.GetOppGroupSpeObjectPos(player.Controller.CharGroup), skilldata.SkillAction.AoeParticle, skilldata.SkillAction.AoeTime));
				}

				List<List<BattleAction>> mutilHitTarget = new List<List<BattleAction>>();
				for (int i = 0; i < targetMap.Count; ++i) {
					List<BattleAction> tActionList = new List<BattleAction>();
					BattleCharController tMover = targetMap[i].Controller;

					if (skilldata.SkillAction.HiterParticle != 0) {
						tActionList.Add(new CharEffectAction(tMover, skilldata.SkillAction.HiterParticle, skilldata.SkillAction.PreSpaceTime));
					}
					List<GameObject> tList = tMover.ClearAllDeBuff();
					if(tList.Count > 0) {
						tActionList.Add(new DestroyGameObjectAction(tList));
					}
					tActionList.Add(new CharRefreshBuffShowAction(tMover));
					mutilHitTarget.Add(tActionList);
				}
				ActionList.Add(new SpawnAction(this, mutilHitTarget));
			}
			ActionList.AddRange(SkillPassiveAction(player, targetMap, skilldata.PassiveSkill, 0));
			return ActionList;
		}

		/// <summary>
		/// The target's screen-space position is captured now, so the effect starts where the mate
		/// stood when the list was built.
		/// </summary>
		public List<BattleAction> ChangeGameThingSkillAction(BattleMovePlayer player,SkillData skilldata) {
			List<BattleAction> ActionList = new List<BattleAction>();
			Vector3 tmatepos = GetMateWorldPos(player.Controller);
			AddType tAddtype = AddType.None;
			int tAddValue = 0;
			// Under a move limit TypeArg2 is added as moves; under a time limit it is multiplied
			// by 5, e.g. TypeArg2 = 3 gives 15. Any other limit plays the effect with AddType.None
			// and 0.
			if(m_BattleMain.BattleLimit == LimitType.move) {
				tAddtype = AddType.Move;
				tAddValue = skilldata.TypeArg2;
			} else if(m_BattleMain.BattleLimit == LimitType.time) {
				tAddtype = AddType.Time;
				tAddValue = skilldata.TypeArg2 * 5;
			}
			ActionList.Add(new CallFuncAction(()=>{
				m_BattleMain.m_PanManager.FXManager.PlayAddTimeOrMoveFx(tAddtype,tAddValue,tmatepos);
			}));
			ActionList.Add(new DelayTimeAction(0.5f));
			return ActionList;
		}

		/// <summary>
		/// The shield is created in BattleMain immediately; the queued action only shows it.
		/// Passives get an empty target list, so opposite-side active passives find nobody.
		/// </summary>
		public List<BattleAction> ShieldSkillAction(BattleMovePlayer player,SkillData data) {
			List<BattleAction> tactionlist = new List<BattleAction>();
			m_BattleMain.CreatShield(data,player.Controller.CharGroup);

			tactionlist.Add(new CreatShieldAction(this,player.Controller.CharGroup));
			tactionlist.AddRange(SkillPassiveAction(player, new List<BattleMovePlayer>(), data.PassiveSkill, 0));

			return tactionlist;
		}

		public List<BattleAction> ShieldDamageAction(ShieldObject obj) {
			return new List<BattleAction>() {new UseShieldAction(obj,null,true)};
		}

		/// <summary>
		/// Same flow as BlockSkillAction but marks the skill as shielded for the event, waits 0.5
		/// s, then uses the given shield before passives or the closing wait.
		/// </summary>
		public List<BattleAction> ShieldBlockSkillAction(BattleMovePlayer player,List<BattleMovePlayer> targetMap,SkillData skilldata,bool isNormalAtk,ShieldObject obj) {
			List<BattleAction> tactionlist = new List<BattleAction>();
			SendToPanArg tArg = new SendToPanArg();
			tArg.Atker = player;
			tArg.TargetMap = targetMap;
			tArg.Skilldata = skilldata;
			tArg.IsSheilded = true;
			tactionlist.Add(new CallFuncAction(SendBlockSkillToPan,tArg));
			tactionlist.Add(new DelayTimeAction(0.5f));
			tactionlist.Add(new UseShieldAction(obj,null,false));

			List<BattleAction> tPassiveActionList = SkillPassiveAction(player, targetMap, skilldata.PassiveSkill, 0);
			if(tPassiveActionList.Count == 0) {
				if(player.Controller.CharGroup == CharacterGroup.Mate) {
					tactionlist.Add(new DelayTimeAction(player.Controller.CharInfo.GetEndTime(CharActionType.Attack)));
				}
			} else {
				tactionlist.AddRange(tPassiveActionList);
			}
			return tactionlist;
		}
		#endregion

		#region skill action
		/// <summary>
		/// Processes the skill passive.
		/// </summary>
		/// <returns>The skill passive.</returns>
		/// <param name="atker">Atker.</param>
		/// <param name="hiter">Hiter.</param>
		/// <param name="skillid">Skillid.</param>
		public List<BattleAction> SkillPassiveAction(BattleMovePlayer atker,BattleMovePlayer hiter,List<int> skillid,int currentdamage) {
			// Each passive rolls its trigger percent once. Active-range passives aimed at the
			// opposite side hit the given hiter, same-side ones the attacker; other ranges, or a
			// null hiter, fall back to normal target search.
			List<BattleAction> ActionList = new List<BattleAction>();
			for(int i = 0;i < skillid.Count;++ i) {
				SkillData tData = SkillDataManager.Instance.GetSafeData(skillid[i]);
				if(MathUtility.IsRandomSuccess(tData.TriggerPercent)) {
					List<BattleMovePlayer> tList = new List<BattleMovePlayer>();
					if(tData.Range.Type == SkillRangeType.Active && hiter != null) {
						if(tData.Range.IsOppositeSide) {
							tList.Add(hiter);
						}
						else {
							tList.Add(atker);
						}
					} else {
						tList = FindActionTarget(atker,tData);
					}
					SkillDamage tDamage = GetSkillDamage(tData,atker,null,currentdamage,false,true);
					ActionList.AddRange(m_BattleMain.SkillAction(tDamage,atker,tList,tData,false));
				}
			}
			return ActionList;
		}

		/// <summary>
		/// For each passive the trigger percent is rolled once per hiter, and only opposite-side
		/// active passives use that filtered list. Same-side active passives always go to the
		/// attacker and other ranges search normally, so for them the rolls have no effect.
		/// </summary>
		List<BattleAction> SkillPassiveAction(BattleMovePlayer atker,List<BattleMovePlayer> hiter,List<int> skillid,int currentdamage) {
			List<BattleAction> ActionList = new List<BattleAction>();
			for(int i = 0;i < skillid.Count;++ i) {
				SkillData tData = SkillDataManager.Instance.GetSafeData(skillid[i]);
				List<BattleMovePlayer> hittemp = new List<BattleMovePlayer>();
				for(int j = 0;j < hiter.Count;++ j) {
					if(MathUtility.IsRandomSuccess(tData.TriggerPercent)) {
						hittemp.Add(hiter[j]);
					}
				}
				List<BattleMovePlayer> tList = new List<BattleMovePlayer>();
				if(tData.Range.Type == SkillRangeType.Active && hiter != null) {
					if(tData.Range.IsOppositeSide) {
						tList.AddRange(hittemp);
					}
					else {
						tList.Add(atker);
					}
				} else {
					tList = FindActionTarget(atker,tData);
				}

				SkillDamage tDamage = GetSkillDamage(tData,atker,null,currentdamage,false,true);
				ActionList.AddRange(m_BattleMain.SkillAction(tDamage,atker,tList,tData,false));
			}
			return ActionList;
		}

		/// <summary>
		/// Handles a single passive id, where 0 means none; the target rules match the list
		/// overload above.
		/// </summary>
		List<BattleAction> SkillPassiveAction(BattleMovePlayer atker,List<BattleMovePlayer> hiter,int skillid,int currentdamage) {
			List<BattleAction> ActionList = new List<BattleAction>();
			if(skillid != 0) {
				SkillData tData = SkillDataManager.Instance.GetSafeData(skillid);
				List<BattleMovePlayer> hittemp = new List<BattleMovePlayer>();
				for(int j = 0;j < hiter.Count;++ j) {
					if(MathUtility.IsRandomSuccess(tData.TriggerPercent)) {
						hittemp.Add(hiter[j]);
					}
				}
				List<BattleMovePlayer> tList = new List<BattleMovePlayer>();
				if(tData.Range.Type == SkillRangeType.Active && hiter != null) {
					if(tData.Range.IsOppositeSide) {
						tList.AddRange(hittemp);
					}
					else {
						tList.Add(atker);
					}
				} else {
					tList = FindActionTarget(atker,tData);
				}

				SkillDamage tDamage = GetSkillDamage(tData,atker,null,currentdamage,false,true);
				ActionList.AddRange(m_BattleMain.SkillAction(tDamage,atker,tList,tData,false));
			}
			return ActionList;
		}

		/// <summary>
		/// Called through CallFuncAction when the sequence reaches it, not when the list is built.
		/// The start point is the attacker, or an enemy's weapon point when one exists, projected
		/// into UI space for the skill event.
		/// </summary>
		public void SendBlockSkillToPan(object skillarg) {
			SendToPanArg tArg = (SendToPanArg)skillarg;
			BattleMovePlayer tplayer = tArg.Atker;
			List<BattleMovePlayer> targetMap = tArg.TargetMap;
			SkillData skilldata = tArg.Skilldata;

			SkillToPanEventArg tEvent = new SkillToPanEventArg();
			Vector3 w3DPos = tplayer.Controller.transform.position;
			if(tplayer.Controller.CharGroup == CharacterGroup.Enemy && tplayer.Controller.CharWeaponPos != null) {
				w3DPos = tplayer.Controller.CharWeaponPos.transform.position;
			}
			Vector3 wStartPos = BattleCamera.WorldToScreenPoint(w3DPos);
			wStartPos = m_UICamera.ScreenToWorldPoint (wStartPos);
			tEvent.Info = new PuzzleSkillInfo(skilldata.Id,tplayer.Controller,wStartPos);
			List<BattleCharController> targets = new List<BattleCharController>();
			for(int i = 0;i < targetMap.Count;++ i) {
				targets.Add(targetMap[i].Controller);
			}
			tEvent.Target = targets;
			tEvent.IsInExchangeSkillBuff = tplayer.Controller.IsHaveBuffByType(BattleBuffType.ExChangeSkill);
			tEvent.IsSkillBeSheilded = tArg.IsSheilded;
			Singleton<EventSystem>.Instance.FireSkillTOPanEvent(this, tEvent);
			// Raises BattleMain's enemy block time to at least 0.4 s; a larger value already
			// stored is kept.
			float tEnemyBlockTime = 0.4f;
			if(m_BattleMain.EnemyBlockSkillTime < tEnemyBlockTime)
				m_BattleMain.EnemyBlockSkillTime = tEnemyBlockTime;
		}

		/// <summary>
		/// One buff action per BuffUseInfo, all on the same character.
		/// </summary>
		public List<BattleAction> BuffAction(BattleMovePlayer player,List<BuffUseInfo> info) {
			List<BattleAction> ActionList = new List<BattleAction>();
			for(int i = 0;i < info.Count;++ i) {
				ActionList.Add(new CharBuffAction(player.Controller,info[i]));
			}
			return ActionList;
		}

		/// <summary>
		/// Applies the buff skill with this fixed id to the player alone, without refreshing the
		/// buff display, then plays a show-time with the Burst animation. Nothing is returned when
		/// the skill data is missing.
		/// </summary>
		public List<BattleAction> BurstAction(BattleMovePlayer player) {
			List<BattleAction> tActionList = new List<BattleAction>();
			List<BattleMovePlayer> tTargetMap = new List<BattleMovePlayer>();
			SkillData tData = SkillDataManager.Instance.GetData(10004);
			if(tData != null) {
				tTargetMap.Add(player);
				tActionList.AddRange(BuffSkillAction(player, tTargetMap, tData, false, false));
				CharAction tAction = new CharAction(player.Controller, CharActionType.Burst);
				tActionList.Add(new PlayerShowTimeAction(this, player, tAction));
			}
			return tActionList;
		}
		#endregion


		#region skill chupan action

		/// <summary>
		/// Takes object parameters so it can be used as a deferred callback; the arguments must be
		/// a Transform and a boxed int or the casts throw.
		/// </summary>
		public void BattleEffectShow(object trans,object effectid) {
			Transform _trans = (Transform)trans;
			int _effectid = (int)effectid;
			ParticleFactory.CreatParticle(_effectid,null,_trans.position,_trans.eulerAngles,true);
		}

		/// <summary>
		/// Builds the attacker's side of a skill: sound, optional pre-phase, follow camera, run-up
		/// for melee, attack animation and particle, and a projectile for ranged skills with a
		/// target.
		/// </summary>
		public List<BattleAction> AtkPlayerAction(BattleMovePlayer player,BattleMovePlayer mainTarget,SkillData skilldata) {
			List<BattleAction> ActionList = new List<BattleAction>();
			ActionList.Add(new SkillAudioAction(skilldata.SkillAudio));
			SkillActionData tSkillAction = skilldata.SkillAction;
			if (tSkillAction.PreAction != CharActionType.Null || tSkillAction.PreParticle != 0) {
				// A non-negative PreSpaceTime is given to the particle action and the pre action
				// uses its default timing; a negative value is passed to the pre action instead,
				// and the particle uses its data's run time.
				if (tSkillAction.PreSpaceTime >= 0) {
					if (tSkillAction.PreParticle != 0) {
						ActionList.Add(new CharEffectAction(player.Controller, tSkillAction.PreParticle, tSkillAction.PreSpaceTime));
					}
					if (tSkillAction.PreAction != CharActionType.Null) {
						ActionList.Add(new CharAction(player.Controller, tSkillAction.PreAction));
					}
				} else {
					if (tSkillAction.PreAction != CharActionType.Null) {
						ActionList.Add(new CharAction(tSkillAction.PreSpaceTime, player.Controller, tSkillAction.PreAction));
					}
					if (tSkillAction.PreParticle != 0) {
						float runTime = ParticleDataManager.Instance.GetSafeData(tSkillAction.PreParticle).RunTime;
						ActionList.Add(new CharEffectAction(player.Controller, tSkillAction.PreParticle, runTime));
					}
				}
			}
			ActionList.Add(new CallFuncAction(SkillFollowCamera,player,skilldata.Id));
			if (skilldata.SkillAction.IsMelee && mainTarget != null) {
				CharActionType tRunType = CharActionType.Run;
				// Mates using a skill attack run with HeavyRun; everything else uses Run.
				if (player.AtkType == CoreAttackType.Skill && player.Controller.CharGroup == CharacterGroup.Mate) {
					tRunType = CharActionType.HeavyRun;
				}
				ActionList.Add(new CharMoveAction(this, player.Controller, mainTarget.Controller, m_BattleMain.m_CharMoveTime, m_BattleMain.m_CharMoveTime * 0.5f, tRunType));
				// Flags the attacker as moved, so DamageSkillAction later adds an idle action for
				// the target.
				player.IsMoved = true;
			}
			if (tSkillAction.AtkAction != CharActionType.Null) {
				// The attack animation is given the character's pre time for that animation.
				ActionList.Add(new CharAction(player.Controller.CharInfo.GetPreTime (tSkillAction.AtkAction), player.Controller, tSkillAction.AtkAction));
			}
			if (tSkillAction.AtkParticle != 0) {
				// The attack particle comes from the weapon point when the character has one,
				// otherwise from the character.
				if (player.Controller.CharWeaponPos != null) {
					ActionList.Add(new CharWeaponEffectAction(player.Controller, tSkillAction.AtkParticle, 0));
				} else {
					ActionList.Add(new CharEffectAction(player.Controller, tSkillAction.AtkParticle, 0));
				}
			}

			if (!skilldata.SkillAction.IsMelee && mainTarget != null) {
				// A ranged attack launches a projectile only when a bullet asset or bullet
				// particle is set; with neither, no projectile action is added.
				if(!string.IsNullOrEmpty(skilldata.SkillAction.Bullet) || skilldata.SkillAction.BulletParticle != 0) {
					ActionList.Add(new BulletMoveAction(this, player, mainTarget, skilldata.SkillAction));
				}
			}
			return ActionList;
		}

		/// <summary>
		/// Same build as the overload above but aimed at a bare Transform position, and without the
		/// skill sound.
		/// </summary>
		public List<BattleAction> AtkPlayerAction(BattleMovePlayer player,Transform mainTarget,SkillData skilldata) {
			List<BattleAction> ActionList = new List<BattleAction>();
			SkillActionData tSkillAction = skilldata.SkillAction;
			if (tSkillAction.PreAction != CharActionType.Null || tSkillAction.PreParticle != 0) {
				if (tSkillAction.PreSpaceTime >= 0) {
					if (tSkillAction.PreParticle != 0) {
						ActionList.Add(new CharEffectAction(player.Controller, tSkillAction.PreParticle, tSkillAction.PreSpaceTime));
					}
					if (tSkillAction.PreAction != CharActionType.Null) {
						ActionList.Add(new CharAction(player.Controller, tSkillAction.PreAction));
					}
				} else {
					if (tSkillAction.PreAction != CharActionType.Null) {
						ActionList.Add(new CharAction(tSkillAction.PreSpaceTime, player.Controller, tSkillAction.PreAction));
					}
					if (tSkillAction.PreParticle != 0) {
						float runTime = ParticleDataManager.Instance.GetSafeData(tSkillAction.PreParticle).RunTime;
						ActionList.Add(new CharEffectAction(player.Controller, tSkillAction.PreParticle, runTime));
					}
				}
			}
			ActionList.Add(new CallFuncAction(SkillFollowCamera,player,skilldata.Id));
			if (skilldata.SkillAction.IsMelee && mainTarget != null) {
				CharActionType tRunType = CharActionType.Run;
				if (player.AtkType == CoreAttackType.Skill && player.Controller.CharGroup == CharacterGroup.Mate) {
					tRunType = CharActionType.HeavyRun;
				}
				ActionList.Add(new CharMoveAction(this, player.Controller, mainTarget.position, m_BattleMain.m_CharMoveTime, m_BattleMain.m_CharMoveTime * 0.5f, tRunType));
				player.IsMoved = true;
			}
			if (tSkillAction.AtkAction != CharActionType.Null) {
				ActionList.Add(new CharAction(player.Controller.CharInfo.GetPreTime (tSkillAction.AtkAction), player.Controller, tSkillAction.AtkAction));
			}
			if (tSkillAction.AtkParticle != 0) {
				if (player.Controller.CharWeaponPos != null) {
					ActionList.Add(new CharWeaponEffectAction(player.Controller, tSkillAction.AtkParticle, 0));
				} else {
					ActionList.Add(new CharEffectAction(player.Controller, tSkillAction.AtkParticle, 0));
				}
			}
			
			if (!skilldata.SkillAction.IsMelee && mainTarget != null) {
				if(!string.IsNullOrEmpty(skilldata.SkillAction.Bullet) || skilldata.SkillAction.BulletParticle != 0) {
					ActionList.Add(new BulletMoveAction(this, player, mainTarget, skilldata.SkillAction));
				}
			}
			return ActionList;
		}

		/// <summary>
		/// Hits the player do.
		/// </summary>
		/// <returns>The player do.</returns>
		/// <param name="atker">Atker.</param>
		/// <param name="Hit">Hiter.</param>
		/// <param name="skilldata">Skilldata.</param>
		/// <param name="damage">Damage.</param>
		private List<BattleAction> HitPlayerDoAction(BattleMovePlayer atker,BattleMovePlayer Hit,SkillData skilldata,SkillDamage damage) {
			// Builds the target's reaction to one hit. Be-hit buffs always run first. Under an
			// UnDamage buff only the consumption of that buff is shown, and only for a negative
			// (harmful) value. Otherwise the reaction is wrapped in a SpawnAction that starts
			// after the attacker's attack end time.
			List<BattleAction> actionlist = new List<BattleAction>();
			SkillActionData tSkillAction = skilldata.SkillAction;

			bool unDamage = Hit.Controller.IsHaveBuffByType(BattleBuffType.UnDamage);
			List<BuffUseInfo> tbuffList = Hit.Controller.FindBuffCheck(BuffCheckTime.BeHit);
			actionlist.Add(new CharBuffAction(Hit.Controller,tbuffList));

			if (unDamage) {
				if(damage != null && damage.Value < 0) {
					actionlist.Add(new CharUseBuff(Hit.Controller,BattleBuffType.UnDamage));
				}
			} else {
				if (tSkillAction.HitAction != CharActionType.Null || tSkillAction.HiterParticle != 0) {
					float atkTime = atker.Controller.CharInfo.GetEndTime(skilldata.SkillAction.AtkAction);
					BattleAction tDelayAction = new DelayTimeAction(atkTime);
					List<BattleAction> tSpawnList = new List<BattleAction>();
					// A non-negative HitSpaceTime puts hit particles inside the delayed spawn list
					// with that spacing; a negative one adds them straight to the returned list
					// with the particle's run time, so they start ahead of the delayed reaction.
					if(tSkillAction.HitSpaceTime >= 0) {
						// Damage is split into one hit per attack delay only when the target is
						// idle; a target that is not idle but dead gets one full hit and dies at 0
						// s; one that is neither gets an empty delayed spawn.
						if (tSkillAction.HitAction != CharActionType.Null && Hit.Controller.IsPlayerInIdleState() && !unDamage) {
							List<float> times = atker.Controller.CharInfo.GetAtkDelayTime(tSkillAction.AtkAction);
							// The split rounds down and the last hit takes the rest. Example: -100
							// over 3 delays gives FloorToInt(-33.3) = -34 twice and -100 + 68 =
							// -32 last; 100 gives 33, 33 and 34.
							int mutiAtk = Mathf.FloorToInt((float)damage.Value/(float)times.Count);
							int lastAtk = damage.Value - mutiAtk * (times.Count - 1);
							for(int j = 0;j < times.Count;++ j) {
								if (damage != null) {
									SkillDamage tDamage = new SkillDamage(damage);
									if(j == times.Count - 1) {
										tDamage.Value = lastAtk;
									} else {
										tDamage.Value = mutiAtk;
									}
									tSpawnList.Add(new CharHpChangeShowAction(Hit.Controller,tDamage.Value));
									tSpawnList.Add(new ShowDamageAction(this, Hit.Controller, tDamage, 0));
									if(Hit.Controller.CharGroup == CharacterGroup.Enemy) {
										// Damage values are negative here, so negating them adds
										// score when an enemy is hit.
										tSpawnList.Add(new ScoreChangeAction(this,-tDamage.Value));
									}
									tSpawnList.Add(new SkillAudioAction("Audio_Hit"));
								}
								// Only the last hit decides between the hit animation and Die,
								// using the death state already set when the damage was applied.
								if(j == times.Count - 1) {
									if(!Hit.Controller.IsTriggerDead()) {
										if (tSkillAction.HiterParticle != 0) {
											tSpawnList.Add(new CharHitEffectAction(Hit.Controller,tSkillAction.HiterParticle,tSkillAction.HitPos,tSkillAction.HitSpaceTime));
										}
										tSpawnList.Add(new CharAction(times[j],Hit.Controller,tSkillAction.HitAction));
									} else {
										if (tSkillAction.HiterParticle != 0) {
											tSpawnList.Add(new CharHitEffectAction(Hit.Controller,tSkillAction.HiterParticle,tSkillAction.HitPos,tSkillAction.HitSpaceTime));
										}
										tSpawnList.Add(new CharAction(times[j],Hit.Controller,CharActionType.Die));
									}
								} else {
									if (tSkillAction.HiterParticle != 0) {
										tSpawnList.Add(new CharHitEffectAction(Hit.Controller,tSkillAction.HiterParticle,tSkillAction.HitPos,tSkillAction.HitSpaceTime));
									}
									tSpawnList.Add(new CharAction(times[j],Hit.Controller,tSkillAction.HitAction));
								}
							}
						} else if(Hit.Controller.IsTriggerDead()) {
							if (damage != null) {
								tSpawnList.Add(new CharHpChangeShowAction(Hit.Controller,damage.Value));
								tSpawnList.Add(new ShowDamageAction(this, Hit.Controller, damage, 0));
								if(Hit.Controller.CharGroup == CharacterGroup.Enemy) {
									tSpawnList.Add(new ScoreChangeAction(this,-damage.Value));
								}
								tSpawnList.Add(new SkillAudioAction("Audio_Hit"));
							}
							if (tSkillAction.HiterParticle != 0) {
								tSpawnList.Add(new CharHitEffectAction(Hit.Controller,tSkillAction.HiterParticle,tSkillAction.HitPos,tSkillAction.HitSpaceTime));
							}
							tSpawnList.Add(new CharAction(0,Hit.Controller,CharActionType.Die));
						}
						actionlist.Add(new SpawnAction(this,tDelayAction,tSpawnList));
					} else { 
						float runTime = ParticleDataManager.Instance.GetSafeData(tSkillAction.HiterParticle).RunTime;
						if (tSkillAction.HitAction != CharActionType.Null && Hit.Controller.IsPlayerInIdleState() && !unDamage) {
							List<float> times = atker.Controller.CharInfo.GetAtkDelayTime(tSkillAction.AtkAction);
							int mutiAtk = Mathf.FloorToInt((float)damage.Value/(float)times.Count);
							int lastAtk = damage.Value - mutiAtk * (times.Count - 1);
							for(int j = 0;j < times.Count;++ j) {
								if (damage != null) {
									SkillDamage tDamage = new SkillDamage(damage);
									if(j == times.Count - 1) {
										tDamage.Value = lastAtk;
									} else {
										tDamage.Value = mutiAtk;
									}
									tSpawnList.Add(new CharHpChangeShowAction(Hit.Controller,tDamage.Value));
									tSpawnList.Add(new ShowDamageAction(this, Hit.Controller, tDamage, 0));
									if(Hit.Controller.CharGroup == CharacterGroup.Enemy) {
										tSpawnList.Add(new ScoreChangeAction(this,-tDamage.Value));
									}
									tSpawnList.Add(new SkillAudioAction("Audio_Hit"));
								}
								if(j == times.Count - 1) {
									if(!Hit.Controller.IsTriggerDead()) {
										tSpawnList.Add(new CharAction(times[j],Hit.Controller,tSkillAction.HitAction));
										if (tSkillAction.HiterParticle != 0) {
											actionlist.Add(new CharHitEffectAction(Hit.Controller,tSkillAction.HiterParticle,tSkillAction.HitPos,runTime));
										}
									} else {
										tSpawnList.Add(new CharAction(times[j],Hit.Controller,CharActionType.Die));
										if (tSkillAction.HiterParticle != 0) {
											actionlist.Add(new CharHitEffectAction(Hit.Controller,tSkillAction.HiterParticle,tSkillAction.HitPos,runTime));
										}
									}
								} else {
									tSpawnList.Add(new CharAction(times[j],Hit.Controller,tSkillAction.HitAction));
									if (tSkillAction.HiterParticle != 0) {
										actionlist.Add(new CharHitEffectAction(Hit.Controller,tSkillAction.HiterParticle,tSkillAction.HitPos,runTime));
									}
								}
							}
						} else if(Hit.Controller.IsTriggerDead()) {
							if (damage != null) {
								tSpawnList.Add(new CharHpChangeShowAction(Hit.Controller,damage.Value));
								tSpawnList.Add(new ShowDamageAction(this, Hit.Controller, damage, 0));
								if(Hit.Controller.CharGroup == CharacterGroup.Enemy) {
									tSpawnList.Add(new ScoreChangeAction(this,-damage.Value));
								}
								tSpawnList.Add(new SkillAudioAction("Audio_Hit"));
							}
							tSpawnList.Add(new CharAction(0,Hit.Controller,CharActionType.Die));
							if (tSkillAction.HiterParticle != 0) {
								actionlist.Add(new CharHitEffectAction(Hit.Controller,tSkillAction.HiterParticle,tSkillAction.HitPos,runTime));
							}
						}
						actionlist.Add(new SpawnAction(this,tDelayAction,tSpawnList));
					}
				}
				// A defeated enemy's HP bar is taken out of the list so HideUI no longer toggles
				// it.
				if(Hit.Controller.CharGroup == CharacterGroup.Enemy && Hit.Controller.CurrentHp <= 0) {
					m_HpShowUIList.Remove(Hit.Controller.UIController.gameObject);
				}
			}
			return actionlist;
		}

		public void BulletMove(GameObject start,Transform target,SkillActionData data) {
			// The target position is read once, so the projectile flies to where the target was at
			// launch.
			Vector3 tTargetTransformPos = target.position;
			if (!string.IsNullOrEmpty(data.Bullet)) {
				GameObject tBullet = Singleton<AssetManager>.Instance.LoadInstance(data.Bullet);
				if (tBullet != null) {
					tBullet.transform.position = start.transform.position;
					tBullet.transform.LookAt(tTargetTransformPos);
					// Spline mode flies a Catmull-Rom curve through the start, the midpoint raised
					// by BulletHigh, and the target; BeeLine flies straight. Both move at constant
					// speed over BulletTime and are despawned when that time has passed.
					if (data.BulletType == BulletMoveType.Spline) {
						Vector3[] path = new Vector3[3];
						path[0] = start.transform.position;
						path[1] = (tTargetTransformPos + start.transform.position) * 0.5f + new Vector3(0 ,data.BulletHigh ,0);
						path[2] = tTargetTransformPos;
						tBullet.transform.DOPath(path,data.BulletTime,PathType.CatmullRom,PathMode.Full3D).SetEase(Ease.Linear);
					} else if(data.BulletType == BulletMoveType.BeeLine) {
						tBullet.transform.DOMove(tTargetTransformPos,data.BulletTime).SetEase(Ease.Linear);
					}
					Singleton<AssetManager>.Instance.DeSpawn (tBullet,data.BulletTime);
				}
			}
			// The bullet particle is independent of the bullet asset; when both are set, both fly
			// the same path.
			if (data.BulletParticle != 0) {
				GameObject tParticle = ParticleFactory.CreatParticle(data.BulletParticle,null,start.transform.position,start.transform.eulerAngles);
				if (tParticle != null) {
					if(data.BulletType == BulletMoveType.Spline) {
						Vector3[] path = new Vector3[3];
						path[0] = start.transform.position;
						path[1] = (tTargetTransformPos + start.transform.position) * 0.5f + new Vector3(0 ,data.BulletHigh ,0);
						path[2] = tTargetTransformPos;
						tParticle.transform.DOPath(path,data.BulletTime,PathType.CatmullRom,PathMode.Full3D).SetEase(Ease.Linear);
					} else if(data.BulletType == BulletMoveType.BeeLine) {
						tParticle.transform.DOMove(tTargetTransformPos,data.BulletTime).SetEase(Ease.Linear);
					}
					Singleton<AssetManager>.Instance.DeSpawn (tParticle,data.BulletTime);
				}
			}
		}

		public void CharMove(BattleCharController player,BattleCharController target,float duration,CharActionType runtype) {
			// Against an enemy the attacker uses the enemy's front point for its row: index
			// BattlePos.y - 1, e.g. y = 2 takes EnemyFrontPos[1]. When that index is past the list
			// it uses the target's CharFrontPos.
			Vector3 targetpos = target.CharFrontPos;
			if (target.CharGroup == CharacterGroup.Enemy && player.BattlePos.y - 1 < target.EnemyFrontPos.Count) {
				targetpos = target.EnemyFrontPos[player.BattlePos.y - 1].position;
			}
			player.MoveTo(targetpos,duration,runtype);
		}

		public void CharMove(BattleCharController player,Vector3 target,float duration,CharActionType runtype) {
			player.MoveTo(target,duration,runtype);
		}
		#endregion

		#region multiskill

		/// <summary>
		/// HP bars are hidden before the multi-skill show begins, and ShowTimeStart is passed as
		/// the callback that receives the players.
		/// </summary>
		public void MultiSkillPreShowAction(List<BattleMovePlayer> players,MultiSkillManager manager) {
			if(manager != null) {
				HideUI(true);
				manager.StartShow(players,ShowTimeStart);
			}
		}


		/// <summary>
		/// Reverses ShowTimeStart: layers go back to 8, the mask is disabled, the skill-end event
		/// fires with true, and the show-time object is despawned and forgotten.
		/// </summary>
		public void ShowTimeEnd() {
			ResetAllCharLayer();
			m_BattleMain.m_3DMask.enabled = false;
			m_BattleMain.FirePlayerSkillEnd(true);
			if(m_ShowTimeManager != null) {
				Singleton<AssetManager>.Instance.DeSpawn(m_ShowTimeManager.gameObject);
				m_ShowTimeManager = null;
			}
		}

		/// <summary>
		/// Enables the mask, fires the skill-end event with false, and moves the listed players and
		/// the enemy with all their children to layer 9 (names passed as "FxTemporaire" are handled
		/// by GameUtility), which ShowTimeEnd later undoes.
		/// </summary>
		public void ShowTimeStart(object players) {
			m_BattleMain.m_3DMask.enabled = true;
			m_BattleMain.FirePlayerSkillEnd(false);
			GameObject tgameobj = Singleton<AssetManager>.Instance.LoadInstance("ShowTime", null, transform.position, Vector3.zero, Vector3.one);
			if(tgameobj != null) {
				m_ShowTimeManager = tgameobj.GetComponent<ShowTimeManager>();
				List<BattleMovePlayer> tal = (List<BattleMovePlayer>)players;
				for(int i = 0;i < tal.Count;++i) {
					GameUtility.SetGameobjectAllChildLayer(tal[i].Controller.gameObject,9,"FxTemporaire");
				}
				GameUtility.SetGameobjectAllChildLayer(m_Enemy.gameObject,9,"FxTemporaire");
			}
		}

		/// <summary>
		/// Reuses the current show-time manager, or loads one unparented when none exists; the show
		/// gets no end callback here.
		/// </summary>
		public void PlayerShowTimeAction(List<BattleMovePlayer> players,List<CharAction> actions,float duration) {
			if(m_ShowTimeManager == null) {
				GameObject temp = Singleton<AssetManager>.Instance.LoadInstance("ShowTime");
				if(temp != null) {
					temp.transform.SetParent(null);
					m_ShowTimeManager = temp.GetComponent<ShowTimeManager>();
				}
			}
			if(m_ShowTimeManager != null) {
				m_ShowTimeManager.StartShow(players,actions,duration,null);
			}
		}
		#endregion

		#region camera action
		/// <summary>
		/// Any previous skill camera is despawned first; the new one is parented to the player
		/// while keeping its prefab local rotation.
		/// </summary>
		public void SkillPreCameraAction(object player,object skillid) {
			if(m_SkillCamera != null) {
				Singleton<AssetManager>.Instance.DeSpawn(m_SkillCamera);
			}
			BattleMovePlayer tPlayer = (BattleMovePlayer)player;
			m_SkillCamera = Singleton<AssetManager>.Instance.LoadInstance ("SkillPreCamera");
			if(m_SkillCamera != null) {
				Vector3 r = m_SkillCamera.transform.localEulerAngles;
				m_SkillCamera.transform.SetParent(tPlayer.Controller.gameObject.transform);
				m_SkillCamera.transform.localEulerAngles = r;
				HideCamera(true);
			}
		}

		/// <summary>
		/// Only runs while a skill camera already exists (normally from SkillPreCameraAction); it
		/// then swaps it for the follow camera, keeping the prefab's local rotation and position
		/// under the player.
		/// </summary>
		public void SkillFollowCamera(object player,object skillid) {
			if(m_SkillCamera != null) {
				Singleton<AssetManager>.Instance.DeSpawn(m_SkillCamera);
				BattleMovePlayer tPlayer = (BattleMovePlayer)player;

				m_SkillCamera = Singleton<AssetManager>.Instance.LoadInstance ("SkillFollowCamera");
				if(m_SkillCamera != null) {
					Vector3 r = m_SkillCamera.transform.localEulerAngles;
					Vector3 p = m_SkillCamera.transform.localPosition;
					m_SkillCamera.transform.SetParent(tPlayer.Controller.gameObject.transform);
					m_SkillCamera.transform.localEulerAngles = r;
					m_SkillCamera.transform.localPosition = p;
				}
			}
		}

		/// <summary>
		/// Clearing m_SkillCamera makes UIBattleCamera fall back to the main 3D camera.
		/// </summary>
		public void ResetCamera() {
			if(m_SkillCamera != null) {
				Singleton<AssetManager>.Instance.DeSpawn(m_SkillCamera);
				m_SkillCamera = null;
				HideCamera(false);
			}
		}
		#endregion

		#region find chara
		/// <summary>
		/// Single ranges pick through FindSimpleActionTarget and ALL ranges take every character of
		/// the chosen side; any other range type returns an empty list.
		/// </summary>
		public List<BattleMovePlayer> FindActionTarget(BattleMovePlayer player,SkillData skilldata) {
			List<BattleMovePlayer> tRet = new List<BattleMovePlayer>();
			bool GetRebirthChar = false;
			switch(skilldata.Range.Type) {
			case SkillRangeType.Single:
				tRet.AddRange(FindSimpleActionTarget(player,skilldata.Range,GetRebirthChar));
				break;
			case SkillRangeType.ALL:
				tRet.AddRange(GetAllPlayer(player,skilldata));
				break;
			}
			return tRet;
		}

		/// <summary>
		/// Finds the simple action target.
		/// </summary>
		/// <returns>The simple action target.</returns>
		/// <param name="player">Player.</param>
		/// <param name="range">Range.</param>
		/// <param name="FindDeadChar">If set to <c>true</c> find rebirth char.</param>
		List<BattleMovePlayer> FindSimpleActionTarget(BattleMovePlayer player,SkillRangeData range,bool FindDeadChar = false) {
			// Side choice: a mate with an opposite-side range, or an enemy with a same-side range,
			// searches enemies; every other case searches mates. Only RandomAll is handled; other
			// choose rules return nothing.
			List<BattleMovePlayer> tRet = new List<BattleMovePlayer>();
			BattleCharController tTempAttacker = player.Controller;
			CharacterGroup tTempFindGroup = CharacterGroup.Mate;
			if((tTempAttacker.CharGroup == CharacterGroup.Mate && range.IsOppositeSide) || (tTempAttacker.CharGroup == CharacterGroup.Enemy && !range.IsOppositeSide)) {
				tTempFindGroup = CharacterGroup.Enemy;
			}
			switch(range.ChooseRule) {
			case SkillChooseRule.RandomAll:
				tRet.AddRange(FindRandomPlayer(range.Count,tTempFindGroup));
				break;
			}
			return tRet;
		}

		/// <summary>
		/// Finds the simple action target.
		/// </summary>
		/// <returns>The simple action target.</returns>
		/// <param name="atkGroup">Attacker group.</param>
		/// <param name="range">Range.</param>
		/// <param name="FindDeadChar">If set to <c>true</c> find rebirth char.</param>
		public List<BattleMovePlayer> FindSimpleActionTarget(CharacterGroup atkGroup,SkillRangeData range,bool FindDeadChar = false) {
			// Same side rules as the overload above, starting from a group instead of a character.
			List<BattleMovePlayer> tRet = new List<BattleMovePlayer>();
			CharacterGroup tTempFindGroup = CharacterGroup.Mate;
			if((atkGroup == CharacterGroup.Mate && range.IsOppositeSide) || (atkGroup == CharacterGroup.Enemy && !range.IsOppositeSide)) {
				tTempFindGroup = CharacterGroup.Enemy;
			}
			switch(range.ChooseRule) {
			case SkillChooseRule.RandomAll:
				tRet.AddRange(FindRandomPlayer(range.Count,tTempFindGroup));
				break;
			}
			return tRet;
		}

		/// <summary>
		/// Uses the same side rules; the enemy side yields at most one entry, and none when there
		/// is no enemy.
		/// </summary>
		List<BattleMovePlayer> GetAllPlayer(BattleMovePlayer player,SkillData data) {
			List<BattleMovePlayer> tRet = new List<BattleMovePlayer>();
			BattleCharController tTempAttacker = player.Controller;
			CharacterGroup tTempFindGroup = CharacterGroup.Mate;
			if((tTempAttacker.CharGroup == CharacterGroup.Mate && data.Range.IsOppositeSide) || (tTempAttacker.CharGroup == CharacterGroup.Enemy && !data.Range.IsOppositeSide)) {
				tTempFindGroup = CharacterGroup.Enemy;
			}
			if(tTempFindGroup == CharacterGroup.Mate) {
				foreach(var pair in MatesMap) {
					tRet.Add(new BattleMovePlayer(pair.Key,pair.Value));
				}
			} else if(tTempFindGroup == CharacterGroup.Enemy && m_Enemy != null) {
				tRet.Add(new BattleMovePlayer(m_Enemy.BattlePos,m_Enemy));
			}
			return tRet;
		}

		/// <summary>
		/// Always returns a BattleMovePlayer for the coordinate; its controller is null when the
		/// slot is empty or there is no enemy, and for enemies the coordinate is not checked.
		/// </summary>
		public BattleMovePlayer FindCharacterOnCorrdinate(Coordinate pos,CharacterGroup group,bool GetRebirthChar) { 
			BattleCharController tplayer = null;
			if(group == CharacterGroup.Mate) {
				if(MatesMap.ContainsKey(pos)) {
					tplayer = MatesMap[pos];
				}
			} else if(group == CharacterGroup.Enemy && m_Enemy != null) {
				tplayer = m_Enemy;
			}
			return new BattleMovePlayer(pos,tplayer);
		}

		/// <summary>
		/// For mates the dictionary is walked in enumeration order with a running index, and an
		/// entry is taken when its index equals the head of randomList, which is then dropped; the
		/// walk stops when the list is empty. The enemy side returns the single enemy regardless of
		/// Count.
		/// </summary>
		List<BattleMovePlayer> FindRandomPlayer(int Count,CharacterGroup group) {
			List<BattleMovePlayer> tRet = new List<BattleMovePlayer>();
			int count = group == CharacterGroup.Mate? MatesMap.Count : 1;
			List<int> randomList = MathUtility.GetMultiRandom(Count,count - 1,0);
			if(group == CharacterGroup.Mate) {
				int temp = 0;
				foreach(var pair in MatesMap) {
					if(randomList.Count == 0) {
						break;
					}
					if(temp == randomList[0]) {
						tRet.Add(new BattleMovePlayer(pair.Key,pair.Value));
						randomList.RemoveAt(0);
					}
					temp ++;
				}
			} else if(group == CharacterGroup.Enemy && m_Enemy != null) {
				tRet.Add(new BattleMovePlayer(m_Enemy));
			}
			return tRet;
		}

		/// <summary>
		/// Picks one random mate coordinate, or the enemy's BattlePos; when nothing matches the
		/// default Coordinate is returned.
		/// </summary>
		public Coordinate FindRandomPlayer(CharacterGroup group) {
			Coordinate tRet = new Coordinate();
			int count = group == CharacterGroup.Mate? MatesMap.Count : 1;
			List<int> randomList = MathUtility.GetMultiRandom(1,count - 1,0);
			if(group == CharacterGroup.Mate) {
				int temp = 0;
				foreach(var pair in MatesMap) {
					if(randomList.Count == 0) {
						break;
					}
					if(temp == randomList[0]) {
						tRet = pair.Key;
						randomList.RemoveAt(0);
						break;
					}
					temp ++;
				}
			} else if(group == CharacterGroup.Enemy && m_Enemy != null) {
				tRet = m_Enemy.BattlePos;
			}
			return tRet;
		}

		/// <summary>
		/// Removing the enemy nulls it on BattleMain, so later enemy code sees no enemy; a mate is
		/// only removed when its coordinate is present. In both cases its HP bar leaves the list.
		/// </summary>
		public void RemoveCharacterInMap(Coordinate targetPos,CharacterGroup group) {
			if (group == CharacterGroup.Enemy) {
				m_HpShowUIList.Remove(m_Enemy.UIController.gameObject);
				m_Enemy = null;
			} else if(group == CharacterGroup.Mate && MatesMap.ContainsKey(targetPos)) {
				m_HpShowUIList.Remove(MatesMap[targetPos].UIController.gameObject);
				MatesMap.Remove(targetPos);
			}
		}

		public void RemoveHpUIInList(GameObject controller) {
			m_HpShowUIList.Remove(controller);
		}

		/// <summary>
		/// Death state is set first, then the map entry is removed, and only then is the disappear
		/// animation triggered.
		/// </summary>
		public void RemoveCharacterFromBattle(BattleCharController controller) {
			controller.InitDieState();
			RemoveCharacterInMap(controller.BattlePos, controller.CharGroup);
			controller.TriggerDisappear();
		}

		/// <summary>
		/// Two entries match when both the coordinate and the controller's group are equal;
		/// controllers are not compared directly.
		/// </summary>
		bool IsPlayerExists(List<BattleMovePlayer> list,BattleMovePlayer player) {
			return list.Exists(s=>s.Pos == player.Pos && s.Controller.CharGroup == player.Controller.CharGroup);
		}
		#endregion

		#region reset char

		/// <summary>
		/// Puts a character back under BattleMain at its slot's position and rotation and resets
		/// its pet; a missing slot leaves it unchanged.
		/// </summary>
		public void ResetCharRot(BattleCharController player) {
			Transform tTransform = CenterManager.GetCharacterWorldPosByCoordinate(player.BattlePos,player.CharGroup);
			if(tTransform != null) {
				player.transform.SetParent(m_BattleMain.transform);
				player.transform.rotation = tTransform.rotation;
				player.transform.position = tTransform.position;
				player.ResetPetPos();
			}
		}

		/// <summary>
		/// Deferred-callback form that only restores the slot's rotation, not position or parent.
		/// </summary>
		public void ResetCharRot(object player) {
			BattleMovePlayer tPlayer = (BattleMovePlayer)player;
			Transform tTransform = CenterManager.GetCharacterWorldPosByCoordinate(tPlayer.Pos,tPlayer.Controller.CharGroup);
			if(tTransform != null) {
				tPlayer.Controller.transform.rotation = tTransform.rotation;
			}
		}

		/// <summary>
		/// Full reset of every mate and the enemy: parent, slot position and rotation, unit scale,
		/// pet position, and the main 3D camera for their UI.
		/// </summary>
		public void ResetAllCharRot() {
			foreach(var pair in MatesMap) {
				Transform tTransform = CenterManager.GetCharacterWorldPosByCoordinate(pair.Key,CharacterGroup.Mate);
				pair.Value.transform.SetParent(m_BattleMain.transform);
				pair.Value.transform.position = tTransform.position;
				pair.Value.transform.rotation = tTransform.rotation;
				pair.Value.transform.localScale = Vector3.one;
				pair.Value.ResetPetPos();
				pair.Value.SetUIBattleCamera(BattleCamera);
			}
			if(m_Enemy != null) {
				Transform tTransform = CenterManager.GetCharacterWorldPosByCoordinate(new Coordinate(),CharacterGroup.Enemy);
				m_Enemy.transform.SetParent (m_BattleMain.transform);
				m_Enemy.transform.position = tTransform.position;
				m_Enemy.transform.rotation = tTransform.rotation;
				m_Enemy.transform.localScale = Vector3.one;
				m_Enemy.ResetPetPos();
				m_Enemy.SetUIBattleCamera(BattleCamera);
			}
		}

		/// <summary>
		/// Resets all character layer.
		/// </summary>
		public void ResetAllCharLayer() {
			foreach(var pair in MatesMap) {
				GameUtility.SetGameobjectAllChildLayer(pair.Value.gameObject,8,"FxTemporaire");
			}
			if(m_Enemy != null) {
				GameUtility.SetGameobjectAllChildLayer(m_Enemy.gameObject,8,"FxTemporaire");
			}
		}
		#endregion

		#region skill hurt

		/// <summary>
		/// Only mate attackers produce damage; any other attacker gets a fresh SkillDamage with
		/// only IsNormalAtk set. The base attack is first adjusted by equipment, then a leader
		/// takes the largest leader-bonus value over the cleared blocks while others use the skill
		/// damage, then holy bonus, equipment crit and crit-skill multiplier are applied in that
		/// order.
		/// </summary>
		public SkillDamage GetSkillDamage(SkillData data,BattleMovePlayer atk,BattleCharController hiter = null,int currentSkilldamage = 0,bool isCountBlock = true,bool isNormal = true) {
			SkillDamage tRet = new SkillDamage();
			tRet.IsNormalAtk = isNormal;
			if(atk.Controller.CharGroup == CharacterGroup.Mate) {
				MateController tMate = (MateController)atk.Controller;
				int tbasedamage = atk.Controller.CharInfo.Attack;
				if (tMate.Info.EquipData != null) {
					EquipEffect tEffect = tMate.Info.EquipData.GetEquipEffect();
					SkillDamage tNedamage = FixDamageWithEquipEffectData(tEffect.Effect,tbasedamage,isNormal);
					tbasedamage = tNedamage.Value;
				}
				DamageOperationArg tArg = new DamageOperationArg(tbasedamage,hiter,currentSkilldamage);
				if(tMate.Info.isLeader) {
					if(tRet.IsNormalAtk) {
						SkillData tDataOri = SkillDataManager.Instance.GetData(tMate.CharInfo.NormalSkill);
						if(tDataOri != null) {
							for (int i = 0;i < atk.ActionInfo.Count;++ i) {
								BlockEliminateInfo tEInfo = atk.ActionInfo[i];
								if(tMate.Info.LeaderAddedType.Contains(tEInfo.type)) {
									// Leader bonus for one cleared block type: ceil(skill damage ×
									// type progress × count), keeping the maximum. Example: skill
									// damage 40, progress 0.5, count 3 gives 60.
									int tLeaderDamage = Mathf.CeilToInt(tDataOri.GetSkillDamage(tArg) * tMate.Info.LeaderBlockTypeProgress[tEInfo.type] * tEInfo.count);
									if(tLeaderDamage > tRet.Value) {
										tRet.Value = tLeaderDamage;
									}
								}
							}
						}
					} else {
						SkillData tDataOri = SkillDataManager.Instance.GetData(tMate.Info.MatchAtkSkill);
						if(tDataOri != null) {
							for (int i = 0;i < atk.ActionInfo.Count;++ i) {
								BlockEliminateInfo tEInfo = atk.ActionInfo[i];
								// For skill attacks the leader uses MatchAtkSkill and only counts
								// blocks cleared by a skill attack.
								if(tMate.Info.LeaderAddedType.Contains(tEInfo.type) && tEInfo.attackType == CoreAttackType.Skill) {
									int tLeaderDamage = Mathf.CeilToInt(tDataOri.GetSkillDamage(tArg) * tMate.Info.LeaderBlockTypeProgress[tEInfo.type] * tEInfo.count);
									if(tLeaderDamage > tRet.Value) {
										tRet.Value = tLeaderDamage;
									}
								}
							}
						}
					}
				} else {
					tRet.Value = data.GetSkillDamage(tArg);
					// Non-leaders multiply by AtkCount when blocks count, e.g. 50 damage with
					// AtkCount 3 gives 150.
					if(atk != null && isCountBlock) {
						tRet.Value = tRet.Value * atk.AtkCount;
					}
				}
				if(data.Type == SkillType.HolyDamage) {
					tRet.Value += data.TypeArg1;
				}
				if(tMate.Info.EquipData != null) {
					EquipEffect tCirtEffect = tMate.Info.EquipData.GetEquipEffect();
					SkillDamage tNedamage = FixDamageWithEquipCirtEffect(tCirtEffect,tRet.Value);
					tRet.Value = tNedamage.Value;
					tRet.IsCrit = tNedamage.IsCrit;
				}
				if(data.Type == SkillType.Crit) {
					int tCirtTimes = data.GetCirtSkillTimes();
					// Crit skills multiply the final value by GetCirtSkillTimes and always mark
					// the hit as a crit, even after equipment crits.
					tRet.Value *= tCirtTimes;
					tRet.IsCrit = true;
				}
			}
			return tRet;
		}

		/// <summary>
		/// Rolls the attacker's crit passive with TypeArg1 as the chance; on success TypeArg2 acts
		/// as a percentage, e.g. 150 × 200 × 0.01 = 300.
		/// </summary>
		public SkillDamage FixDamageWithAtker(SkillDamage basedamage,BattleCharController atker) {
			SkillDamage tRet = new SkillDamage(basedamage);
			SkillData tData = atker.FindPassiveSkillByType(SkillType.Crit);
			if(tData != null && MathUtility.IsRandomSuccess(tData.TypeArg1)) {
				tRet.Value = (int)(tRet.Value * tData.TypeArg2 * 0.01f);
				tRet.IsCrit = true;
			}
			return tRet;
		}

		/// <summary>
		/// Flat bonuses add Value; percent bonuses add Value% of the current amount, truncated,
		/// e.g. 200 with 10 gives 220. Normal-attack effects apply only when isNormal is true,
		/// skill effects only when it is false.
		/// </summary>
		SkillDamage FixDamageWithEquipEffectData(EquipEffectData data,int basedamage,bool isNormal) {
			SkillDamage tRet = new SkillDamage(basedamage,false);
			if((data.Type == EquipEffectType.AddNormalAtkValue && isNormal)
			   || (data.Type == EquipEffectType.AddSkillAtkValue && !isNormal)) {
				tRet.Value += data.Value;
			} else if((data.Type == EquipEffectType.AddNormalAtkPercent  && isNormal)
			          || (data.Type == EquipEffectType.AddSkillAtkPercent && !isNormal)) {
				tRet.Value += (int)(tRet.Value * (data.Value/100f));
			}
			return tRet;
		}

		/// <summary>
		/// Effects are chained, so each sees the previous result: from 200, a flat +20 then +10%
		/// gives 220 then 242.
		/// </summary>
		public SkillDamage FixDamageWithEquipEffectData(List<EquipEffectData> data,int basedamage,bool isNormal) {
			SkillDamage tRet = new SkillDamage(basedamage,false);
			for(int i = 0;i < data.Count;++ i) {
				EquipEffectData tData = data[i];
				SkillDamage tDamage = FixDamageWithEquipEffectData(tData,tRet.Value,isNormal);
				tRet.Value = tDamage.Value;
				if(tDamage.IsCrit) {
					tRet.IsCrit = true;
				}
			}
			return tRet;
		}

		/// <summary>
		/// Each crit effect rolls on its own; several successes multiply together and each result
		/// is floored.
		/// </summary>
		public SkillDamage FixDamageWithEquipCirtEffect(EquipEffect effect,int basedamage) {
			SkillDamage tRet = new SkillDamage(basedamage,false);
			for(int i = 0;i < effect.Effect.Count;++ i) {
				EquipEffectData tEffectData = effect.Effect[i];
				if(tEffectData.Type == EquipEffectType.DamageCirtEffect) { 
					DamageCirtEffectData tData = (DamageCirtEffectData)tEffectData;
					bool isCirt = MathUtility.IsRandomSuccess(tData.Value);
					if(isCirt) {
						tRet.Value = Mathf.FloorToInt(tRet.Value * tData.CirtValue);
						tRet.IsCrit = true;
					}
				}
			}
			return tRet;
		}

		/// <summary>
		/// Returns the damage negated for use as an HP change. Reduction scales by (100 -
		/// TypeArg1)%, a miss forces 0, then the target's buffs adjust the value. Example: 80 with
		/// TypeArg1 25 gives 60, the buffs adjust it, and it is returned as -60.
		/// </summary>
		SkillDamage FixDamageWithHiter(SkillDamage basedamage,BattleCharController hiter) {
			SkillDamage tRet = new SkillDamage(basedamage);
			SkillData tData = hiter.FindPassiveSkillByType(SkillType.DamageReduction);
			if(tData != null && hiter.FindIfDamageReductionTrigger(tData)) {
				tRet.Value = (int)(tRet.Value * (100 - tData.TypeArg1) * 0.01f);
				tRet.IsReduction = true;
			}
			if (tRet.IsMiss) {
				tRet.Value = 0;
			}
			tRet.Value = hiter.FixDamageWithBuff(tRet.Value);
			tRet.Value = -tRet.Value;
			return tRet;
		}

		/// <summary>
		/// Only mate deaths fire the state-change event; every death removes the character from the
		/// map before the die animation is triggered.
		/// </summary>
		void PlayerDead(BattleCharController controller) {
			if(controller.CharGroup == CharacterGroup.Mate) {
				BattlePlayerStateChangeArg tEvent = new BattlePlayerStateChangeArg();
				tEvent.controller = controller;
				tEvent.IsDead = true;
				Singleton<EventSystem>.Instance.FireBattlePlayerStateChangeEvent(this, tEvent);
			}
			RemoveCharacterInMap(controller.BattlePos, controller.CharGroup);
			controller.TriggerDie();
		}
		#endregion

		#region other action

		public void ResetAllUIPos() {
			if(m_Enemy != null) {
				m_Enemy.ResetUIPos();
			}
			foreach(var pair in MatesMap) {
				pair.Value.ResetUIPos();
			}
		}

		/// <summary>
		/// Null entries are skipped, so bars destroyed elsewhere do not break the loop.
		/// </summary>
		public void HideUI(bool hide) {
			for(int i = 0;i < m_HpShowUIList.Count;++ i) {
				if(m_HpShowUIList[i] != null)
				m_HpShowUIList[i].SetActive(!hide);
			}
		}
		#endregion

		#region others
		public void ShowPoint(GameObject who) {
			GameObject tPoint = Singleton<AssetManager>.Instance.LoadInstance("charPoint");
			if(tPoint != null) {
				tPoint.transform.position = who.transform.position;
				tPoint.transform.rotation = who.transform.rotation;
				Singleton<AssetManager>.Instance.DeSpawn(tPoint,.5f);
			}
		}

		public CharacterGroup FindOppositeSide(CharacterGroup group) {
			CharacterGroup tRetgroup = CharacterGroup.NullGroup;
			if(group == CharacterGroup.Mate) {
				tRetgroup = CharacterGroup.Enemy;
			} else if(group == CharacterGroup.Enemy) {
				tRetgroup = CharacterGroup.Mate;
			}
			return tRetgroup;
		}

		/// <summary>
		/// Called with true when a skill camera is created and with false when it is reset.
		/// </summary>
		public void HideCamera(bool hide) {
		}

		/// <summary>
		/// Sum of every action's Duration, i.e. how long RunActionSequence would wait on that list.
		/// </summary>
		float GetDurationInActionList(List<BattleAction> actionlist) {
			float tRet = 0f;
			for(int i = 0;i < actionlist.Count;++ i) {
				tRet += actionlist[i].Duration;
			}
			return tRet;
		}

		public void CreatShieldObj(CharacterGroup group) {
			m_BattleMain.BuildShield(group);
		}

		public void PlayMatesAction(CharActionType type) {
			// Waits one frame before triggering; only Victory and Fail have an effect, any other
			// type leaves the mates unchanged.
			Singleton<UnityTimer>.Instance.WaitForFrame(1,()=> {
				foreach(var pair in MatesMap) {
					if(type == CharActionType.Victory) {
						pair.Value.TriggerVictory();
					} else if(type == CharActionType.Fail) {
						pair.Value.TriggerFail();
					}
				}
			});
		}

		/// <summary>
		/// Projects a point half a unit above the enemy into UI space with z set to 0; returns
		/// Vector3.zero when there is no enemy.
		/// </summary>
		public Vector3 GetEnemyWorldPos() {
			Vector3 wStartPos = Vector3.zero;
			if(m_Enemy != null) {
				Vector3 tpos = BattleCamera.WorldToScreenPoint(m_Enemy.transform.position + new Vector3(0 ,0.5f ,0));
				wStartPos = m_UICamera.ScreenToWorldPoint (tpos);
				wStartPos = new Vector3(wStartPos.x,wStartPos.y,0);
			}
			return wStartPos;
		}

		/// <summary>
		/// Fills matesKey in step with the returned positions, one key per mate whose block type or
		/// leader types include the given type; both stay empty while FirstInPan is set.
		/// </summary>
		public List<Vector3> GetMateWorldPos(BlockType type,List<Coordinate> matesKey) {
			List<Vector3> wStartPosList = new List<Vector3>();
			if(!Singleton<GameManager>.Instance.FirstInPan) {
				foreach(var pair in MatesMap) {
					if(pair.Value.Info.blockType == type || pair.Value.Info.LeaderAddedType.Contains(type)) {
						Vector3 tpos = BattleCamera.WorldToScreenPoint(pair.Value.transform.position + new Vector3(0 ,0.5f ,0));
						tpos = m_UICamera.ScreenToWorldPoint (tpos);
						wStartPosList.Add(new Vector3(tpos.x,tpos.y,0));
						matesKey.Add(pair.Key);
					}
				}
			}
			return wStartPosList;
		}

		/// <summary>
		/// Same projection as GetEnemyWorldPos, for any character controller.
		/// </summary>
		public Vector3 GetMateWorldPos(BattleCharController charcontroller) {
			Vector3 wStartPos = Vector3.zero;
			Vector3 tpos = BattleCamera.WorldToScreenPoint(charcontroller.transform.position + new Vector3(0 ,0.5f ,0));
			tpos = m_UICamera.ScreenToWorldPoint (tpos);
			wStartPos = new Vector3(tpos.x,tpos.y,0);
			return wStartPos;
		}

		public void ChangeGameThing(SkillData data) {
			m_BattleMain.ChangeGameThing(data);
		}

		public void ChangeScoreAction(int changescore) {
			m_BattleMain.ChangeScore(changescore);
		}

		#endregion
	}
}
