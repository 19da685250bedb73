/*
 * Declares event payload classes, each deriving from System.EventArgs and holding only public
 * fields, with no methods or logic. A sender fills the fields and hands the object to handlers,
 * which read them back. Nothing here ties a class to a particular event or sender. Unset fields
 * keep the C# defaults (null, 0 or false), except for the few that have initializers: those lists
 * start empty and non-null, and two fields start with a set value.
 */
using Garvibex.Battle;
using Garvibex.Core;
using Garvibex.UI;
using PelviRio;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Garvibex
{
    public class EliminateCollectArg : EventArgs
    {
        /// <summary>
        /// Starts as an empty list, so handlers can add to it or loop over it without a null check;
        /// every holder of this argument sees the same list instance.
        /// </summary>
        public List<CoreCommand> Commands = new List<CoreCommand>();
    }

    public class EliminateEndArg : EventArgs
    {
        public CoreCommand Command;
        /// <summary>
        /// Both flags default to false, so a sender that sets only Command reports neither
        /// condition.
        /// </summary>
        public bool IsSwtich;
        public bool IsMoLiCanUseSkill;
    }

    public class CollectProperArg : EventArgs
    {
        public int Count;
        public int Id;
    }
     
    /// <summary>
    /// RandomReward and data stay null unless the sender assigns them, and isDoubleDrop defaults to
    /// false, so handlers should expect missing optional reward data.
    /// </summary>
    public class ShowGameEndArg : EventArgs
    {
        public GameEndType type;
        public int totalScore;
        public int CashCount;
        public LevelData data;
        public UserItemData RandomReward;
        public int RandomBossLevelId;
        public bool isDoubleDrop;
    }

    /// <summary>
    /// Carries no fields, so the type itself is the whole message; EndLastBonusArg below works the
    /// same way.
    /// </summary>
    public class EnterLastBonusArg : EventArgs
    {

    }

    public class EndLastBonusArg : EventArgs
    {

    }
    

    public class BattlePlayerStateChangeArg : EventArgs
    {
        public BattleCharController controller;
        public bool IsDead;
    }


    public class SupporterAttackArg : EventArgs
    {
        public int Count;
    }


    public class BattleInitArg : EventArgs
    {
        public LevelData LevelData;
        public bool IsTutorial;
        public int TutorialId;
    }

    public class BattleBossStateArg : EventArgs
    {
        public bool isdead;
        public BattleCharController controller;
    }

    public class RequestFindBattlePlayerArg : EventArgs
    {
        public SkillRangeData RangeData;
        public CharacterGroup Group;
    }

    public class ReturnFindBattlePlayerArg : EventArgs
    {
        /// <summary>
        /// Has no initializer, unlike the lists elsewhere here, so it is null until a sender
        /// assigns a list.
        /// </summary>
        public List<BattleCharController> target;
    }

    public class BattleLimitArg : EventArgs
    {
        public LimitType type;
        public float LimitValue;
    }

    public class LockPanArg : EventArgs
    {
        public bool IsLock;
    }

    public class BattlePassLevelLimitArg : EventArgs
	{
        public EnemyKillType type;
        /// <summary>
        /// Starts empty, so a handler can loop over it even when the sender adds no limit data.
        /// </summary>
        public List<BlockLimitData> Data = new List<BlockLimitData>();
    }

    /// <summary>
    /// Has the same single-field shape as BattleAddScoreArg; only the type tells handlers which of
    /// the two they received.
    /// </summary>
    public class BattleScoreChangeArg : EventArgs
    {
       public int Score;
    }

    public class BattleAddScoreArg : EventArgs
    {
        public int Score;
    }

    public class WorldBSOnBattleClickArg : EventArgs
    {
        public bool isOn;
        public int index;
    }

    public class WorldBSToggleEnableArg : EventArgs
    {
        public bool isOnBattleFull;
        /// <summary>
        /// Starts empty; isOnBattleFull defaults to false when the sender leaves it unset.
        /// </summary>
        public List<BlockType> OnBattleBlockType = new List<BlockType>();
    }

    public class HttpCallBackArg : EventArgs
    {
        public ProtocolMessage message;
    }

    public class ChangeCurrencyTypeArg : EventArgs
    {
        public CurrencyType Type;
    }

    public class RefreshCurrentLevelArg : EventArgs
    {
        public int Levelid;
    }

    public class ReturnSearchInfoArg : EventArgs
    {
        /// <summary>
        /// Defaults to false, and Info stays null unless the sender assigns it.
        /// </summary>
        public bool Success;
        
        public FriendInfo Info;
    }

    public class RefreshNewMaskArg : EventArgs
    {
        public NewMaskType type;
        public bool HadNew;
        public NewMaskShowType showType;
    }

    public class RefreshLimitArg : EventArgs
    {
        public AddType type;
        public int count;
        public bool BuyAddMove;
    }

    public class RefreshRankArg : EventArgs
    {
        public RankType type;
        public int Levelid;
    }

    public class PanelShowedArg : EventArgs
    {
        public bool isShow;
        public UIPanelType type;
    }

    public class BlockSwitchArg : EventArgs
    {
        public Coordinate fromCoord;
        public Coordinate toCoord;
    }

    public class BlockClickArg : EventArgs
    {
        public Coordinate coord;
    }

    public class TutorialEndArg : EventArgs
    {
        public int ID;
    }

    public class BlockProperArg : EventArgs
    {
        public BlockProper Proper;

        public UIBattleItem Item;
    }

    public class CheckCDKEYArg : EventArgs
    {
        public int code;
    }

    public class ShowAddMoveArg : EventArgs
    {
        public LevelType lvType;

        public LimitType type;

        /// <summary>
        /// Starts as LevelFailReasonType.None, so a sender that sets only lvType and type still
        /// passes a defined reason.
        /// </summary>
        public LevelFailReasonType failtype = LevelFailReasonType.None;
    }

    public class CheckLoginTokenArg : EventArgs
    {
        public SocialType type;
        public bool checkok;
        /// <summary>
        /// Stays null unless assigned, and checkok defaults to false.
        /// </summary>
        public string SocialUDID;
    }
    
    public class CheckWXLoginTokenArg : EventArgs
    {
        public CheckWXLoginTokenCmd cmd;
        public bool checkok;
    }

    public class OnBattleBlockTypeInitedArg : EventArgs
    {
        /// <summary>
        /// Starts empty, so handlers always get a non-null list.
        /// </summary>
        public List<BlockType> OnBattleBlockType = new List<BlockType>();
    }

    public class CheckReceiptArg : EventArgs
    {
        public string productid;
        public string receiptdata;
        /// <summary>
        /// Defaults to false, and both strings stay null until set.
        /// </summary>
        public bool success;
    }

    public class ChangeSceneArg : EventArgs
    {
        public Level From;
        public Level To;
    }

    public class RefreshWorldTreeFruitArg : EventArgs
    {
        public int index;
    }

    public class CouponCodeArg : EventArgs
    { 
        public FetchCouponCodeCmd cmd;
        public bool cmdSuccess;
    }

    public class BattleTurnEndArg : EventArgs
    {
        public bool IsThisTurnSwitch;
    }

    public class ShowMainUIAnimArg : EventArgs
    {
        public bool IsShow;
    }

    public class BuySomethingSuccessArg : EventArgs
    {
        public string ProductId;
    }

    public class WantedChangeIndexArg : EventArgs
    {
        public int index;
        public bool complete;
    }

    public class ShowMainUIArg : EventArgs
    {
        public bool isShow;
    }

    public class HideWorldCameraArg : EventArgs
    {
        public bool isHide;
    }

    public class HideBattleCameraArg : EventArgs
    {
        /// <summary>
        /// Unlike isHide in HideWorldCameraArg, this flag is named isshow; both default to false.
        /// </summary>
        public bool isshow;
    }

    public class RefreshGameUICameraArg : EventArgs
    {
        public Camera mainCamera;
    }

    public class CheckOrderBackArg : EventArgs
    {
        public CheckOrderIdCmd cmd;
    }

    public class MSDKCheckOrderBackArg : EventArgs
    {
        public MsdkCheckOrderCmd cmd;
    }

    public class ResetGamePuzzleArg : EventArgs
    {
        /// <summary>
        /// Defaults to true, so a sender has to set it to false explicitly to signal a reset that
        /// is not the first.
        /// </summary>
        public bool IsFirstReset = true;
    }

    public class LevelFailArg : EventArgs
    {
        public LevelFailReasonType failReason;
    }

    public class WFTSDKPrePayArg : EventArgs
    {
        public WFTSDKPrePayCmd cmd;
        public int resultcode;
    }
    
    public class AdCallBackArg : EventArgs
    {
        /// <summary>
        /// Defaults to false, so an argument whose field was never set reads as not shown.
        /// </summary>
        public bool ShowOk;
    }
}
