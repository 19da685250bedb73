/*
 * Describes one block kind of the board, filled from one table row by ParseCSV and copied into
 * per-block runtime instances by CopyDataFrom. ParseCSV reads the columns in a fixed order, then
 * turns the six rule ids and three effect ids into linked data objects fetched from their
 * managers, with a fresh default object wherever a lookup returns null. CopyDataFrom gives the
 * copy its own lists and its own linked objects, so a block that edits its data leaves the table
 * row untouched. The properties only expose these fields; six of them can also be set.
 */
using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// A block type of the board.
    /// Columns: id,description,prefab,name,AniName,MoveTag,MatchTag,EliminateTag,ExplodeTag,TurnTag,AutoMoveTag,CanCollect,Relocate,CanTrigger,CanUseFan,CanPlayEmotion,Score,TargetScore,fx,flyCharFx,hitCharFx,NoFaceName,NoFaceAniName,IsHadNoFacePrefab,MaskName,ChooseHalo,ChooseFX,FallFx,AddType,AddArg,BlockCollectID,GenerateBlockIds,BlockSize,ElimSound,GenSound
    /// The *Tag columns are ids in MoveData, MatchData, EliminateData, ExplodeData, TurnData and AutoMoveData, the fx columns ids in BlockEffectData
    /// (fx: elimination, flyCharFx: fly to the character, hitCharFx: hit on the character). GenerateBlockIds are block ids separated by '|',
    /// BlockSize is width|height in cells (empty for a one-cell block). A block with a NoFaceName has a face-less look.
    /// </summary>
    public class BlockInstanceData : CSVData
    {
        private string m_description;
        private string m_prefab;
        private string m_name;
        private string m_aniName;
        /// <summary>
        /// Raw ids from the table; ParseCSV uses them to fetch the linked objects below, and
        /// CopyDataFrom carries them over.
        /// </summary>
        private int m_moveDataID;
        private int m_matchDataID;
        private int m_eliminateDataID;
        private int m_explodeDataID;
        private int m_turnDataID;
        private int m_autoMoveDataID;
        private bool m_canCollect;
        private bool m_relocate;
        private bool m_canTrigger;
        private bool m_canUseFan;
        private bool m_canPlayEmotion;
        private int m_score;
        private int m_targetScore;
        /// <summary>
        /// Three ids into the block effect table, resolved into the three BlockEffectData fields.
        /// </summary>
        private int m_fxID;
        private int m_flyCharFxID;
        private int m_hitCharFxID;
        private string m_noFaceName;
        private string m_noFaceAniName;
        private bool m_isHadNoFacePrefab;
        private string m_maskName;
        private string m_chooseHalo;
        private string m_chooseFX;
        private string m_fallFx;
        /// <summary>
        /// Read from the table as a number and cast; None is the value the constructor starts with
        /// and the one that makes GetAddSubImage return empty.
        /// </summary>
        private AddType m_addType;
        private int m_addArg;
        private int m_blockCollectID;
        /// <summary>
        /// Both lists are replaced, not filled, by ParseCSV and CopyDataFrom, so a list taken from
        /// a getter earlier stops reflecting this instance after either call.
        /// </summary>
        private List<int> m_generateBlockIds;
        private List<int> m_blockSize;
        private string m_ElimSound;
        private string m_GenSound;

        /// <summary>
        /// Linked data resolved from the ids above; none is null after the constructor, ParseCSV or
        /// CopyDataFrom, because each of them falls back to or builds a new object.
        /// </summary>
        private CoreMoveData m_moveData;
        private CoreMatchData m_matchData;
        private CoreEliminateData m_eliminateData;
        private CoreExplodeData m_explodeData;
        private CoreTurnData m_turnData;
        private CoreAutoMoveData m_autoMoveData;
        private BlockEffectData m_effectData;
        private BlockEffectData m_blockFlyCharEffectData;
        private BlockEffectData m_blockHitCharEffectData;

        /// <summary>
        /// Starts every string as empty and every list and linked object as new, so a freshly built
        /// instance hands out no null from these getters; flags and numbers keep their defaults of
        /// false and 0.
        /// </summary>
        public BlockInstanceData()
        {
            m_description = string.Empty;
            m_prefab = string.Empty;
            m_name = string.Empty;
            m_aniName = string.Empty;
            m_noFaceName = string.Empty;
            m_noFaceAniName = string.Empty;
            m_maskName = string.Empty;
            m_chooseHalo = string.Empty;
            m_chooseFX = string.Empty;
            m_fallFx = string.Empty;
            m_generateBlockIds = new List<int>();
            m_blockSize = new List<int>();
            m_ElimSound = string.Empty;
            m_GenSound = string.Empty;
            m_addType = AddType.None;
            m_moveData = new CoreMoveData();
            m_matchData = new CoreMatchData();
            m_eliminateData = new CoreEliminateData();
            m_explodeData = new CoreExplodeData();
            m_turnData = new CoreTurnData();
            m_autoMoveData = new CoreAutoMoveData();
            m_effectData = new BlockEffectData();
            m_blockFlyCharEffectData = new BlockEffectData();
            m_blockHitCharEffectData = new BlockEffectData();
        }

        public string Prefab
        {
            get { return m_prefab; }
        }

        /// <summary>
        /// Name, AniName, NoFaceName, NoFaceAniName, AddArg and BlockCollectID have setters so code
        /// can change them on one instance; after CopyDataFrom such a change stays on the copy.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string AniName
        {
            get { return m_aniName; }
            set { m_aniName = value; }
        }

        /// <summary>
        /// Flags without setters: they change only through ParseCSV or CopyDataFrom.
        /// </summary>
        public bool CanCollect
        {
            get { return m_canCollect; }
        }

        public bool Relocate
        {
            get { return m_relocate; }
        }

        public bool CanTrigger
        {
            get { return m_canTrigger; }
        }

        public bool CanUseFan
        {
            get { return m_canUseFan; }
        }

        public bool CanPlayEmotion
        {
            get { return m_canPlayEmotion; }
        }

        public int Score
        {
            get { return m_score; }
        }

        public int TargetScore
        {
            get { return m_targetScore; }
        }

        public string NoFaceName
        {
            get { return m_noFaceName; }
            set { m_noFaceName = value; }
        }

        public string NoFaceAniName
        {
            get { return m_noFaceAniName; }
            set { m_noFaceAniName = value; }
        }

        public bool IsHadNoFacePrefab
        {
            get { return m_isHadNoFacePrefab; }
        }

        public string MaskName
        {
            get { return m_maskName; }
        }

        public string ChooseHalo
        {
            get { return m_chooseHalo; }
        }

        public string ChooseFX
        {
            get { return m_chooseFX; }
        }

        public string FallFx
        {
            get { return m_fallFx; }
        }

        public AddType AddType
        {
            get { return m_addType; }
        }

        public int AddArg
        {
            get { return m_addArg; }
            set { m_addArg = value; }
        }

        public int BlockCollectID
        {
            get { return m_blockCollectID; }
            set { m_blockCollectID = value; }
        }

        /// <summary>
        /// Both list getters hand out the live list, so adding or removing ids through them edits
        /// this instance's data.
        /// </summary>
        public List<int> GenerateBlockIds
        {
            get { return m_generateBlockIds; }
        }

        public List<int> BlockSize
        {
            get { return m_blockSize; }
        }

        public string ElimSound
        {
            get { return m_ElimSound; }
        }

        public string GenSound
        {
            get { return m_GenSound; }
        }

        /// <summary>
        /// On a copy made by CopyDataFrom these are the copy's own objects; on a parsed row they
        /// are the objects the managers returned, handed out by reference.
        /// </summary>
        public CoreMoveData MoveData
        {
            get { return m_moveData; }
        }

        public CoreMatchData MatchData
        {
            get { return m_matchData; }
        }

        public CoreEliminateData EliminateData
        {
            get { return m_eliminateData; }
        }

        public CoreExplodeData ExplodeData
        {
            get { return m_explodeData; }
        }

        public CoreTurnData TurnData
        {
            get { return m_turnData; }
        }

        public CoreAutoMoveData AutoMoveData
        {
            get { return m_autoMoveData; }
        }

        public BlockEffectData EffectData
        {
            get { return m_effectData; }
        }

        public BlockEffectData BlockFlyCharEffectData
        {
            get { return m_blockFlyCharEffectData; }
        }

        public BlockEffectData BlockHitCharEffectData
        {
            get { return m_blockHitCharEffectData; }
        }

        public bool IsHadNoFace
        {
            // Depends only on NoFaceName being non-empty, not on the IsHadNoFacePrefab column: a
            // row with an empty NoFaceName reads false whatever that flag says.
            get { return !string.IsNullOrEmpty(m_noFaceName); }
        }

        /// <summary>
        /// The explosion time of the block's elimination effect.
        /// </summary>
        public float ExpTime
        {
            // When the fx id found no effect, this reads from the default BlockEffectData put in
            // its place.
            get { return m_effectData.ExpTime; }
        }

        /// <summary>
        /// The sprite shown over a block that adds moves or time: Block_Move_N or Block_Time_N (N = AddArg); empty for other blocks.
        /// </summary>
        public string GetAddSubImage()
        {
            if (m_addType == AddType.None)
            {
                return string.Empty;
            }
            // string.Format writes the enum value by name, so a member named Move with AddArg 3
            // gives Block_Move_3; a value cast from the table that no member has is written as its
            // number instead.
            return string.Format("Block_{0}_{1}", m_addType, m_addArg);
        }

        public override bool ParseCSV(string[] ItemData)
        {
            // The reads carry no column index, so the order of the statements below is what maps
            // each value to its column; one moved, added or missing read shifts every later field
            // onto the wrong column.
            CSVUtility CSV = new CSVUtility(ItemData);
            // m_Id is the inherited id field and takes the first column.
            m_Id = CSV.GetInt;
            m_description = CSV.GetString;
            m_prefab = CSV.GetString;
            m_name = CSV.GetString;
            m_aniName = CSV.GetString;
            m_moveDataID = CSV.GetInt;
            m_matchDataID = CSV.GetInt;
            m_eliminateDataID = CSV.GetInt;
            m_explodeDataID = CSV.GetInt;
            m_turnDataID = CSV.GetInt;
            m_autoMoveDataID = CSV.GetInt;
            m_canCollect = CSV.GetBool;
            m_relocate = CSV.GetBool;
            m_canTrigger = CSV.GetBool;
            m_canUseFan = CSV.GetBool;
            m_canPlayEmotion = CSV.GetBool;
            m_score = CSV.GetInt;
            m_targetScore = CSV.GetInt;
            m_fxID = CSV.GetInt;
            m_flyCharFxID = CSV.GetInt;
            m_hitCharFxID = CSV.GetInt;
            m_noFaceName = CSV.GetString;
            m_noFaceAniName = CSV.GetString;
            m_isHadNoFacePrefab = CSV.GetBool;
            m_maskName = CSV.GetString;
            m_chooseHalo = CSV.GetString;
            m_chooseFX = CSV.GetString;
            m_fallFx = CSV.GetString;
            // The number is cast straight to AddType with no check that a member has it.
            m_addType = (AddType)CSV.GetInt;
            m_addArg = CSV.GetInt;
            m_blockCollectID = CSV.GetInt;
            // GetIntList results replace the lists made by the constructor.
            m_generateBlockIds = CSV.GetIntList;
            m_blockSize = CSV.GetIntList;
            m_ElimSound = CSV.GetString;
            m_GenSound = CSV.GetString;

            // The links are resolved once, at parse time: each id is looked up in its manager, and
            // a null result is replaced by a new default object so no linked field is left null.
            m_moveData = MoveDataManager.Instance.GetData(m_moveDataID) ?? new CoreMoveData();
            m_matchData = MatchDataManager.Instance.GetData(m_matchDataID) ?? new CoreMatchData();
            m_eliminateData = EliminateDataManager.Instance.GetData(m_eliminateDataID) ?? new CoreEliminateData();
            m_explodeData = ExplodeDataManager.Instance.GetData(m_explodeDataID) ?? new CoreExplodeData();
            m_turnData = TurnDataManager.Instance.GetData(m_turnDataID) ?? new CoreTurnData();
            m_autoMoveData = AutoMoveDataManager.Instance.GetData(m_autoMoveDataID) ?? new CoreAutoMoveData();
            m_effectData = BlockEffectDataManager.Instance.GetData(m_fxID) ?? new BlockEffectData();
            m_blockFlyCharEffectData = BlockEffectDataManager.Instance.GetData(m_flyCharFxID) ?? new BlockEffectData();
            m_blockHitCharEffectData = BlockEffectDataManager.Instance.GetData(m_hitCharFxID) ?? new BlockEffectData();
            // Always reports success; a missing link never fails the parse.
            return true;
        }

        /// <summary>
        /// Copies a table row into this runtime instance (a block on the board changes its own copy).
        /// </summary>
        public void CopyDataFrom(BlockInstanceData data)
        {
            // A null source leaves this instance as it was.
            if (data == null)
            {
                return;
            }
            // Ids, flags, numbers and strings are plain assignments; strings cannot change in
            // place, so sharing them with the source is harmless.
            m_Id = data.Id;
            m_description = data.m_description;
            m_prefab = data.m_prefab;
            m_name = data.m_name;
            m_aniName = data.m_aniName;
            m_moveDataID = data.m_moveDataID;
            m_matchDataID = data.m_matchDataID;
            m_eliminateDataID = data.m_eliminateDataID;
            m_explodeDataID = data.m_explodeDataID;
            m_turnDataID = data.m_turnDataID;
            m_autoMoveDataID = data.m_autoMoveDataID;
            m_canCollect = data.m_canCollect;
            m_relocate = data.m_relocate;
            m_canTrigger = data.m_canTrigger;
            m_canUseFan = data.m_canUseFan;
            m_canPlayEmotion = data.m_canPlayEmotion;
            m_score = data.m_score;
            m_targetScore = data.m_targetScore;
            m_fxID = data.m_fxID;
            m_flyCharFxID = data.m_flyCharFxID;
            m_hitCharFxID = data.m_hitCharFxID;
            m_noFaceName = data.m_noFaceName;
            m_noFaceAniName = data.m_noFaceAniName;
            m_isHadNoFacePrefab = data.m_isHadNoFacePrefab;
            m_maskName = data.m_maskName;
            m_chooseHalo = data.m_chooseHalo;
            m_chooseFX = data.m_chooseFX;
            m_fallFx = data.m_fallFx;
            m_addType = data.m_addType;
            m_addArg = data.m_addArg;
            m_blockCollectID = data.m_blockCollectID;
            // New lists with the same ids, so later edits to either instance's lists stay on that
            // instance.
            m_generateBlockIds = new List<int>(data.m_generateBlockIds);
            m_blockSize = new List<int>(data.m_blockSize);
            m_ElimSound = data.m_ElimSound;
            m_GenSound = data.m_GenSound;

            // Each linked object is built fresh and filled by its own CopyDataFrom instead of
            // sharing the source's reference, so how deep that copy goes is up to each data class.
            m_moveData = new CoreMoveData();
            m_moveData.CopyDataFrom(data.MoveData);
            m_matchData = new CoreMatchData();
            m_matchData.CopyDataFrom(data.MatchData);
            m_eliminateData = new CoreEliminateData();
            m_eliminateData.CopyDataFrom(data.EliminateData);
            m_explodeData = new CoreExplodeData();
            m_explodeData.CopyDataFrom(data.ExplodeData);
            m_turnData = new CoreTurnData();
            m_turnData.CopyDataFrom(data.TurnData);
            m_autoMoveData = new CoreAutoMoveData();
            m_autoMoveData.CopyDataFrom(data.AutoMoveData);
            // The three effect copies follow the same pattern, so ExpTime on a copy reads the
            // copy's own effect data.
            m_effectData = new BlockEffectData();
            m_effectData.CopyDataFrom(data.EffectData);
            m_blockFlyCharEffectData = new BlockEffectData();
            m_blockFlyCharEffectData.CopyDataFrom(data.BlockFlyCharEffectData);
            m_blockHitCharEffectData = new BlockEffectData();
            m_blockHitCharEffectData.CopyDataFrom(data.BlockHitCharEffectData);
        }
    }
}
