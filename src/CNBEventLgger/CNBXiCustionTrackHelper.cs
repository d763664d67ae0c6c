/*
 * Builds behaviour events for level start, fail and end and for item use and gain, then passes
 * each to the XiEventTracker singleton. Every Track method creates a fresh model and sets
 * event_name from a CNBCustomeTrackEventName value. It then adds the level label and a snapshot of
 * upgrade levels and currency, followed by its own fields. Fail and end differ only in event name;
 * use and gain likewise.
 */
using CNBData;
using UnityEngine;
using XiEventSystem;

namespace CNBEventLgger
{
    public class CNBXiCustionTrackHelper : Singleton<CNBXiCustionTrackHelper>
    {
        /// <summary>
        /// Fills a start_level model for the normal game type as TrackStartLevel does, but does not
        /// pass it to the tracker, so the call only reads the data singletons and the model is
        /// dropped on return.
        /// </summary>
        public void PreTrackInit()
        {
            XiBehaviorEventModel xiEevent = new XiBehaviorEventModel();
            xiEevent.event_name = CNBCustomeTrackEventName.start_level.ToString();
            UpdateGameLevelValue(BelmeRixType.normal, ref xiEevent);
            UpdateFunctionItemValue(ref xiEevent);
        }

        public void TrackStartLevel(BelmeRixType gameType)
        {
            XiBehaviorEventModel xiEevent = new XiBehaviorEventModel();
            xiEevent.event_name = CNBCustomeTrackEventName.start_level.ToString();
            UpdateGameLevelValue(gameType, ref xiEevent);
            UpdateFunctionItemValue(ref xiEevent);
            // The tracker receives the model only after every field for this event has been set.
            Singleton<XiEventTracker>.Instance.TrackBehaviorEvent(xiEevent);
        }

        public void TrackFailLevel(BelmeRixType gameType,CNBGainCollectionModel gainCollectionModel)
        {
            XiBehaviorEventModel xiEevent = new XiBehaviorEventModel();
            xiEevent.event_name = CNBCustomeTrackEventName.fail_level.ToString();
            UpdateGameLevelValue(gameType, ref xiEevent);
            UpdateFunctionItemValue(ref xiEevent);
            UpdateGainCollectionValue(ref xiEevent, gainCollectionModel);
            Singleton<XiEventTracker>.Instance.TrackBehaviorEvent(xiEevent);
        }

        public void TrackEndLevel(BelmeRixType gameType,CNBGainCollectionModel gainCollectionModel)
        {
            XiBehaviorEventModel xiEevent = new XiBehaviorEventModel();
            xiEevent.event_name = CNBCustomeTrackEventName.end_level.ToString();
            UpdateGameLevelValue(gameType, ref xiEevent);
            UpdateFunctionItemValue(ref xiEevent);
            UpdateGainCollectionValue(ref xiEevent, gainCollectionModel);
            Singleton<XiEventTracker>.Instance.TrackBehaviorEvent(xiEevent);
        }

        public void TrackUseItem(BelmeRixType gameType, CNBPropItemModel propItemModel)
        {
            XiBehaviorEventModel xiEevent = new XiBehaviorEventModel();
            xiEevent.event_name = CNBCustomeTrackEventName.use_item.ToString();
            UpdateGameLevelValue(gameType, ref xiEevent);
            UpdateFunctionItemValue(ref xiEevent);
            UpdatePropItemValue(ref xiEevent,propItemModel);
            Singleton<XiEventTracker>.Instance.TrackBehaviorEvent(xiEevent);
        }

        public void TrackGainItem(BelmeRixType gameType, CNBPropItemModel propItemModel)
        {
            XiBehaviorEventModel xiEevent = new XiBehaviorEventModel();
            xiEevent.event_name = CNBCustomeTrackEventName.gain_item.ToString();
            UpdateGameLevelValue(gameType, ref xiEevent);
            UpdateFunctionItemValue(ref xiEevent);
            UpdatePropItemValue(ref xiEevent, propItemModel);
            Singleton<XiEventTracker>.Instance.TrackBehaviorEvent(xiEevent);
        }

        private void UpdateGameLevelValue(BelmeRixType gameType,ref XiBehaviorEventModel model)
        {
            // Concatenation calls ToString on the enum, so normal with GameLevel 12 gives
            // normal_12.
            model.level = gameType + "_" + MonoSingleton<BelmeRixData>.Instance.GameLevel;
        }

        /// <summary>
        /// Upgrade levels come from BelmeRixData and coins and diamonds from CNBDataMananger; all
        /// are stored as strings.
        /// </summary>
        private void UpdateFunctionItemValue(ref XiBehaviorEventModel model)
        {
            model.fire_speed_level = MonoSingleton<BelmeRixData>.Instance.CurSpeedLevel.ToString();
            model.fire_power_level = MonoSingleton<BelmeRixData>.Instance.CurPowerLevel.ToString();
            model.coins_level = MonoSingleton<BelmeRixData>.Instance.CurCoinLevel.ToString();
            model.offline_level = MonoSingleton<BelmeRixData>.Instance.CurOfflineLevel.ToString();
            model.user_coins = Singleton<CNBDataMananger>.Instance.Coin.ToString();
            model.user_diamonds = Singleton<CNBDataMananger>.Instance.Diamond.ToString();
        }

        /// <summary>
        /// Copies the collection fields as they are, with no conversion.
        /// </summary>
        private void UpdateGainCollectionValue(ref XiBehaviorEventModel model, CNBGainCollectionModel gainCollectionModel)
        {
            model.in_game_coins = gainCollectionModel.in_game_coins;
            model.in_game_diamonds = gainCollectionModel.in_game_diamonds;
            model.after_game_coins = gainCollectionModel.after_game_coins;
            model.after_game_diamonds = gainCollectionModel.after_game_diamonds;
            // progress is also written by UpdatePropItemValue; each Track method calls only one of
            // the two, so neither overwrites the other.
            model.progress = gainCollectionModel.progress;
        }

        private void UpdatePropItemValue(ref XiBehaviorEventModel model, CNBPropItemModel propItemModel)
        {
            model.item_name= propItemModel.item_name;
            // The item type is stored as its ToString text.
            model.item_type = propItemModel.item_type.ToString();
            model.progress = propItemModel.progress;
        }
    }
}
