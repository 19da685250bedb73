/*
 * Runs block-board skills cast by battle characters. LoadSkill queues skills of type Block.
 * PerformSkill resolves the whole queue in one pass and builds a single DOTween sequence of fly
 * effects. FinishPlaySkill later commits any pending eliminations and moves the scene's check
 * nodes on. Board data changes at once, while visuals refresh when each fly tween lands; lasting
 * score and skill-cost effects are stored as LastSkillInfo, applied when loaded and undone by
 * RoundEnd once their counter drops below zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// Holds per-turn skill state in lists. PerformSkill fills them, and FinishPlaySkill or Reset
    /// empties them; Update drives the private Timer every frame.
    /// </summary>
    public class PuzzleSkillManager : MonoBehaviour
    {
        /// <summary>
        /// Duration in seconds of every fly tween here. The collect icon also waits this long, so
        /// an exchange-buff collect ends at twice this value, 0.8 s.
        /// </summary>
        public const float FLYTOPANTIME = 0.4f;
        const string SKILLPROFILE = "Pre_SkillProfile";
        PuzzlePanScene m_panScene;
        Timer m_timer;
        /// <summary>
        /// Skills queued by LoadSkill; PerformSkill resolves all of them and clears the list in one
        /// call.
        /// </summary>
        List<SkillToPanEventArg> m_skillList = new List<SkillToPanEventArg>();
        /// <summary>
        /// Lasting score or skill-cost effects, each with a LastRound counter that RoundEnd
        /// decrements.
        /// </summary>
        List<LastSkillInfo> m_lastSkillInfo = new List<LastSkillInfo>();
        /// <summary>
        /// Eliminations chosen by PerformSkill, held until FinishPlaySkill passes them to the pan
        /// as matched units.
        /// </summary>
        List<CoreMatchListUnit> m_playerSkillEliminateUnits = new List<CoreMatchListUnit>();
        /// <summary>
        /// Marker objects placed over cells chosen for elimination; FinishPlaySkill despawns them.
        /// </summary>
        List<GameObject> m_profiles = new List<GameObject>();
        /// <summary>
        /// Obstacle cells already picked by an eliminate skill in this batch, so a later skill in
        /// the same batch skips them; cleared by FinishPlaySkill and Reset.
        /// </summary>
        List<Coordinate> m_skillScenter = new List<Coordinate>();
        public PuzzlePanScene PanScene
        {
            get
            {
                return m_panScene;
            }
        }
        public List<SkillToPanEventArg> SkillList
        {
            get
            {
                return m_skillList;
            }
        }
        /// <summary>
        /// Must run before the methods that use the scene or the timer. Reset calls m_timer and
        /// PerformSkill reads m_panScene, and neither checks for null.
        /// </summary>
        public void AtStart(PuzzlePanScene panScene)
        {
            m_panScene = panScene;
            m_timer = new Timer();
        }
        /// <summary>
        /// Drops all queued, pending and lasting skill state. Effects already applied by
        /// HandleLastRoundSkill are not reversed here, since ReleaseSkill is not called.
        /// </summary>
        public void Reset()
        {
            m_skillList.Clear();
            m_playerSkillEliminateUnits.Clear();
            m_profiles.Clear();
            m_skillScenter.Clear();
            m_lastSkillInfo.Clear();
            m_timer.RemoveAllTimerEvent();
        }
        /// <summary>
        /// Only skills whose SkillData type is Block are queued; any other type is ignored. The
        /// argument object itself is stored, not a copy of its values.
        /// </summary>
        public void LoadSkill(SkillToPanEventArg arg)
        {
            SkillData data = SkillDataManager.Instance.GetData(arg.Info.SkillID);
            if (data.Type == SkillType.Block)
            {
                m_skillList.Add(arg);
            }
        }
        /// <summary>
        /// Called once per round to age lasting effects. The index only advances when an entry
        /// survives, because ReleaseSkill removes the entry and shifts the next one into slot i.
        /// Example: LastRound 1 becomes 0 and survives the first call, then becomes -1 and is
        /// released on the second.
        /// </summary>
        public void RoundEnd()
        {
            int i = 0;
            while (i < m_lastSkillInfo.Count)
            {
                m_lastSkillInfo[i].LastRound--;
                if (m_lastSkillInfo[i].LastRound < 0)
                {
                    ReleaseSkill(m_lastSkillInfo[i]);
                }
                else
                {
                    i++;
                }
            }
        }
        /// <summary>
        /// Undoes what HandleLastRoundSkill applied. For DeScore it sets the score state back with
        /// Add for each affected block's match type; for SkillCost it restores the configured
        /// SkillCostBlock cost.
        /// </summary>
        private void ReleaseSkill(LastSkillInfo info)
        {
            if (info.Type == BSType.DeScore)
            {
                for (int j = 0; j < info.AffectTypes.Count; j++)
                {
                    BlockType bt = info.AffectTypes[j];
                    BlockInstanceData data = BlockInstanceDataManager.Instance.GetData((int)bt);
                    m_panScene.PuzzleCounter.CoreCounter.ChangeScoreState(data.MatchData.MatchType, ScoreChangeType.Add);
                }
            }
            else if (info.Type == BSType.SkillCost)
            {
                m_panScene.Pan.SkillSpawner.ChangeSkillCost(GameConfigDataManager.Instance.SkillCostBlock);
            }

            // This removal is what lets RoundEnd keep its index unchanged after a release.
            m_lastSkillInfo.Remove(info);
        }
        /// <summary>
        /// True while any Block skill is queued and not yet performed.
        /// </summary>
        public bool CheckSkill()
        {
            return SkillList.Count > 0 ? true : false;
        }
        /// <summary>
        /// Resolves every queued skill in list order. Each skill looks up its BlockSkillData, picks
        /// target cells, changes board data at once and adds fly tweens to one shared sequence,
        /// which plays at the end. The node passed in is ended from the sequence's completion only
        /// when no eliminate skill found cells; otherwise this method leaves it open.
        /// </summary>
        public void PerformSkill(CheckNode node)
        {
            CoreBlockPan pan = m_panScene.Pan;
            // Every fly tween is Joined into this sequence, so all start together and the sequence
            // lasts as long as the longest one.
            Sequence skillSequence = DOTween.Sequence();
            // Any eliminate skill that finds cells clears this flag, which stops the sequence from
            // ending the node.
            bool playBossFlash = true;
            for (int i = 0; i < m_skillList.Count; i++)
            {
                SkillToPanEventArg arg = m_skillList[i];
                SkillData data = SkillDataManager.Instance.GetData(arg.Info.SkillID);
                BlockSkillData skillData = BlockSkillDataManager.Instance.GetData(data.TypeArg1);
                
                // A missing skill table entry logs an error and skips only this skill; the rest of
                // the queue still runs.
                if (skillData == null)
                {
                    Debug.LogError("Error to spawn skill : " + data.TypeArg1);
                    continue;
                }
                // The cast position is moved into FrontRoot local space, because every fly tween
                // below uses DOLocalMove on objects parented to FrontRoot.
                Vector3 from = m_panScene.FXManager.FrontRoot.transform.InverseTransformPoint(arg.Info.Pos);
                // TurnBlock skills change the chosen cells to a new block, pan block or buff type.
                if (skillData.SkillType == BSType.TurnBlock)
                {
                    // 0 means no target type; it stays 0 when ToType is null or empty.
                    int toType = 0; //use to generate block
                    if (skillData.ToType != null && skillData.ToType.Count != 0)
                    {
                        // Shield and pill targets take their colour from a random match type the
                        // spawner currently uses. Here the first ToType entry only selects the
                        // shield or pill family.
                        if (CoreDefine.IsShield(skillData.ToType[0]) || CoreDefine.IsPillBlock(skillData.ToType[0]))
                        {
                            List<MatchType> onMatchType = m_panScene.Pan.Spawner.OnMatchTypes;
                            int random = UnityEngine.Random.Range(0, onMatchType.Count);
                            MatchType matchtype = onMatchType[random];

                            if (CoreDefine.IsShield(skillData.ToType[0]))
                            {
                                toType = (int)CoreDefine.MatchTypeToShield(matchtype);
                            }

                            else
                            {
                                toType = (int)CoreDefine.MatchTypeToPill(matchtype);
                            }
                        }
                        else
                        {
                            // Other types pick one ToType entry at random; with a single entry,
                            // that entry is always used.
                            toType = skillData.ToType[UnityEngine.Random.Range(0, skillData.ToType.Count)];
                        }
                    }
                    else
                    {
                        toType = 0;
                    }

                    // The layer comes from ToBuffType when it is set, and from the target type
                    // otherwise. Example: ToBuffType 0 and toType 5 looks up layer 5.
                    int layertype = skillData.ToBuffType == 0 ? toType : skillData.ToBuffType;

                    PanLayer layer = pan.GetPanlayer(layertype);
                    // A skill with no placeable target type and no buff type does nothing further.
                    if (CoreDefine.IsPanBlock(toType) || CoreDefine.IsBlock(toType) || CoreDefine.IsBuff(skillData.ToBuffType))
                    {
                        List<CoreBlock> targets = new List<CoreBlock>();
                        List<CorePanBlock> panTargets = new List<CorePanBlock>();
                        // The two random methods gather candidate cells here. Any other method
                        // uses the pan's trigger function further down.
                        if (skillData.ToTargetType == FindBlockMethods.RowOneRandom || skillData.ToTargetType == FindBlockMethods.RandomCount)
                        {
                            List<Coordinate> list = new List<Coordinate>();
                            Dictionary<int, List<Coordinate>> piority = new Dictionary<int, List<Coordinate>>();
                            List<Coordinate> choosecrds = new List<Coordinate>();
                            List<Coordinate> avoidCrds = new List<Coordinate>();
                            // Cells the level data marks to avoid are collected once and later
                            // subtracted from the candidates.
                            List<CoordinateData> avoidCrdDatas = m_panScene.CurrentLevelData.AvoidCoords;
                            if (avoidCrdDatas.Count > 0)
                            {
                                for (int j = 0; j < avoidCrdDatas.Count; j++)
                                {
                                    CoordinateData data1 = avoidCrdDatas[j];
                                    avoidCrds.Add(data1.Coord);
                                }
                            }
                            if (skillData.ToTargetType == FindBlockMethods.RowOneRandom)
                            {
                                // RowOneRandom only considers the top row, keeping cells where the
                                // pan says the target kind can be placed. No preference lists are
                                // built on this path.
                                List<Coordinate> topRowCoordList = pan.GetTopRowCoords();
                                for (int j = 0; j < topRowCoordList.Count; j++)
                                {
                                    Coordinate coord = topRowCoordList[j];
                                    if ((CoreDefine.IsPanBlock(toType) && pan.CanPlacePanBlock(coord)) ||
                                        (CoreDefine.IsBlock(toType) && pan.CanPlaceBlock(coord)) ||
                                        (CoreDefine.IsBuff(toType) && pan.CanPlaceBuff(coord)))
                                    {
                                        list.Add(coord);
                                    }
                                }
                            }
                            else
                            {
                                // RandomCount takes every suitable cell for the target kind. The
                                // tests run in order (pan block, pill, block, then buff), and the
                                // first match decides which pan query is used.
                                if (CoreDefine.IsPanBlock(toType))
                                {
                                    list = pan.GetAllPanBlockableCoords(skillData.ShouldFindAll);
                                }
                                else if (CoreDefine.IsPillBlock(toType))
                                {
                                    list = pan.GetAllSameColorBlock(toType);
                                }
                                else if (CoreDefine.IsBlock(toType))
                                {
                                    list = pan.GetAllBlockableCoords(skillData.ShouldFindAll);
                                }
                                else if (CoreDefine.IsBuff(skillData.ToBuffType))
                                {
                                    list = pan.GetAllBuffableCoords();
                                }
                                // Shields are kept off the Envelop's down coordinates.
                                if (CoreDefine.IsShield(toType))
                                {
                                    List<Coordinate> downRowList = pan.Envelop.GetDownCoords();
                                    list.SubstractList(downRowList);
                                }

                                if (avoidCrds.Count > 0)
                                {
                                    list.SubstractList(avoidCrds);
                                }
                                // One priority list is built per distinct prefer type, by the pan,
                                // from the already filtered list. A repeated entry in PreferList
                                // reuses the first list built for it.
                                for (int j = 0; j < skillData.PreferList.Count; j++)
                                {
                                    int preferType = skillData.PreferList[j];
                                    if (!piority.ContainsKey(preferType))
                                    {
                                        List<Coordinate> piorityCrd = pan.GetPriorCoords(list, preferType);
                                        piority.Add(preferType, piorityCrd);
                                    }
                                }
                            }
                            
                            // When there are no more candidates than the wanted count, all of them
                            // are taken and no random pick happens. Example: 2 candidates and
                            // ToTargetArg0 3 takes both.
                            if (list.Count <= skillData.ToTargetArg0)
                            {
                                choosecrds = list;
                            }
                            else
                            {
                                // Each slot draws from the prefer type at its own index and falls
                                // back to the first prefer type once the slots outrun PreferList.
                                // Example: PreferList [A, B] and count 3 draws from A, B, then A.
                                // An empty priority list leaves that slot unfilled in this pass.
                                for (int j = 0; j < skillData.ToTargetArg0; j++)
                                {
                                    int preferToDone = j;
                                    if (j >= skillData.PreferList.Count)
                                    {
                                        preferToDone = 0;
                                    }
                                    int preferType = skillData.PreferList[preferToDone];
                                    List<Coordinate> piorityCrd = piority[preferType];
                                    if (avoidCrds.Count > 0)
                                    {
                                        piorityCrd.SubstractList(avoidCrds);
                                    }
                                    if (piorityCrd.Count > 0)
                                    {
                                        int random = UnityEngine.Random.Range(0, piorityCrd.Count);
                                        Coordinate chosen = piorityCrd[random];
                                        choosecrds.Add(chosen);
                                        //筛除剩余的
                                        foreach (var item in piority)
                                        {
                                            // A chosen cell is removed from every priority list
                                            // and from the general list, so no cell can be chosen
                                            // twice.
                                            item.Value.Remove(chosen);
                                        }
                                        list.Remove(chosen);
                                    }
                                }
                                // Slots the priority pass left empty are filled at random from
                                // what remains, stopping early if the list runs out.
                                if (list.Count != 0)
                                {
                                    while (choosecrds.Count < skillData.ToTargetArg0)
                                    {
                                        int random = UnityEngine.Random.Range(0, list.Count);
                                        choosecrds.Add(list[random]);
                                        list.RemoveAt(random);
                                        if (list.Count == 0)
                                            break;
                                    }
                                }
                            }

                            // Pan block types take their targets from the pan-block array; every
                            // other type takes them from the block array.
                            for (int j = 0; j < choosecrds.Count; j++)
                            {
                                Coordinate coord = choosecrds[j];
                                if (CoreDefine.IsPanBlock(toType))
                                {
                                    panTargets.Add(pan.PanBlockArray[coord.x, coord.y]);
                                }
                                else
                                {
                                    targets.Add(pan.BlockArray[coord.x, coord.y]);
                                }
                            }
                        }
                        else
                        {
                            // Other methods ask the pan for a trigger function. The input carries
                            // no centre, only the target count and the size argument.
                            TriggerDelegate method = pan.GetTriggerFunc(skillData.ToTargetType);
                            TriggerInput input = new TriggerInput(null, skillData.ToTargetArg0, skillData.ToTargetArg2);
                            List<Coordinate> candidates = method(input);
                            List<Coordinate> jamCoords = new List<Coordinate>(); //for jam type, validate candidate
                            // For jam types, only candidates covered by some special block are
                            // copied into jamCoords. A cell covered by two special blocks is added
                            // twice.
                            if (CoreDefine.IsJam(toType))
                            {
                                for (int j = 0; j < candidates.Count; j++)
                                {
                                    for (int k = 0; k < pan.SpecialBlocks.Count; k++)
                                    {
                                        if (pan.SpecialBlocks[k].CoverCoords.Contains(candidates[j]))
                                        {
                                            jamCoords.Add(candidates[j]);
                                        }
                                    }
                                }
                            }
                            // Square methods with a size set discard the trigger's result and
                            // search the whole blockable board for a square of that size.
                            if (CoreDefine.IsSquareMethod(skillData.ToTargetType) &&
                                skillData.ToTargetArg2 != BlockSize.Default)
                            {
                                List<Coordinate> results = new List<Coordinate>();
                                candidates = pan.GetAllBlockableCoords(false);
                                bool shouldHaveJuice = false;
                                // Preferred cells become the first set of starting points. A juice
                                // preference asks TryLocateSize for a square that contains juice.
                                for (int j = 0; j < skillData.PreferList.Count; j++)
                                {
                                    int piority = skillData.PreferList[j];
                                    List<Coordinate> piorityCrd = pan.GetPriorCoords(candidates, piority);
                                    jamCoords.AddRange(piorityCrd);
                                    if (CoreDefine.IsJuice(piority))
                                    {
                                        shouldHaveJuice = true;
                                    }
                                }
                                // There are two attempts: the preferred or jam cells first, then
                                // every blockable cell. The loop stops after the first attempt
                                // that yields results.
                                List<Coordinate>[] trys = {jamCoords, candidates};
                                for (int j = 0; results.Count == 0 && j < 2; j++)
                                {
                                    List<Coordinate> start = trys[j];
                                    if (pan.TryLocateSize(skillData.ToTargetArg2, start, layer, results, shouldHaveJuice))
                                    {
                                        //found
                                        for (int k = 0; k < results.Count; k++)
                                        {
                                            Coordinate coord = results[k];
                                            // The layer found from layertype, not toType, decides
                                            // which array supplies the square's cells.
                                            if (layer == PanLayer.Pan)
                                            {
                                                panTargets.Add(pan.PanBlockArray[coord.x, coord.y]);
                                            }
                                            else
                                            {
                                                targets.Add(pan.BlockArray[coord.x, coord.y]);
                                            }
                                        }
                                    }
                                }
                                if (results.Count == 0)
                                {
                                    Debug.LogWarning("Cant Place Square  " + skillData.ToTargetArg2);
                                }
                            }
                            else
                            {
                                // Without a square size, each candidate is kept only if the target
                                // kind can be placed there. Buffs, like blocks, take their targets
                                // from the block array.
                                for (int j = 0; j < candidates.Count; j++)
                                {
                                    Coordinate coord = candidates[j];
                                    if (CoreDefine.IsPanBlock(toType) && pan.CanPlacePanBlock(coord))
                                    {
                                        panTargets.Add(pan.PanBlockArray[coord.x, coord.y]);
                                    }
                                    else if (CoreDefine.IsBlock(toType) && pan.CanPlaceBlock(coord))
                                    {
                                        targets.Add(pan.BlockArray[coord.x, coord.y]);
                                    }
                                    else if (CoreDefine.IsBuff(toType) && pan.CanPlaceBuff(coord))
                                    {
                                        targets.Add(pan.BlockArray[coord.x, coord.y]);
                                    }
                                }
                            }
                        }

                        if (CoreDefine.IsPanBlock(toType))
                        {
                            for (int j = 0; j < panTargets.Count; j++)
                            {
                                CorePanBlock block = panTargets[j];
                                Coordinate coord = block.Coord;
                                // The fly destination, in FX space, for the target cell.
                                Vector3 to = m_panScene.CoordinateToFXPostion(coord);
                                
                                // One fly effect is spawned per target, at the cast position.
                                GameObject fx = AssetManager.Instance.LoadInstance(skillData.FlyName, m_panScene.FXManager.FrontRoot.transform, from, Vector3.zero, Vector3.one);
                                
                                // Under the exchange buff the cell is not changed. Instead, a
                                // collect icon for toType appears at the cell when the fly lands,
                                // moves to the fixed coordinate (8, 10), and then credits toType
                                // to the counter through an eliminate-collect event.
                                if (arg.IsInExchangeSkillBuff)
                                {
                                    Vector3 collectFrom = CoreUtility.CoordinateToPosition(coord);
                                    GameObject wrapper = AssetManager.Instance.LoadInstance("FX_BlockCollect", m_panScene.FXManager.FrontRoot.transform, collectFrom, Vector3.zero, Vector3.one);
                                    wrapper.GetComponent<UnityEngine.UI.Image>().sprite = SpriteUtility.GetSprite(BlockInstanceDataManager.Instance.GetData(toType).Name);
                                    Vector3 gatherTo = CoreUtility.CoordinateToPosition(new Coordinate(8, 10));
                                    // The icon stays hidden until the fly lands. Its tween is
                                    // delayed by FLYTOPANTIME, so it starts moving just as the fly
                                    // tween ends.
                                    wrapper.SetActive(false);
                                    skillSequence.Join(fx.transform.DOLocalMove(to, FLYTOPANTIME).SetEase(Ease.Linear).OnComplete(() =>
                                    {
                                        AssetManager.Instance.DeSpawn(fx);
                                        wrapper.SetActive(true);
                                    }));
                                    skillSequence.Join(wrapper.transform.DOLocalMove(gatherTo, FLYTOPANTIME).SetEase(Ease.Linear).SetDelay(FLYTOPANTIME).OnComplete(() =>
                                    {
                                        AssetManager.Instance.DeSpawn(wrapper);
                                        EliminateCollectArg e = new EliminateCollectArg();
                                        CoreBlockCollectCommand collect = new CoreBlockCollectCommand(m_panScene.Pan);
                                        // The collect command counts one block of toType; the
                                        // event carries it to whatever handles eliminate collects.
                                        collect.counter.AddBlock(toType, true, false);
                                        e.Commands.Add(collect);
                                        Singleton<EventSystem>.Instance.FireEliminateCollectEvent(this, e);
                                    }));
                                }
                                else
                                {
                                    //boss change
                                    if (arg.Info.Controller != null)
                                    {
                                        // Enemy skills that were shielded leave the board
                                        // unchanged. The effect flies in, a particle plays at the
                                        // impact point, and then the effect flies back 100 units
                                        // left and 100 up while fading out.
                                        if (arg.Info.Controller.CharGroup == Garvibex.Battle.CharacterGroup.Enemy)
                                        {
                                            if (arg.IsSkillBeSheilded)
                                            {
                                                // A nested sequence makes the return leg wait for
                                                // the impact; the nested sequence is then joined
                                                // into the shared one.
                                                Sequence skillsequece = DOTween.Sequence();
                                                skillsequece.Append(fx.transform.DOLocalMove(to, FLYTOPANTIME).SetEase(Ease.Linear).OnComplete(() =>
                                                {
                                                    ParticleFactory.CreatParticle(40001, m_panScene.FXManager.FrontRoot.transform.transform, to, Vector3.zero, true);
                                                }));
                                                Vector3 recoveryTo = to + new Vector3(-100, 100, 0);
                                                CanvasGroup canvs = fx.GetComponent<CanvasGroup>();
                                                skillsequece.Append(fx.transform.DOLocalMove(recoveryTo, FLYTOPANTIME).OnComplete(() =>
                                                {
                                                    // Alpha is set back to 1 before despawning, so the
                                                    // object is handed back opaque.
                                                    if (canvs!=null)
                                                    {
                                                        canvs.alpha = 1.0f;
                                                    }
                                                    AssetManager.Instance.DeSpawn(fx);
                                                }));
                                                // The fade is joined to the last appended step, so
                                                // it runs during the return leg. Without a
                                                // CanvasGroup, the effect returns without fading.
                                                if (canvs!=null)
                                                {
                                                    float fromalpha = 1.0f;
                                                    skillsequece.Join(DOTween.To(() => { return fromalpha; }, k => { fromalpha = k; }, 0, FLYTOPANTIME).OnUpdate(() =>
                                                     {
                                                         canvs.alpha = fromalpha;
                                                     }));
                                                }
                                                skillSequence.Join(skillsequece);
                                            }
                                            else
                                            {
                                                // This runs before the type change, while the pan
                                                // block still holds its old type.
                                                m_panScene.CheckPanBlockNegativeCollect(block, toType);
                                                // The data changes now. The cell's visuals refresh,
                                                // the boss flash is turned off and any end effect
                                                // plays only when the fly lands.
                                                pan.PanBlockChangeToType(block, toType);
                                                skillSequence.Join(fx.transform.DOLocalMove(to, FLYTOPANTIME).SetEase(Ease.Linear).OnComplete(() =>
                                                {
                                                    AssetManager.Instance.DeSpawn(fx);
                                                    m_panScene.RefreshPanBlock(coord);
                                                    m_panScene.PlayBossSkillFlash(false);
                                                    //Play fly fx
                                                    if (!string.IsNullOrEmpty(skillData.FlyEndEffect))
                                                    {
                                                        m_panScene.FXManager.PlaySkillFlyEndEffect(coord, skillData.FlyEndEffect, toType);
                                                    }
                                                }));
                                            }
                                            
                                        }
                                        else if (arg.Info.Controller.CharGroup == Garvibex.Battle.CharacterGroup.Mate)
                                        {
                                            // Mate skills change the pan block too, but refresh
                                            // through RefreshCoordinate and play no boss flash.
                                            pan.PanBlockChangeToType(block, toType);
                                            skillSequence.Join(fx.transform.DOLocalMove(to, FLYTOPANTIME).SetEase(Ease.Linear).OnComplete(() =>
                                            {
                                                AssetManager.Instance.DeSpawn(fx);
                                                m_panScene.RefreshCoordinate(coord);
                                                //Play fly fx
                                                if (!string.IsNullOrEmpty(skillData.FlyEndEffect))
                                                {
                                                    m_panScene.FXManager.PlaySkillFlyEndEffect(coord, skillData.FlyEndEffect, toType);
                                                }
                                            }));
                                        }

                                    }

                                }
                            }
                            // An enemy skill that hit no pan block still calls
                            // PlayBossSkillFlash(false), as a landing fly would. Shielded skills
                            // and exchange-buff skills are excluded.
                            if (panTargets.Count == 0 && !arg.IsInExchangeSkillBuff && arg.Info.Controller != null && arg.Info.Controller.CharGroup == Garvibex.Battle.CharacterGroup.Enemy && !arg.IsSkillBeSheilded)
                            {
                                m_panScene.PlayBossSkillFlash(false);
                            }
                        }
                        else
                        {
                            for (int j = 0; j < targets.Count; j++)
                            {
                                CoreBlock block = targets[j];
                                Coordinate coord = block.Coord;
                                // The fly destination, in FX space, for the target block's cell.
                                Vector3 to = m_panScene.CoordinateToFXPostion(block.Coord);


                                GameObject fx = AssetManager.Instance.LoadInstance(skillData.FlyName, m_panScene.FXManager.FrontRoot.transform, from, Vector3.zero, Vector3.one);

                                
                                if (arg.IsInExchangeSkillBuff)
                                {
                                    Vector3 collectFrom = CoreUtility.CoordinateToPosition(coord);
                                    GameObject wrapper = AssetManager.Instance.LoadInstance("FX_BlockCollect", m_panScene.FXManager.FrontRoot.transform, collectFrom, Vector3.zero, Vector3.one);
                                    wrapper.GetComponent<UnityEngine.UI.Image>().sprite = SpriteUtility.GetSprite(BlockInstanceDataManager.Instance.GetData(toType).Name);
                                    Vector3 gatherTo = CoreUtility.CoordinateToPosition(new Coordinate(8, 10));
                                    wrapper.SetActive(false);
                                    skillSequence.Join(fx.transform.DOLocalMove(to, FLYTOPANTIME).SetEase(Ease.Linear).OnComplete(() =>
                                    {
                                        AssetManager.Instance.DeSpawn(fx);
                                        wrapper.SetActive(true);
                                    }));
                                    skillSequence.Join(wrapper.transform.DOLocalMove(gatherTo, FLYTOPANTIME).SetEase(Ease.Linear).SetDelay(FLYTOPANTIME).OnComplete(() =>
                                    {
                                        AssetManager.Instance.DeSpawn(wrapper);
                                        EliminateCollectArg e = new EliminateCollectArg();
                                        CoreBlockCollectCommand collect = new CoreBlockCollectCommand(m_panScene.Pan);
                                        collect.counter.AddBlock(toType, true, false);
                                        e.Commands.Add(collect);
                                        Singleton<EventSystem>.Instance.FireEliminateCollectEvent(this, e);
                                    }));
                                }
                                else
                                {
                                    //boss change
                                    if (arg.Info.Controller!=null && arg.Info.Controller.CharGroup == Garvibex.Battle.CharacterGroup.Mate)
                                    {
                                        if (CoreDefine.IsAdd(toType))
                                        {
                                            BlockType addtype = (BlockType)toType;
                                            int addArg = 0;
                                            // Time-limited levels get the add-time variant with
                                            // ToArg0; all other levels get the add-move variant
                                            // with ToArg1.
                                            if (m_panScene.CurrentLevelData.LimitType == LimitType.time)
                                            {
                                                addtype = CoreDefine.MatchTypeToAddTime(block.MatchType);
                                                addArg = skillData.ToArg0;
                                            }
                                            else
                                            {
                                                addtype = CoreDefine.MatchTypeToAddMove(block.MatchType);
                                                addArg = skillData.ToArg1;
                                            }
                                            // A fresh copy of the table entry, so setting AddArg
                                            // changes only this instance.
                                            var blockData = new BlockInstanceData();
                                            blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData((int)addtype));
                                            blockData.AddArg = addArg;
                                            pan.BlockChangeToType(block, blockData, BlockGenerateFromType.CharacterThrow);
                                        }
                                        else
                                        {
                                            // Other types turn the block into toType, carrying the
                                            // skill's buff type.
                                            pan.BlockChangeToType(block, toType, skillData.ToBuffType, BlockGenerateFromType.CharacterThrow);
                                        }
                                        skillSequence.Join(fx.transform.DOLocalMove(to, FLYTOPANTIME).SetEase(Ease.Linear).OnComplete(() =>
                                        {
                                            AssetManager.Instance.DeSpawn(fx);
                                            m_panScene.RefreshCoordinate(coord);
                                            //Play fly fx
                                            if (!string.IsNullOrEmpty(skillData.FlyEndEffect))
                                            {
                                                m_panScene.FXManager.PlaySkillFlyEndEffect(coord, skillData.FlyEndEffect, toType);
                                            }
                                        }));
                                    }

                                    else if (arg.Info.Controller!=null && arg.Info.Controller.CharGroup == Garvibex.Battle.CharacterGroup.Enemy)
                                    {
                                        // Same shielded behaviour as for pan blocks: no board
                                        // change, and the effect bounces back while fading.
                                        if (arg.IsSkillBeSheilded)
                                        {
                                            Sequence skillsequece = DOTween.Sequence();
                                            skillsequece.Append(fx.transform.DOLocalMove(to, FLYTOPANTIME).SetEase(Ease.Linear).OnComplete(() =>
                                            {
                                                ParticleFactory.CreatParticle(40001, m_panScene.FXManager.FrontRoot.transform.transform, to, Vector3.zero, true);
                                            }));
                                            Vector3 recoveryTo = to + new Vector3(-100, 100, 0);
                                            CanvasGroup canvs = fx.GetComponent<CanvasGroup>();
                                            skillsequece.Append(fx.transform.DOLocalMove(recoveryTo, FLYTOPANTIME).OnComplete(() =>
                                            {
                                                if (canvs != null)
                                                {
                                                    canvs.alpha = 1.0f;
                                                }
                                                AssetManager.Instance.DeSpawn(fx);
                                            }));
                                            if (canvs != null)
                                            {
                                                float fromalpha = 1.0f;
                                                skillsequece.Join(DOTween.To(() => { return fromalpha; }, k => { fromalpha = k; }, 0, FLYTOPANTIME).OnUpdate(() => 
                                                {
                                                    canvs.alpha = fromalpha; 
                                                }));
                                            }
                                            skillSequence.Join(skillsequece);
                                        }
                                        else
                                        {
                                            // Enemy add blocks take a random type from the pan's
                                            // OnBattleAddType list in both limit modes. Only the
                                            // argument differs: ToArg0 for time limits and ToArg1
                                            // otherwise.
                                            if (CoreDefine.IsAdd(toType))
                                            {
                                                List<BlockType> typeList = null;
                                                int addArg = 0;
                                                if (m_panScene.CurrentLevelData.LimitType == LimitType.time)
                                                {
                                                    typeList = m_panScene.Pan.OnBattleAddType;
                                                    addArg = skillData.ToArg0;
                                                }
                                                else
                                                {
                                                    typeList = m_panScene.Pan.OnBattleAddType;
                                                    addArg = skillData.ToArg1;
                                                }
                                                int tempRandom = UnityEngine.Random.Range(0, typeList.Count);
                                                int addtype = (int)typeList[tempRandom];
                                                var blockData = new BlockInstanceData();
                                                blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData(addtype));
                                                blockData.AddArg = addArg;
                                                pan.BlockChangeToType(block, blockData, BlockGenerateFromType.CharacterThrow);
                                            }
                                            else
                                            {
                                                pan.BlockChangeToType(block, toType, skillData.ToBuffType, BlockGenerateFromType.CharacterThrow);
                                            }
                                            // Board data has already changed. The landing
                                            // refreshes the cell, stops the boss flash and plays
                                            // the end effect.
                                            skillSequence.Join(fx.transform.DOLocalMove(to, FLYTOPANTIME).SetEase(Ease.Linear).OnComplete(() =>
                                            {
                                                AssetManager.Instance.DeSpawn(fx);
                                                m_panScene.RefreshCoordinate(coord);
                                                m_panScene.PlayBossSkillFlash(false);
                                                //Play fly fx
                                                if (!string.IsNullOrEmpty(skillData.FlyEndEffect))
                                                {
                                                    m_panScene.FXManager.PlaySkillFlyEndEffect(coord, skillData.FlyEndEffect, toType);
                                                }
                                            }));
                                        }
                                    }

                                }
                            }
                            // An unshielded enemy skill that found no blocks still calls
                            // PlayBossSkillFlash(false).
                            if (targets.Count == 0 && arg.Info.Controller != null && arg.Info.Controller.CharGroup == Garvibex.Battle.CharacterGroup.Enemy && !arg.IsSkillBeSheilded)
                            {
                                m_panScene.PlayBossSkillFlash(false);
                            }
                        }

                    }
                }
                else if (skillData.SkillType == BSType.Eliminate)
                {
                    // A missing find method is only logged; the skill still continues into the
                    // branches below.
                    if(skillData.ToTargetType == FindBlockMethods.None)
                    {
                        Debug.LogError("Error to set Find Block Methods");
                    }
                    // elimCrds collects the cells to remove, defultCrds is the general pool, and
                    // priorCrds holds preferred obstacle cells.
                    List<Coordinate> elimCrds = new List<Coordinate>();
                    List<Coordinate> defultCrds = new List<Coordinate>();
                    List<Coordinate> priorCrds = new List<Coordinate>();
                    // The default centre, replaced when the skill lists its own centres.
                    Coordinate center = new Coordinate(4, 4);
                    if (skillData.ToTargetType == FindBlockMethods.RowOneRandom || skillData.ToTargetType == FindBlockMethods.RandomCount)
                    {
                        // The random methods use the cells the pan reports as normal, skillable
                        // and without buff as the general pool.
                        defultCrds = pan.GetAllNormalSkillNoBuffCoords();
                        // An obstacle preference takes obstacles first. All of them are taken if
                        // they fit in ToTargetArg0; otherwise random ones not already chosen this
                        // batch are taken and recorded in m_skillScenter.
                        if (skillData.PreferType == PreferType.Obstacle)
                        {
                            priorCrds = pan.GetAllObstacleCoords();
                            if (priorCrds.Count != 0)
                            {
                                if (priorCrds.Count <= skillData.ToTargetArg0)
                                {
                                    elimCrds.AddRange(priorCrds);
                                }
                                else
                                {
                                    while (elimCrds.Count < skillData.ToTargetArg0)
                                    {
                                        int random = UnityEngine.Random.Range(0, priorCrds.Count);
                                        // A cell already in m_skillScenter is still removed from
                                        // the pool, so each pass of the loop shrinks the pool.
                                        if (!m_skillScenter.Contains(priorCrds[random]))
                                        {
                                            elimCrds.Add(priorCrds[random]);
                                            m_skillScenter.Add(priorCrds[random]);
                                        }
                                        priorCrds.RemoveAt(random);
                                        if (priorCrds.Count == 0)
                                            break;
                                    }
                                }
                            }
                        }
                        // Remaining slots are filled at random from the general pool, stopping
                        // once the pool runs out.
                        while (elimCrds.Count < skillData.ToTargetArg0)
                        {
                            int random = UnityEngine.Random.Range(0, defultCrds.Count);
                            elimCrds.Add(defultCrds[random]);
                            defultCrds.RemoveAt(random);
                            if (defultCrds.Count == 0)
                                break;
                        }
                    }
                    else
                    {
                        // Other methods try the listed centres in random order, calling the
                        // trigger function around each centre, until one returns cells or every
                        // centre has failed.
                        if (skillData.Centers != null && skillData.Centers.Count != 0)
                        {
                            TriggerDelegate method = pan.GetTriggerFunc(skillData.ToTargetType);
                            List<Coordinate> checkCenter = new List<Coordinate>();
                            checkCenter.AddRange(skillData.Centers);
                            while (defultCrds.Count == 0)
                            {
                                int random = UnityEngine.Random.Range(0, checkCenter.Count);
                                center = checkCenter[random];
                                CoreBlock block = m_panScene.Pan[center];
                                TriggerInput input = new TriggerInput(center, block, skillData.ToTargetArg0, skillData.ToTargetArg2);
                                defultCrds = method(input);
                                if (defultCrds.Count == 0)
                                {
                                    checkCenter.RemoveAt(random);
                                    if (checkCenter.Count == 0)
                                        break;
                                }
                            }
                        }
                      
                        // With no centres, or when every centre yields nothing, elimCrds stays
                        // empty and the skill is skipped below.
                        if (defultCrds.Count != 0)
                        {
                            elimCrds.AddRange(defultCrds);
                        }
                    }
                    if (elimCrds.Count != 0)
                    {
                        // All chosen cells form one skill match unit, whose last argument is the
                        // first chosen cell. The unit is only handed to the pan in
                        // FinishPlaySkill.
                        CoreMatchListUnit unit = new CoreMatchListUnit(elimCrds, TriggerType.Skill, BlockProperType.None, elimCrds[0]);
                        m_playerSkillEliminateUnits.Add(unit);
                        for (int j = 0; j < elimCrds.Count; j++)
                        {
                            Coordinate coord = elimCrds[j];
                            Vector3 pos = m_panScene.CoordinateToWorldPosition(coord);
                            // A profile marker is shown over each chosen cell until
                            // FinishPlaySkill despawns it.
                            GameObject profile = AssetManager.Instance.LoadInstance(skillData.ProfileName, m_panScene.FXManager.FrontRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);
                            profile.transform.position = pos;
                            m_profiles.Add(profile);
                        }
                        playBossFlash = false;
                    }
                    else
                    {
                        // No cells means no unit and no markers, and playBossFlash keeps its
                        // current value.
                        Debug.LogError("PerformSkill: Can't find enough blocks to eliminate!");
                        continue;
                    }
                    
                }else if(skillData.SkillType == BSType.DeScore || skillData.SkillType == BSType.SkillCost)
                {
                    // Lasting score and cost skills apply their effect at once and are stored so
                    // RoundEnd can undo them later.
                    LoadLastRoundSkill(skillData, arg.Target);
                }else if(skillData.SkillType == BSType.AddLife)
                {
                    // AddLife targets big blocks. Only a big-block ToType together with
                    // RandomCount produces any targets.
                    List<Coordinate> list = new List<Coordinate>();
                    List<Coordinate> targets = new List<Coordinate>();
                    if (skillData.ToType.Count>0)
                    {
                        int toType = skillData.ToType[0];
                        if (CoreDefine.IsBigBlock(toType))
                        {
                            targets = pan.GetAllBigBlockCoords();
                        }
                        if (skillData.ToTargetType == FindBlockMethods.RandomCount)
                        {
                            list = targets.RandomSelectList(skillData.ToTargetArg0);
                        }
                    }
                   
                    if (list.Count!=0)
                    {
                        for (int j = 0; j < list.Count; j++)
                        {
                            Coordinate coord = list[j];
                            Vector3 to = Vector3.zero;
                            // The fly goes to the life number of the big block's wrapper when one
                            // covers the cell, and to the cell itself otherwise.
                            PuzzleBlockBigWrapper wrapper = m_panScene.BigBlockManager.GetBigBlockWrapperByCoord(coord);
                            if (wrapper!=null)
                            {
                                Vector3 numPos = wrapper.GetLifeNumPos();
                                to = m_panScene.WorldPosToFXPostion(numPos);
                            }
                            else
                            {
                                to = m_panScene.CoordinateToFXPostion(coord);
                            }
                            GameObject fx = AssetManager.Instance.LoadInstance(skillData.FlyName, m_panScene.FXManager.FrontRoot.transform, from);
                             
                            skillSequence.Join(fx.transform.DOLocalMove(to, FLYTOPANTIME).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                AssetManager.Instance.DeSpawn(fx);
                                m_panScene.RefreshCoordinate(coord);
                                if (!string.IsNullOrEmpty(skillData.FlyEndEffect))
                                {
                                    // The end effect needs a world position, so the FX-space
                                    // destination is converted back. This path has already checked
                                    // that ToType[0] exists.
                                    Vector3 fxpos = m_panScene.FXPosToWorldPos(to);
                                    m_panScene.FXManager.PlaySkillFlyEndEffect(fxpos, skillData.FlyEndEffect, skillData.ToType[0]);
                                }
                            }));
                            // Life is added now, before the fly lands. The cell refreshes here and
                            // again on landing.
                            m_panScene.Pan[coord].AddLife(skillData.SkillArg);
                            m_panScene[coord].Refresh(false);
                        }
                      
                    }
                }else if(skillData.SkillType == BSType.TriggerEnergy)
                {
                    // TriggerEnergy picks random blocks whose energy is not yet triggered, and
                    // only for RandomCount.
                    List<CoreBlock> list = new List<CoreBlock>();
                    List<CoreBlock> targets = new List<CoreBlock>();
                    targets = pan.GetAllUnTriggerEnergyBlock();
                    if (skillData.ToTargetType == FindBlockMethods.RandomCount)
                    {
                        list = targets.RandomSelectList(skillData.ToTargetArg0);
                    }
                    if (list.Count != 0)
                    {
                        for (int j = 0; j < list.Count; j++)
                        {
                            Coordinate coord = list[j].Coord;
                            Vector3 to = m_panScene.CoordinateToFXPostion(coord);
                           
                            // Energy is triggered now; the landing only refreshes the cell and
                            // plays the end effect.
                            pan.EnergyManager.EliminateBlock(list[j]);
                            GameObject fx = AssetManager.Instance.LoadInstance(skillData.FlyName, m_panScene.FXManager.FrontRoot.transform, from);
                            skillSequence.Join(fx.transform.DOLocalMove(to, FLYTOPANTIME).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                AssetManager.Instance.DeSpawn(fx);
                                m_panScene.RefreshCoordinate(coord);

                                if (!string.IsNullOrEmpty(skillData.FlyEndEffect))
                                {
                                    Vector3 fxpos = m_panScene.FXPosToWorldPos(to);
                                    // This callback reads ToType[0], so a skill of this kind with
                                    // an end effect needs a non-empty ToType.
                                    m_panScene.FXManager.PlaySkillFlyEndEffect(fxpos, skillData.FlyEndEffect, skillData.ToType[0]);
                                }
                            }));
                        }
                    }
                }

            }
            // The queue is cleared before the sequence plays; the tween callbacks use only
            // captured locals, not this list.
            m_skillList.Clear();
            if (playBossFlash)
            {
                skillSequence.OnComplete(() =>
                {
                    node.SetEnd();                    
                });
            }
            skillSequence.Play();
        }
        /// <summary>
        /// Builds a lasting effect from the skill's LastRound and type, applies it once per
        /// affected block type through HandleLastRoundSkill, and stores it for RoundEnd.
        /// </summary>
        private void LoadLastRoundSkill(BlockSkillData data, List<Battle.BattleCharController> targets)
        {
            LastSkillInfo info = new LastSkillInfo();
            info.Skill = data;
            info.LastRound = data.LastRound;
            info.Type = data.SkillType;
            if (info.Type == BSType.DeScore)
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    Battle.BattleCharController controller = targets[i];
                    // Targets must carry MateInfo; any other target is logged and skipped.
                    Battle.MateInfo mateinfo = controller.CharInfo as Battle.MateInfo;
                    if (mateinfo!=null)
                    {
                        // A leader contributes every non-None type in LeaderAddedType, and any
                        // other mate contributes its single blockType. Each type has its score
                        // lowered now and is remembered so ReleaseSkill can undo it.
                        if (mateinfo.isLeader)
                        {
                            for (int j = 0; j < mateinfo.LeaderAddedType.Count; j++)
                            {
                                if (mateinfo.LeaderAddedType[j] != BlockType.None)
                                {
                                    info.AffectTypes.Add(mateinfo.LeaderAddedType[j]);
                                    HandleLastRoundSkill(info, mateinfo.LeaderAddedType[j]);
                                }
                            }
                        }
                        else
                        {
                            if (mateinfo.blockType != BlockType.None)
                            {
                                info.AffectTypes.Add(mateinfo.blockType);
                                HandleLastRoundSkill(info, mateinfo.blockType);
                            }
                        }

                    }
                    else
                    {
                        Debug.LogError("Error to convert blocktype !");
                    }
                    
                }
            }else if(info.Type == BSType.SkillCost)
            {
                // A skill-cost effect needs no block type, so None is passed.
                HandleLastRoundSkill(info, BlockType.None);
            }
            m_lastSkillInfo.Add(info);
        }
        public void StartSkillSpawn(SkillData data)
        {
            BlockSkillData skillData = BlockSkillDataManager.Instance.GetData(data.TypeArg1);
            if (skillData != null && skillData.SkillType == BSType.Eliminate)
            {
             
            }
        }
        /// <summary>
        /// Applies a lasting effect once. DeScore lowers the score state of the block type's match
        /// type, and SkillCost sets the skill cost to ToArg0; ReleaseSkill reverses both.
        /// </summary>
        public void HandleLastRoundSkill(LastSkillInfo info, BlockType blockType)
        {
            if (info.Type == BSType.DeScore)
            {
                MatchType matchtype = BlockInstanceDataManager.Instance.GetData((int)blockType).MatchData.MatchType;
                m_panScene.PuzzleCounter.CoreCounter.ChangeScoreState(matchtype, ScoreChangeType.Decrease);
            }
            else if (info.Type == BSType.SkillCost)
            {
                m_panScene.Pan.SkillSpawner.ChangeSkillCost(info.Skill.ToArg0);
            }
        }
        /// <summary>
        /// Commits the eliminate skills gathered by PerformSkill. Units go to the pan first, then
        /// the markers are despawned and the SkillCheck node ends. The batch lists are emptied, and
        /// only then is the EliminateCheck node made ready with the scene's BlockSwitched value.
        /// </summary>
        public void FinishPlaySkill()
        {
            for (int i = 0; i < m_playerSkillEliminateUnits.Count; i++)
            {
                CoreMatchListUnit unit = m_playerSkillEliminateUnits[i];
                m_panScene.Pan.AddMatchedUnit(unit);
            }
            for (int i = 0; i < m_profiles.Count; i++)
            {
                AssetManager.Instance.DeSpawn(m_profiles[i]);
            }
            m_panScene.CheckNodes[CheckTag.SkillCheck].SetEnd();
            m_profiles.Clear();
            m_skillList.Clear();
            m_skillScenter.Clear();
            m_playerSkillEliminateUnits.Clear();
            m_panScene.CheckNodes[CheckTag.EliminateCheck].SetReady(m_panScene.BlockSwitched);
        }
        /// <summary>
        /// Ticks the timer every frame; the null check covers any frames that run before AtStart.
        /// </summary>
        void Update()
        {
            if (m_timer != null)
            {
                m_timer.Update();
            }
        }
    }
}
