/*
 * Builds the set of network reply handlers. The constructor hands the protocol factory to
 * HandlerFactoryBase, then registers one new instance of each handler class through
 * RegisterHandler. Every handler class shown alongside it, including the receipt, order, prepay,
 * upload and week-battle handlers, appears in this list exactly once.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex
{
	public class HandlerFactory : HandlerFactoryBase
	{
		//注意:Follow_Command_Transmit
		public HandlerFactory(ProtocolFactoryBase factory) : base(factory)
		{
			RegisterHandler(new FetchNoticeHandler());
			RegisterHandler(new UploadUserDataHandler());
			RegisterHandler(new FetchUserDataHandler());
			RegisterHandler(new FetchUDIDHandler());
			RegisterHandler(new FetchUserInfoHandler());
			
			RegisterHandler(new DelFriendsMessageHandler());
			RegisterHandler(new SendFriendsMessageHandler());
			
			RegisterHandler(new FetchRecommendFriendHandler());
			RegisterHandler(new FetchFriendInfoHandler());
			RegisterHandler(new AddFriendHandler());
			RegisterHandler(new ChangeNameHandler());
			RegisterHandler(new ChangePortraitHandler());
			RegisterHandler(new UpdateSocialDataCmdHandler());
			RegisterHandler(new FetchSocialFriendsDataCmdHandler());

			RegisterHandler(new UpdateScoreHandler());
			RegisterHandler(new FetchFriendsScoreHandler());
			RegisterHandler(new FetchRankHandler());
			
			RegisterHandler(new UpdateWantedScoreHandler());
			RegisterHandler(new FetchFriendsWantedScoreHandler());
			RegisterHandler(new FetchWantedRankHandler());

			RegisterHandler(new UpdateWeekBattleScoreHandler());
			// These two replies store week-battle scores and then fire a rank refresh, Friend and
			// World respectively.
			RegisterHandler(new FetchFriendsWeekBattleScoreHandler());
			RegisterHandler(new FetchWeekBattleRankHandler());

			RegisterHandler(new UpdateLostScoreHandler());
			
			RegisterHandler(new FetchServerTimeHandler());

			RegisterHandler(new DelFriendHandler());
			
			RegisterHandler(new CheckCDKEYCmdHandler());
			
			RegisterHandler(new CheckLoginTokenCmdHandler());
			RegisterHandler(new CheckWXLoginTokenCmdHandler());
			
			RegisterHandler(new TrySyncUserDataHandler());

			RegisterHandler(new UploadAllUserDataHandler());

			RegisterHandler(new FetchSocialProgressHandler());

			// Payment group: receipt checks, purchase upload, order check and use, and prepay;
			// depending on the handler, their replies feed the receipt, order or prepay events or
			// only the log.
			RegisterHandler(new CheckIAPreceiptHandler());
			RegisterHandler(new UpLoadIAPCmdHandler());
			RegisterHandler(new CheckOrderIdHandler());
			RegisterHandler(new UseOrderHandler());
			RegisterHandler(new MsdkCheckOrderHandler());
			RegisterHandler(new MsdkUseOrderHandler());
			RegisterHandler(new WFTSDKPrePayHandler());
			RegisterHandler(new CheckGPreceiptHandler());

			RegisterHandler(new FetchCouponCodeHandler());
			RegisterHandler(new GetCouponCodeRewardHandler());

			RegisterHandler(new RegisterBIHandler());
			RegisterHandler(new LoginBIHandler());
			RegisterHandler(new PurchaseBIHandler());

			//@MARK_FOR_XEDITOR_AUTO_GENERATE_HEAD (Don't Delete This Line!!)
		}
	}
}
