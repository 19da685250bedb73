/*
 * Plays the puzzle board's visual effects: blocks and buffs flying to collection targets,
 * elimination bursts, skill effects, score popups, combo banners, selection halos and pickups that
 * add moves or time. Effect objects come from AssetManager.LoadInstance under FrontRoot or
 * BackRoot and are handed back with DeSpawn, either straight away, after a delay, or when a
 * DOTween tween or sequence completes. AtStart must run first, because it stores the pan scene and
 * camera and creates the Timer. Delayed work queued on that Timer only advances while Update runs.
 * Board coordinates become positions through the pan scene's CoordinateToWorldPosition, and are
 * often turned into local positions of a root.
 */
namespace Garvibex.Core {
	using System.Collections.Generic;
	
	using DG.Tweening;
	using UnityEngine;
	using UnityEngine.UI;
	using Garvibex.UI;

	using PelviRio;

	using Debug = UnityEngine.Debug;

	/// <summary>
	/// A scene component that spawns and tweens effect objects for one PuzzlePanScene, which is set
	/// by AtStart.
	/// </summary>
	public class PuzzleFXManager : MonoBehaviour {

		// 所有FX策划的名字
		public const string FX_BlockCollect = "FX_BlockCollect";
		public const string FX_BigBlockCollect = "FX_BigBlockCollect";
		public const string FX_Score = "FX_Score";
		public const string FX_FlyToPan = "FX_FlyToPan";

		// Battle_DamageShow	提示攻击	0.5
		public const string Battle_DamageShow = "Battle_DamageShow";
		public const float FX_ScoreSize = 0.55f;
		public const float Battle_DamageShowSize = 0.5f;
		private PuzzlePanScene m_panScene;
		/// <summary>
		/// Drives the delayed callbacks queued by PlayComboFX, PlayGeneralBlockFXFromPool and
		/// PlayAppearGrassAction; it is null until AtStart runs.
		/// </summary>
		private Timer m_timer;
		private Camera m_panCamera;
		public UnityEngine.GameObject FrontRoot;
		public UnityEngine.GameObject BackRoot;
		/// <summary>
		/// Reference length of a line-skill effect at x scale 1; PlayEliminateLineFX divides the
		/// real distance to the border by this value to stretch each beam.
		/// </summary>
		private float kLineFXLength = CoreDefine.PANWIDTH * 1.2F;

		/// <summary>
		/// One reusable score Text per board coordinate, so repeated scores at a cell reuse a
		/// single popup object; Reset empties it.
		/// </summary>
		private Dictionary<Coordinate, Text> scoreFXs = new Dictionary<Coordinate, Text>();
		public Camera PanCamera {
			get {
				return m_panCamera;
			}
		}

		/// <summary>
		/// Must be called before any timer-based effect, because until then m_timer and m_panScene
		/// are null.
		/// </summary>
		public void AtStart(PuzzlePanScene scene) {
			m_panScene = scene;
			m_panCamera = scene.PanCamera;

			m_timer = new Timer();
		}

		/// <summary>
		/// Only forgets the cached score popups; it does not despawn them.
		/// </summary>
		public void Reset() {
			scoreFXs.Clear();
		}

		// 水果图片从盘面飞到仓库里。
		// 参数:
		// type: 被吃的水果类型
		// from: 图片原来的位置
		// to: 特效结束的屏幕位置
		// Vector3 to 应当是FindObjectByName('PuzzleUIRoot/DropBlockArea')的位置。
		public void CollectNormalBlock(BlockType type, Vector3 from, Vector3 to) {
			// Only normal block types get a sprite; the name is built from the enum name, so type
			// Red would ask for "Block_Red_Normal".
			if (CoreDefine.IsNormal(type)) {
				string spriteName = string.Format("Block_{0}_Normal", type.ToString());
			
				GameObject flyObj = AssetManager.Instance.LoadInstance(FX_BlockCollect, FrontRoot.transform, from);
				flyObj.transform.GetComponent<Image>().sprite = SpriteUtility.GetSprite(spriteName);
				// Moves in FrontRoot's local space over 1 second, so `to` is read as a local
				// position even though `from` is passed to LoadInstance.
				flyObj.transform.DOLocalMove(to, 1f).SetEase(Ease.OutQuad).OnComplete(() => {
					AssetManager.Instance.DeSpawn(flyObj);
				});
			} else {
				Debug.LogError("this block can't collect");
			}
		}

		/// <summary>
		/// Big-block version of CollcetBlock: it uses the big-block prefab and ends at scale 0.4
		/// instead of 0.5.
		/// </summary>
		public void CollcetBigBlock(Sprite sprite, Vector3 from, Vector3 to, Callback completeCb = null) {
			GameObject flyObj = AssetManager.Instance.LoadInstance(FX_BigBlockCollect, FrontRoot.transform, from);
			flyObj.transform.GetComponent<Image>().sprite = sprite;
			FlyToTargetTop(flyObj,to,1.1f,0.4f,completeCb);
		}

		/// <summary>
		/// Shows the given sprite and flies it on the curved path of FlyToTargetTop; completeCb
		/// runs just before the object is despawned.
		/// </summary>
		public void CollcetBlock(Sprite sprite ,Vector3 from ,Vector3 to,Callback completeCb = null) {
			GameObject flyObj = AssetManager.Instance.LoadInstance(FX_BlockCollect, FrontRoot.transform, from);
			flyObj.transform.GetComponent<Image>().sprite = sprite;
			FlyToTargetTop(flyObj,to,1.1f,0.5f,completeCb);
		}
		
		/// <summary>
		/// Only the first name in the buff's FlyEffectData is flown. If that list is empty, or the
		/// ID is not a buff, nothing is spawned and completeCb is never called.
		/// </summary>
		public void CollectBuff(CoreBlockBuff buff, Vector3 from,Vector3 to, Callback completeCb = null) {
			if (CoreDefine.IsBuff(buff.ID)) {
				BlockEffectData data = buff.Data.FlyEffectData;
				if (data.EliNames != null && data.EliNames.Count != 0 ) {
					string name = data.EliNames[0];
					GameObject flyObj = AssetManager.Instance.LoadInstance(name, FrontRoot.transform, from);
					FlyToTargetTop(flyObj,to,1.1f,0.5f,completeCb);
				}
			} else {
				Debug.LogError("this Buff " +  buff.ID + " can't collect");
			} 
		}

		/// <summary>
		/// Timeline: it grows to startScale over 0.2s, then for 0.8s follows a Bezier-derived
		/// CatmullRom path while shrinking to endScale, so the whole trip takes 1.0s. The callback
		/// runs before DeSpawn, which lets it still read the object.
		/// </summary>
		private void FlyToTargetTop(GameObject obj, Vector3 to,float startScale,float endScale,Callback completeCb) {
			var seq = DOTween.Sequence();
			seq.Append(obj.transform.DOScale(startScale,0.2f));
			var paths = TweenUtility.GetBezierMovePath(obj.transform.position,to, true);
			seq.Append(obj.transform.DOPath(paths,0.8f,PathType.CatmullRom,PathMode.Full3D).SetEase(Ease.InCubic));
			seq.Join(obj.transform.DOScale(endScale,0.8f).SetEase(Ease.InCubic));
			seq.OnComplete(()=> {
				if (completeCb != null) {
					completeCb();
				}
				AssetManager.Instance.DeSpawn(obj);
            });
			seq.Play();
		}
			
		/// <summary>
		/// Spawns every name in EliNames at the same spot and despawns each after data.EliTime.
		/// Setting z to -30 pushes the effects toward the camera.
		/// </summary>
		public void PlayEliminateFX(BlockEffectData data, Vector3 position) {
			if (data.EliNames != null && data.EliNames.Count != 0) {
				for (int i = 0; i < data.EliNames.Count; i++) {
					string name = data.EliNames[i];
					position.z = -30;
					GameObject fx = AssetManager.Instance.LoadInstance(name, FrontRoot.transform, position);
					if (fx != null) {
						fx.SetActive(true);
						AssetManager.Instance.DeSpawn(fx, data.EliTime);
					}
				}
			}
		}

		/// <summary>
		/// Same as PlayEliminateFX, but with buffEffect set it also switches each instance's
		/// Animator to the "BuffEffected" state, so every prefab used this way needs an Animator.
		/// </summary>
		public void PlayEliminateFXWithBuff(BlockEffectData data, Vector3 position,bool buffEffect) {
			if (data.EliNames != null && data.EliNames.Count != 0) {
				for (int i = 0; i < data.EliNames.Count; i++) {
					string name = data.EliNames[i];
					position.z = -30;
					GameObject fx = AssetManager.Instance.LoadInstance(name, FrontRoot.transform, position);
					if (fx != null) {
						fx.SetActive(true);
						if (buffEffect) {
						  var anim = fx.GetComponent<Animator>();
						  anim.Play("BuffEffected");
						} 
						AssetManager.Instance.DeSpawn(fx, data.EliTime);
					}
				}
			}
		}
		

		/// <summary>
		/// Combos below 3 show nothing. The check runs 0.08s later through m_timer, and is skipped
		/// if the AOYI object is active or the stage is no longer Running. For combo 4 the audio
		/// key is "Audio_EliminateCombo4" and the prefab is "FX_Combo_4", shown for 1 second.
		/// </summary>
		public void PlayComboFX(int combo) {
			if (combo >= 3) {
				m_timer.AddTimerEvent(0.08f,() => {
					if (!m_panScene.AOYI.activeSelf && m_panScene.CurrentStage == PanStage.Running) {
						string key = string.Format("{0}{1}", AudioType.Audio_EliminateCombo.ToString(), combo);
						AudioManager.Instance.Play(key);
						string fxname = string.Format("FX_Combo_{0}",combo);
						GameObject fx = AssetManager.Instance.LoadInstance(fxname, FrontRoot.transform, Vector3.zero);
						fx.transform.position = Vector3.zero;
						if (fx != null) {
							AssetManager.Instance.DeSpawn(fx, 1);
						}
					}
				});
			}
		}
		
		/// <summary>
		/// Reuses the cached Text for coord and moves it to pos. If the cached entry reads as null,
		/// as a destroyed Unity object does, the entry is removed and a fresh popup is loaded at
		/// FX_ScoreSize scale and cached.
		/// </summary>
		private Text LoadScoreFX(Vector3 pos, Coordinate coord) {
			Text fx = null;
			if (scoreFXs.ContainsKey(coord)) {
				fx = scoreFXs[coord];
				if (fx == null) {
					scoreFXs.Remove(coord);
				} else {
					fx.transform.localPosition = pos;
				}
			}
			if (fx == null) {
				fx = AssetManager.Instance.LoadInstance(FX_Score, FrontRoot.transform,pos,Vector3.zero,Vector3.one * FX_ScoreSize).GetComponent<Text>();
				scoreFXs.Add(coord,fx);
			}
			return fx;
		}
		
		/// <summary>
		/// pos is turned into FrontRoot local space with z = -150. The text rises 30 units over
		/// 0.8s and starts fading at 0.5s for 0.3s, so both end together at 0.8s. On completion
		/// alpha goes back to 1 and the text is cleared so the cached popup can be reused.
		/// </summary>
		public void PlayAddScoreFX(Vector3 pos, int score, Coordinate coord) {
			pos = FrontRoot.transform.InverseTransformPoint(pos);
			pos.z = -150;
			Text fx = LoadScoreFX(pos, coord);
			fx.text = score.ToString();
			Sequence seq = DOTween.Sequence();
			Tweener moveAc = fx.transform.DOLocalMoveY(pos.y + 30,0.8f);
			Color endColor = fx.color;
			endColor.a = 0;
			Tweener colorAc = fx.DOColor(endColor,0.3f);
			
			seq.Append(moveAc);
			seq.Insert(0.5f,colorAc);
			seq.OnComplete(() =>  {
				endColor.a = 1;
				fx.color = endColor;
				fx.text = null;
			});
		}

		/// <summary>
		/// A single local-space move from `from` to `to`; the effect is despawned when the tween
		/// finishes.
		/// </summary>
		public void PlayBlockFlyToPanFX(Vector3 from, Vector3 to, float duration, Ease type = Ease.Linear) {
			GameObject flyFX = AssetManager.Instance.LoadInstance(FX_FlyToPan, FrontRoot.transform, from);

			flyFX.transform.DOLocalMove(to, duration).SetEase(type).OnComplete(() => {
				AssetManager.Instance.DeSpawn(flyFX);
			});
		}
	
		/// <summary>
		/// 执行连线技能
        /// </summary>
		public void PlaySkillFX(SkillFXArg arg) {
			// Line methods go to the beam effect, square methods to the burst effect, and
			// SameColor and AllBlocks to the same-colour effect; any other method only logs an
			// error.
			if (CoreDefine.IsLineMethod(arg.Method)) {
				PlayEliminateLineFX(arg.MatchType, arg.Center, arg.Method);
			} else if (CoreDefine.IsSquareMethod(arg.Method)) {
				PlayEliminateSquareFX(arg.MatchType, arg.Center, arg.Method);
			} else if (arg.Method == FindBlockMethods.SameColor || arg.Method == FindBlockMethods.AllBlocks) {
				PlayAllSameColorFX(arg.Center, arg.Children);
			} else {
				Debug.LogError("Not a skill fx !");
			}
		}
		
		/// <summary>
		/// 播放全同色块技能特效
        /// </summary>
        /// <param name="start">一般为棋盘中心点</param>
		/// <param name="targets">目标方块列表</param>
		private void PlayAllSameColorFX(Coordinate start, List<ICollectable> targets) {
			// stayTime makes each target explosion, which starts after FLYTIME, end at EXPTIME
			// together with the centre explosion. For example, with EXPTIME 1.5 and FLYTIME 0.5,
			// each target burst lives 1.0s.
			float EXPTIME = PuzzleFxDefine.FIVETIME;
			float FLYTIME = PuzzleFxDefine.FIVEFLYTIME;
			float stayTime = EXPTIME - FLYTIME;
			AudioManager.Instance.Play(AudioType.Audio_FiveCast);
			//全同色块飞行物体
			var data = BlockInstanceDataManager.Instance.GetData(140049).EffectData;
			for (int i = 0; i < targets.Count; i++) {
				Coordinate targetCoord = targets[i].Coord;
				var block = targets[i] as CoreBlock;
				var buff = targets[i] as CoreBlockBuff;
				
				//非空方块播放飞行物体
				if ((block != null && block.MatchType != MatchType.None) || buff != null) {
					Vector3 startPos = m_panScene.CoordinateToWorldPosition(start);
					startPos = FrontRoot.transform.InverseTransformPoint(startPos);
					startPos.z = 0;
					Vector3 destPos = m_panScene.CoordinateToWorldPosition(targetCoord);
					destPos = FrontRoot.transform.InverseTransformPoint(destPos);
					destPos.z = 0;

					// For a buff, the block under it on the pan is used, so the wrapper swap on
					// landing acts on that cell's block.
					if (block == null && buff != null) {
						block = m_panScene.Pan[buff.Coord];
					}

					var flyObj = AssetManager.Instance.LoadInstance(data.EliNames[0], FrontRoot.transform, startPos);
					// When the projectile lands, the target's wrapper is refreshed through
					// ChangeWrapper, and an explosion is placed on BackRoot at the target.
					flyObj.transform.DOLocalMove(destPos, FLYTIME).SetEase(Ease.OutQuad).OnComplete(() => {
						AssetManager.Instance.DeSpawn(flyObj);
						var wrapper = block.Wrapper;
						if (wrapper != null && wrapper.Block != null) {
							m_panScene.ChangeWrapper(wrapper.Block);
						}
						var expObj = AssetManager.Instance.LoadInstance(data.ExplodeName, BackRoot.transform, destPos);
						AssetManager.Instance.DeSpawn(expObj, stayTime);
					});
				}
			}
			
			// 爆炸起始位置，播放爆炸动画
			Vector3 expPos = m_panScene.CoordinateToWorldPosition(start);
			expPos = FrontRoot.transform.InverseTransformPoint(expPos);
			expPos.z = 0;
			// The centre explosion is optional: an empty ExplodeName skips it.
			if (!string.IsNullOrEmpty(data.ExplodeName)) {
				var expObj = AssetManager.Instance.LoadInstance(data.ExplodeName, BackRoot.transform, expPos);
				AssetManager.Instance.DeSpawn(expObj, EXPTIME);
			}
		}

        /// <summary>
        /// 播放矩形技能
        /// </summary>
        /// <param name="matchType">块的匹配类型</param>
        /// <param name="startCoord">开始坐标</param>
        /// <param name="method">查找坐标方法</param>
        private void PlayEliminateSquareFX(MatchType matchType, Coordinate startCoord, FindBlockMethods method) {
			// The effect data comes from the skill block chosen by GetSkillIdFromMatchType. The
			// explosion and the first elimination effect both go under FrontRoot at z = -50.
			Vector3 startPos = m_panScene.CoordinateToWorldPosition(startCoord);
			int skillID = GetSkillIdFromMatchType(matchType, method);
			if (CoreDefine.IsSquareMethod(method)) {
				var eliData = BlockInstanceDataManager.Instance.GetData(skillID).EffectData;
				if (eliData != null) {
					//弹性特效
					startPos = FrontRoot.transform.InverseTransformPoint(startPos);
					startPos.z = -50;
					if (!string.IsNullOrEmpty(eliData.ExplodeName)) {
						var expObj = AssetManager.Instance.LoadInstance(eliData.ExplodeName, FrontRoot.transform, startPos);
						AssetManager.Instance.DeSpawn(expObj, eliData.ExpTime);
					}

					if (!string.IsNullOrEmpty(eliData.EliNames[0])) {
						var eliObj = AssetManager.Instance.LoadInstance(eliData.EliNames[0], FrontRoot.transform, startPos);
						AssetManager.Instance.DeSpawn(eliObj, eliData.EliTime);
					}
				}
			} else {
				Debug.Log("Error to find square!");
			}
		}

        /// <summary>
        /// 播放连线技能
        /// </summary>
        /// <param name="matchType">块的匹配类型</param>
        /// <param name="startCoord">开始坐标</param>
        /// <param name="method">查找坐标方法</param>
        private void PlayEliminateLineFX(MatchType matchType, Coordinate startCoord, FindBlockMethods method) {
			// The start position is measured against BackRoot but the beams are parented to
			// FrontRoot. Match types that cannot be matched fall back to Warrior when the effect
			// data is chosen.
			Vector3 worldPos = m_panScene.CoordinateToWorldPosition(startCoord);
			Vector3 localPos = BackRoot.transform.InverseTransformPoint(worldPos);
			localPos.z = 0;
			if (!CoreDefine.IsMatchable(matchType)) {
				matchType = MatchType.Warrior;
			}

			int skillID = CoreDefine.MatchTypeToTType(matchType);
			var data = BlockInstanceDataManager.Instance.GetData(skillID).EffectData;
			string fxName = data.EliNames[0];
			float playTime = data.EliTime;
        	List<Quaternion> dirs = new List<Quaternion>();
			// Each rotation is one beam direction: Row gives 0 and 180 degrees, Column gives ±90,
			// Cross gives all four, X gives the four diagonals, and each Lean gives one diagonal
			// pair. An unknown method leaves the list empty, so no beam plays.
			switch(method) {
			case FindBlockMethods.Column:
				dirs.Add(Quaternion.Euler(0, 0, 90));
				dirs.Add(Quaternion.Euler(0, 0, -90));
				break;
			case FindBlockMethods.Row:
				dirs.Add(Quaternion.Euler(0, 0, 0));
				dirs.Add(Quaternion.Euler(0, 0, 180));
				break;
			case FindBlockMethods.Cross:
				dirs.Add(Quaternion.Euler(0, 0, 0));
				dirs.Add(Quaternion.Euler(0, 0, 180));
				dirs.Add(Quaternion.Euler(0, 0, 90));
				dirs.Add(Quaternion.Euler(0, 0, -90));
				break;
			case FindBlockMethods.X:
				dirs.Add(Quaternion.Euler(0, 0, 45));
				dirs.Add(Quaternion.Euler(0, 0, -45));
				dirs.Add(Quaternion.Euler(0, 0, 135));
				dirs.Add(Quaternion.Euler(0, 0, -135));
				break;
			case FindBlockMethods.LeftLean:
				dirs.Add(Quaternion.Euler(0, 0, 45));
				dirs.Add(Quaternion.Euler(0, 0, -135));
				break;
			case FindBlockMethods.RightLean:
				dirs.Add(Quaternion.Euler(0, 0, -45));
				dirs.Add(Quaternion.Euler(0, 0, 135));
				break;
			default:
				Debug.LogError("not a line Fx , please check ");
				break;
			}
			
			//播放行列
			for (int i = 0; i < dirs.Count; i++) {
				Quaternion eulerAngle = dirs[i];
				GameObject fx = AssetManager.Instance.LoadInstance(fxName, FrontRoot.transform, localPos);
				
				//计算横线长度
				float angle = eulerAngle.eulerAngles.z;
				int tempAngle = (int)angle;
				Coordinate direction = CoreUtility.GetCoordinateStepFromAngle(tempAngle);
				// 在direction方向上找到第一个边框
				Coordinate borderCoord = m_panScene.Pan.GetFirstBoneCoordinate(startCoord, direction, CoreDefine.IsBone);
				// When a border is found, only x is scaled so the beam stops at it. If the border
				// is 3 units away and kLineFXLength is 6, the x scale is halved. With no border
				// the prefab keeps its default length.
				if (borderCoord != Coordinate.Default) {
					Coordinate realDirection = borderCoord - startCoord;
					float realDistance = realDirection.Length();
					float scale = realDistance / kLineFXLength;
					Vector3 oldScale = fx.transform.localScale;
					fx.transform.localScale = new Vector3(oldScale.x * scale,oldScale.y,oldScale.z);
				}
				fx.transform.localRotation = eulerAngle;
				AssetManager.Instance.DeSpawn(fx, playTime);
			}
		}

		/// <summary>
		/// Faceless wrappers use a shared halo and other blocks use their data's ChooseHalo; an
		/// empty name shows nothing. m_chooseHalo is cleared first, so it only ever holds the halo
		/// from the latest call.
		/// </summary>
		public void PlayBlockChooseFX(Coordinate coord) {
			PuzzleBlockWrapper wrapper = m_panScene[coord];
			m_chooseHalo = null;
			string fxName = string.Empty;
			if (wrapper.IsNoFace) {
				fxName = string.Format("FX_Choose_Block_NoFace");
			} else {
				fxName = wrapper.Block.Data.ChooseHalo;
			}
			if (!string.IsNullOrEmpty(fxName)) {
				m_chooseHalo = AssetManager.Instance.LoadInstance(fxName, FrontRoot.transform);
				m_chooseHalo.transform.position = m_panScene.CoordinateToWorldPosition(coord, new Vector2(-1,0));
			}
		}

		private GameObject m_chooseHalo;

		/// <summary>
		/// Despawns only the halo stored by the most recent PlayBlockChooseFX; Unity's object bool
		/// check skips a missing or destroyed one.
		/// </summary>
		public void HideBlockChooseFX() {
			if (m_chooseHalo) {
				AssetManager.Instance.DeSpawn(m_chooseHalo);
			}
		}

		/// <summary>
		/// Plays the same switch effect on both cells, under BackRoot, with a lifetime read from
		/// effect data entry 75.
		/// </summary>
		public void PlaySwitchFailFX(Coordinate c1, Coordinate c2) {
			Coordinate[] coords = new Coordinate[] { c1, c2 };
			for (int i = 0; i < coords.Length; i++) {
				GameObject fx = AssetManager.Instance.LoadInstance("FX_Switch", BackRoot.transform);
				fx.transform.position = m_panScene.CoordinateToWorldPosition(coords[i]);
							
				BlockEffectData data = BlockEffectDataManager.Instance.GetData(75);
				AssetManager.Instance.DeSpawn(fx, data.EliTime);
			}
		}

		/// <summary>
		/// Single crystal-switch effect under FrontRoot, with its lifetime read from effect data
		/// entry 76.
		/// </summary>
		public void PlayCrystalSwitchFX(Coordinate c) {
			GameObject fx = AssetManager.Instance.LoadInstance("FX_Crystal_Switch", FrontRoot.transform);
			fx.transform.position = m_panScene.CoordinateToWorldPosition(c);
			BlockEffectData data = BlockEffectDataManager.Instance.GetData(76);
			AssetManager.Instance.DeSpawn(fx, data.EliTime);
		}

		/// <summary>
		/// A block type of 0 means the match type has no colour, so a random type from the pan's
		/// OnBattleTypes is used. The first skill of that type whose ExplodeType equals method is
		/// returned, and an X skill also satisfies LeftLean or RightLean. If none matches, the
		/// normal type value itself is returned.
		/// </summary>
		private int GetSkillIdFromMatchType(MatchType matchType, FindBlockMethods method) {
			int type = CoreDefine.MatchTypeToBlockType(matchType);
			if (type == 0) {
				int randIndex = Random.Range(0, m_panScene.Pan.OnBattleTypes.Length);
				type = (int)m_panScene.Pan.OnBattleTypes[randIndex];
			}

			List<BlockType> ids = CoreDefine.NormalToSkill(type);
			for (int i = 0; i < ids.Count; i++) {
				int id = (int)ids[i];
				FindBlockMethods tmpMethod = BlockInstanceDataManager.Instance.GetData(id).ExplodeData.ExplodeType;
				if (method == tmpMethod ||(method == FindBlockMethods.LeftLean && tmpMethod == FindBlockMethods.X) ||(method == FindBlockMethods.RightLean && tmpMethod == FindBlockMethods.X)) {
					type = id;
					break;
				}
			}

			return type;
		}

		// Update is called once per frame
		void Update() {
			// Without this per-frame tick, timer events queued on m_timer would never fire.
			if (m_timer != null) {
				m_timer.Update();
			}
		}

		public void PlayParticle(GameObject obj) {
			obj.SetActive(true);
		}
		public void StopParticle(GameObject obj) {
			obj.SetActive(false);
		}

		/// <summary>
		/// Converts a board coordinate to a world position and passes it on to the overload below.
		/// </summary>
		public GameObject PlayGeneralBlockFXFromPool(Coordinate coord,string fxName,Transform parentTransform, float playTime ,Callback<GameObject> cb = null) {
			Vector3 worldPos = m_panScene.CoordinateToWorldPosition(coord);
			return PlayGeneralBlockFXFromPool(worldPos, fxName, parentTransform, playTime, cb);
		}

		/// <summary>
		/// Returns the instance at once so callers can tween it. After playTime on m_timer it is
		/// despawned, and only then is cb called with it.
		/// </summary>
		public GameObject PlayGeneralBlockFXFromPool(Vector3 worldPos,string fxName,Transform parentTransform, float playTime ,Callback<GameObject> cb) {
			var obj = AssetManager.Instance.LoadInstance(fxName, parentTransform);
			obj.transform.position = worldPos;
			m_timer.AddTimerEvent(playTime,()=> {
				AssetManager.Instance.DeSpawn(obj);
				if (cb != null) {
					cb(obj);
				}
			});
			return obj;
		}

		/// <summary>
		/// GetMateWorldPos fills coords in step with the returned positions, so coords[i] is the
		/// mate at matesWorldPos[i]; a zero position is skipped. Each projectile travels from the
		/// block to the character over playTime, which is also its despawn delay.
		/// </summary>
		public void PlayFlyCharBlockFX(CoreBlock block) {
			List<Coordinate> coords = new List<Coordinate>();
			List<Vector3> matesWorldPos = m_panScene.BattleMain.m_ActionManager.GetMateWorldPos(block.Type,coords);
			for (int i = 0; i < matesWorldPos.Count; i++) {
				Vector3 charPos = matesWorldPos[i];
				if (charPos != Vector3.zero) {
					BlockEffectData effData = BlockInstanceDataManager.Instance.GetData(block.ID).BlockFlyCharEffectData; 
					if (effData != null && effData.Id > 0) {
						string fxName = effData.EliNames[0];
						float playTime = effData.EliTime;
						var obj = PlayGeneralBlockFXFromPool(block.Coord, fxName, FrontRoot.transform, playTime, null);
						UICharHpController uiHpCtrl = m_panScene.BattleMain.MatesMap[coords[i]].UIController;
						Sequence seq = DOTween.Sequence();
						Tweener move = obj.transform.DOMove(charPos,playTime);
						seq.Append(move);
						// On arrival it plays the block's hit effect at the character and advances
						// that character's delayed-elimination counter display.
						seq.OnComplete(() => {
							//播放接收特效
							BlockEffectData hitCharEffData = BlockInstanceDataManager.Instance.GetData(block.ID).BlockHitCharEffectData;
							GameObject fx = AssetManager.Instance.LoadInstance(hitCharEffData.EliNames[0], FrontRoot.transform);
							fx.transform.position = charPos;
							uiHpCtrl.ShowNextDelayEliminateCount();
							AssetManager.Instance.DeSpawn(fx, hitCharEffData.EliTime);
						});
					}
				}

			}
		}
		
		/// <summary>
		/// The grass stays for lifeTime seconds, then plays its fade-out state and is despawned
		/// 0.5s later.
		/// </summary>
		public void PlayAppearGrassAction(Coordinate coord,float lifeTime) {
			Vector3 worldPos = m_panScene.CoordinateToWorldPosition(coord);
			GameObject fx = AssetManager.Instance.LoadInstance("FX_MoleNormal_Grassappear", m_panScene.FXManager.FrontRoot.transform);
			fx.transform.position = worldPos;
			m_timer.AddTimerEvent(lifeTime,()=>{
				var anim = fx.GetComponent<Animator>();
				anim.Play("FX_MoleNormal_GrassFadeOut");
				AssetManager.Instance.DeSpawn(fx, 0.5f);
			});
		}

		/// <summary>
		/// Effects landing on pan-block types go behind under BackRoot and the rest go in front;
		/// either way they last 1.2s.
		/// </summary>
		public void PlaySkillFlyEndEffect(Coordinate coord,string effectName,int toBlockType) {
			Transform pare = null;
			if (CoreDefine.IsPanBlock(toBlockType)) {
				pare = BackRoot.transform;
			} else {
				pare = FrontRoot.transform;
			}
			PlayGeneralBlockFXFromPool(coord,effectName,pare,1.2f,null);
		}

		/// <summary>
		/// World-position overload with the same parent choice and 1.2s lifetime.
		/// </summary>
		public void PlaySkillFlyEndEffect(Vector3 worldPos,string effectName,int toBlockType) {
			Transform pare = null;
			if (CoreDefine.IsPanBlock(toBlockType)) {
				pare = BackRoot.transform;
			} else {
				pare = FrontRoot.transform;
			}
			PlayGeneralBlockFXFromPool(worldPos,effectName,pare,1.2f,null);
		}

		/// <summary>
		/// The effect flies from the big block to its gift cell in 0.2s. It then rereads the gift
		/// cell's position and moves there in 0.1s before refreshing the gift block and showing a
		/// 0.3s explosion on BackRoot.
		/// </summary>
		public void PlayBigBlockGenerateBlock(CoreBigBlock bigBlock) {
			Transform baseTrans = FrontRoot.transform;
			Vector3 destPos = m_panScene.CoordinateToWorldPosition(bigBlock.Coord);
			destPos = baseTrans.InverseTransformPoint(destPos);
			destPos.z = 0;

			Vector3 endPos = m_panScene.CoordinateToWorldPosition(bigBlock.GiftCoord);
			endPos = baseTrans.InverseTransformPoint(endPos);
			endPos.z = 0;
			
			BlockEffectData data = bigBlock.Data.EffectData;
			var flyObj = AssetManager.Instance.LoadInstance(data.EliNames[0], baseTrans, destPos);
			flyObj.transform.DOLocalMove(endPos, 0.2f).SetEase(Ease.OutQuad).OnComplete(() => {
				endPos = m_panScene.CoordinateToWorldPosition(bigBlock.GiftCoord);
				endPos = baseTrans.InverseTransformPoint(endPos);
				flyObj.transform.DOLocalMove(endPos,0.1f).OnComplete(()=> {
					AssetManager.Instance.DeSpawn(flyObj);
					m_panScene.RefreshBlock(bigBlock.GiftBlock.Coord);
					var expObj = AssetManager.Instance.LoadInstance(data.ExplodeName, BackRoot.transform, endPos);
					AssetManager.Instance.DeSpawn(expObj, 0.3f);
				});
			});
		}

		/// <summary>
		/// The flight path runs from startpos, through a control point, to the score root. With
		/// start (0,0,0) and end (5,5,0) the middle point is (1,2.5,0), because it is 0.2 times
		/// their sum raised by 1.5. The sprite name combines type and value, such as "Move_3".
		/// </summary>
		public void PlayAddTimeOrMoveFx(AddType type,int addvalue ,Vector3 startpos) {
			var seq = DOTween.Sequence();

			string fxname = string.Empty;
			if (type == AddType.Move) {
				fxname = "FX_AddMoveFly";
			}  else {
				fxname = "FX_AddTimeFly";
			}

			Vector3[] paths = new Vector3[3];
			paths[0] = startpos;
			paths[2]= m_panScene.ScoreRoot.transform.position;
			paths[1] = (paths[0] + paths[2])*0.2f + new Vector3(0, 1.5f, 0);   

			var flyObj = AssetManager.Instance.LoadInstance(fxname, m_panScene.FXFrontCanvas.transform);
			flyObj.transform.localScale = flyObj.transform.localScale * 2;
			flyObj.transform.position = paths[0];

			var image = flyObj.GetComponent<Image>();
			if (image != null) {
				var sprtiename = string.Format("{0}_{1}", type.ToString(), addvalue);
				if (sprtiename != string.Empty) {
					image.sprite = SpriteUtility.GetSprite(sprtiename);
				}
			}

			Callback addCallback = ()=> {
				RefreshLimitArg arg = new RefreshLimitArg();
				arg.type = type;
				arg.count = addvalue;
				Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, arg);
			};

			// Extra moves are applied as soon as the effect starts, while extra time is applied
			// when the projectile arrives. The UI refresh event fires on arrival in both cases.
			if (type == AddType.Move) {
				addCallback();
			}

			var first = flyObj.transform.DOPath(paths,0.5f,PathType.CatmullRom,PathMode.Full3D).SetEase(Ease.InSine).OnComplete(()=> {
				if (type == AddType.Time) {
					addCallback();
				}
				
				Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);
				AssetManager.Instance.DeSpawn(flyObj);
			});
			seq.Append(first);

			// After the 0.5s flight, the score root pulses to 1.2 and back, 0.2s each way.
			var scaleTime = m_panScene.ScoreRoot.transform.DOScale(1.2f,0.2f).SetLoops(2,LoopType.Yoyo);
			seq.Append(scaleTime);
		}
	}
}
