/*
 * A special-login reward activity: a chain of daily rewards claimed in Id order, at most one per
 * day. RefreshPanel builds a grid entry for each reward, with a state derived from saved claims.
 * Each entry's click comes back to OnRewardClick, which rechecks the rules before GetReward
 * records, saves, grants and redraws. Claims are stored under an id that mixes the activity's
 * ActiveArg1 with the reward Id, so activities with different ActiveArg1 keep separate records.
 */
using PelviRio.UI;
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class SpeLoginRewardPanel : BaseActiveUI
    {
        public UGUI_Gird m_Gird;
        public Text m_Title;

        private ActiveData m_Data;

        public override void InitPanel(ActivePanel manager, ActiveData activedata)
        {
            // Must be set before any refresh or click, since the title and claim ids read it.
            m_Data = activedata;

            RefreshPanel();
        }

        private void RefreshPanel()
        {
            m_Title.text = m_Data.ActiveName;

            // Set when the previous entry was claimed, so the next unclaimed entry may become
            // CanGet. It is cleared once an entry is marked, so at most one entry is CanGet. For
            // example, with 1 and 2 claimed and nothing claimed today, entry 3 is CanGet and entry
            // 4 stays None.
            bool canGetSelecet = false;

            bool hadGetSelecetTody = Singleton<UserDataManager>.Instance.UserInfoData.HadGetSpeLoginRewardToady;

            List<SevenDayRewardData> rewardDatas = SpeLoginRewardDataManager.Instance.GetAllData();
            m_Gird.ClearData();
            for (int i = 0; i < rewardDatas.Count; ++i)
            {
                SignState state = SignState.None;
                bool hadGet = Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(GetMySpeId(rewardDatas[i]), SignType.SpeLogin);
                if (hadGet)
                {
                    canGetSelecet = true;
                    state = SignState.HadGet;
                }
                else if(canGetSelecet || rewardDatas[i].Id == 1)
                {
                    if (!hadGetSelecetTody)
                    {
                        state = SignState.CanGet;
                        canGetSelecet = false;
                    }
                }

                m_Gird.AddData(new SpeLoginRewardItemData(rewardDatas[i], state, OnRewardClick));
            }
            m_Gird.Validate();
        }

        private int GetMySpeId(SevenDayRewardData data)
        {
            return GetMySpeId(data.Id);
        }

        /// <summary>
        /// Example: ActiveArg1 3 and reward Id 2 give 302. With no activity data the result is 0.
        /// </summary>
        private int GetMySpeId(int dataid)
        {
            int id = 0;
            if (m_Data != null)
            {
                id = m_Data.ActiveArg1 * 100 + dataid;
            }
            return id;
        }

        public void OnRewardClick(SevenDayRewardData data)
        {
            // A closed activity shows the unopened message instead.
            if (m_Data.IsOpen)
            {
                int myspeid = GetMySpeId(data);
                bool hadGet = Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(myspeid, SignType.SpeLogin);
                bool hadGetSpeLoginToday = Singleton<UserDataManager>.Instance.UserInfoData.HadGetSpeLoginRewardToady;

                // Rechecks the display rules rather than relying on the entry's state. The claim
                // goes ahead only if this reward is unclaimed, nothing was claimed today, and it
                // is either Id 1 or the previous Id is claimed.
                if (!hadGet && !hadGetSpeLoginToday)
                {
                    if (data.Id == 1)
                    {
                        GetReward(data);
                    }
                    else
                    {
                        bool beforeGet = Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(GetMySpeId(data.Id - 1), SignType.SpeLogin);
                        if (beforeGet)
                        {
                            GetReward(data);
                        }
                    }
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.UnOpen);
            }
        }

        private void GetReward(SevenDayRewardData data)
        {
            // The claim is recorded and saved before the item is added.
            Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignReward(GetMySpeId(data), SignType.SpeLogin);
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
            Singleton<UserDataManager>.Instance.AddItem(data.Reward);
            Singleton<GameUIManager>.Instance.OpenGetRewardPanel(data.Reward, false);
            Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.SpeLoginReward);
            // The redraw rebuilds all grid data, so the claimed entry and the next candidate
            // update.
            RefreshPanel();
            Singleton<GameAnalysisManager>.Instance.SendGetActiveReward(ActiveType.SpeLoginReward, data.Reward);
            Singleton<GameAnalysisManager>.Instance.SendGetActiveRewardEvent(ActiveType.SpeLoginReward, GetMySpeId(data));
        }
    }
}
