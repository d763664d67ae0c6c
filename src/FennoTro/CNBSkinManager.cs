/*
 * Tracks which background, cannon and bullet skins are unlocked, using three config tables of
 * unlock conditions and the saved unlock list held by CNBDataMananger. Init must run once before
 * any other call. It builds the ordered condition dictionaries and derives a lock list per skin
 * type. It also groups still-locked background skins by achievement condition, then subscribes to
 * stat-change events and replays each handler so thresholds already met are caught. The handlers
 * queue qualifying background skins in ReadyUnlockSkinDic, while AddUnlockedSkinName and
 * RemoveUnlockedVipSkin change the unlocked list, save it as JSON and keep lock lists and store
 * order in step.
 */
using System;
using System.Collections.Generic;
using CNBData;
using BelmeRix;
using ZalleZa;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace FennoTro
{
	public class CNBSkinManager : Singleton<CNBSkinManager >
	{
		public enum SkinType
		{
			bg,
			cannon,
            bullet
		}
        
		public enum CannonType
		{
			HeadWheel,
			Head2Wheels,
			HeadBody2Wheels,
			HeadBody3Wheels,
			Tank,
			HeadLeftRightBottom,
			Unkown
		}

		/// <summary>
		/// Upper bound on a cannon's UnlockNumber for it to be eligible in a random draw; see
		/// GetValueLimiteCannonLockList.
		/// </summary>
		private const int RandomConditionValue = 100;
		/// <summary>
		/// Unlocked IDs of all three skin types in one list; its JSON form is what gets saved to
		/// CNBDataMananger.UnlockedSkin. Null until InitUnlockSkinID runs.
		/// </summary>
		private List<int> _unlockedSkinIdList;
		private int _currentConnonSkinID;
		private int _currentMapSkinID;
        /// <summary>
        /// Filled by InitSkinColor from each background's Color field and read by BGIsBlack.
        /// </summary>
        private List<int> _blackSkinIDList;
        private List<int> _whiteSkinIDList;

        public Dictionary<int, CNBBackgroundConditionModel> MapConditionDic { get {return _mapConditionDic;} }
        public Dictionary<int, CNBCannonConditionModel> CannonConditionDic { get { return _cannonConditionDic; } }
        public Dictionary<int, CNBBulletConditionModel> BulletConditionDic { get { return _bulletConditionDic; } }
        /// <summary>
        /// Background skins whose achievement threshold has been reached but which have not been
        /// granted yet; the change handlers add to it and RandomUnlockSkin removes the ID it
        /// grants.
        /// </summary>
        public Dictionary<int, CNBBackgroundConditionModel> ReadyUnlockSkinDic { get { return _readyUnlockSkinDic; } }
        public List<int> UnlockedSkinIdList { get { return _unlockedSkinIdList; } }
        /// <summary>
        /// Counts unlocked cannons as total minus still locked, so it follows _cannonLockID rather
        /// than scanning _unlockedSkinIdList as GetUnlockCannonCount does.
        /// </summary>
        public int CannonUnlockCount { get { return _cannonConditionDic.Count - _cannonLockID.Count; } }

        #region all achievement dic

        /// <summary>
        /// Keyed by skin ID; after InitLockSkinCondition the entries enumerate in ascending Order
        /// of their config rows.
        /// </summary>
        private Dictionary<int, CNBBackgroundConditionModel> _mapConditionDic = new Dictionary<int, CNBBackgroundConditionModel>();
        private Dictionary<int, CNBCannonConditionModel> _cannonConditionDic = new Dictionary<int, CNBCannonConditionModel>();
        /// <summary>
        /// Store order of cannons rebuilt by SetCannonShowInStoreDic; the list and dictionary hold
        /// the same IDs, the list keeping the display order.
        /// </summary>
        public List<int> CannonShowInStoreList = new List<int>();
        public Dictionary<int, CNBCannonConditionModel> CannonShowInStoreDic = new Dictionary<int, CNBCannonConditionModel>(); 
        private Dictionary<int, CNBBulletConditionModel> _bulletConditionDic = new Dictionary<int, CNBBulletConditionModel>();
        private Dictionary<int, CNBBackgroundConditionModel> _readyUnlockSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        /// <summary>
        /// 游戏次数
        /// </summary>
        private Dictionary<int, CNBBackgroundConditionModel> _playTimesSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        /// <summary>
        /// 最高分
        /// </summary>
        private Dictionary<int, CNBBackgroundConditionModel> _bestScoreSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        /// <summary>
        /// 发射速度
        /// </summary>
        private Dictionary<int, CNBBackgroundConditionModel> _fireSpeedSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        /// <summary>
        /// 超级球
        /// </summary>
        private Dictionary<int, CNBBackgroundConditionModel> _blastBallSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        /// <summary>
        /// 游玩天数
        /// </summary>
        private Dictionary<int, CNBBackgroundConditionModel> _gameDaySkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        /// <summary>
        /// 关卡
        /// </summary>
        private Dictionary<int, CNBBackgroundConditionModel> _gameLevelSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        /// <summary>
        /// 炮台数量
        /// </summary>
        private Dictionary<int, CNBBackgroundConditionModel> _cannonNumSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        /// <summary>
        /// 节日皮肤
        /// </summary>
        private Dictionary<int, CNBBackgroundConditionModel> _festivalSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();

        #endregion

        #region save skin name dic
        /// <summary>
        /// Condition-table IDs not in _unlockedSkinIdList, in the table's Order sequence as of
        /// Init; IDs re-locked by RemoveUnlockedVipSkin are appended at the end.
        /// </summary>
        private List<int> _bulletLockID = new List<int>();
        private List<int> _mapLockID = new List<int>();
        private List<int> _cannonLockID = new List<int>(); 
        #endregion

        /// <summary>
        /// True only for background IDs whose Color is anything but 2; an ID with no row in the
        /// background table returns false.
        /// </summary>
        public bool BGIsBlack(int id)
        {
	        if (_blackSkinIDList.Contains(id))
	        {
		        return true;
	        }
	        return false;
        }

        /// <summary>
        /// 全部解锁炮台 除去vip炮台
        /// </summary>
        public bool isUnlockAllCannon
        {
            // True when nothing is locked, or when the single locked cannon is the VIP cannon; the
            // VIP cannon locked together with any other ID gives false.
            get
            {
                if (_cannonLockID.Count == 1 && _cannonLockID[0] == CNBSubscribeVIPManager.Instance.VipCannonID)
                {
                    return true;
                }
                else
                    return _cannonLockID.Count <= 0;
            }
        }

        public bool isUnlockAllMap
        {
            get
            {
                if (_mapLockID.Count > 0)
                {
                    return false;
                }
                return true;
            }
        }

        public bool isUnlockAllBullet
        {
            get
            {
                if (_bulletLockID.Count > 0)
                {
                    return false;
                }
                return true;
            }
        }

		/// <summary>
		/// Step order matters: the condition tables must load first because every later step reads
		/// them, current IDs must be read before InitUnlockSkinID uses _currentMapSkinID in its
		/// fallback, and the unlocked list must exist before InitAchievementSkin filters by it. A
		/// second Init would Add the same keys again and throw ArgumentException.
		/// </summary>
		public void Init()
		{
			InitLockSkinCondition();
			InitCurrentSkinID();
			InitUnlockSkinID();
		    InitSkinColor();
			InitAchievementSkin();

			// These subscriptions re-run the matching threshold check each time a stat changes
			// during play.
			Singleton<CNBDataMananger>.Instance.OnPlayGamesChange += OnPlayGameChange;
			Singleton<CNBDataMananger>.Instance.OnBlastBallsChange += OnBlastBallChange;
			Singleton<CNBDataMananger>.Instance.OnGameDayChange += OnGameDayChange;
			MonoSingleton<BelmeRixData>.Instance.OnHighScoreChange += OnScoreChange;
			MonoSingleton<BelmeRixData>.Instance.OnFireSpeedChange += OnFireSpeedChange;
			MonoSingleton<BelmeRixData>.Instance.OnGameLevelChange += OnGameLevelChange;

			//检查最新数据进行同步解锁
			CheckFestival();
			// Each handler runs once here so thresholds already met in saved data are detected
			// without waiting for the next event.
			OnPlayGameChange();
			OnBlastBallChange();
			OnGameDayChange();
			OnScoreChange();
			OnFireSpeedChange();
			OnGameLevelChange();

			// Built last so a cannon unlocked by CheckFestival already sits in the unlocked group
			// of the store order.
			SetCannonShowInStoreDic();
        }

		private void InitCurrentSkinID()
		{
			_currentMapSkinID = Singleton<CNBDataMananger>.Instance.CurrentMapSkinID;
			_currentConnonSkinID = Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID;
		}

        /// <summary>
        /// Every condition ID missing from the unlocked list becomes locked; since the condition
        /// dictionaries are already sorted, each lock list follows config Order, which
        /// GetCheapestCannonPrice depends on.
        /// </summary>
        private void InitUnlockSkinID()
		{
			// An empty saved string skips parsing and leaves the list null, so the fallback below
			// runs.
			if (Singleton<CNBDataMananger>.Instance.UnlockedSkin != string.Empty)
			{
				_unlockedSkinIdList = JsonMapper.ToObject<List<int>>(Singleton<CNBDataMananger>.Instance.UnlockedSkin);
			}
			if (_unlockedSkinIdList == null)
			{
				// First-run default: the current map and cannon skins plus two fixed IDs start
				// unlocked. This list is not saved until an unlock or VIP removal serializes it.
				_unlockedSkinIdList = new List<int>
				{
					_currentMapSkinID, 
					301, 
					302, 
					Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID
				};
			}
			//记录未解锁的ID
            foreach (var id in _bulletConditionDic.Keys)
            {
                if (!_unlockedSkinIdList.Contains(id))
                {
                    _bulletLockID.Add(id);
                }
            }
            foreach (var id in _mapConditionDic.Keys)
            {
                if (!_unlockedSkinIdList.Contains(id))
                {
                    _mapLockID.Add(id);
                }
            }
            foreach (var cannon in _cannonConditionDic.Keys)
			{
				if (!_unlockedSkinIdList.Contains(cannon))
				{
					_cannonLockID.Add(cannon);
				}
			}		
		}

		private void InitLockSkinCondition()
		{
			// Each config name passes through CNBDivideGroupManager.AdjustResourcePath before
			// loading. A repeated ID within one table makes Dictionary.Add throw
			// ArgumentException.
			var mapConditionModel = CNBCSVModelManager.GetUnlockBackGroundConditionModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBStoreBackgroundItemConfig"));
			var cannonConditionmodel = CNBCSVModelManager.GetUnlockCannonConditionModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBStoreCannonItemConfig"));
            var bulletConditionmodel = CNBCSVModelManager.GetUnlockBulletConditionModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBStoreBulletItemConfig"));

            foreach (var model in mapConditionModel)
			{
				_mapConditionDic.Add(model.ID, model);   
			}
			foreach (var model in cannonConditionmodel)
			{
				_cannonConditionDic.Add(model.ID, model);
			}
            foreach (var model in bulletConditionmodel)
            {
                _bulletConditionDic.Add(model.ID, model);
            }

			//排序
			if (_mapConditionDic.Count > 0)
			{
				// Rebuilds the dictionary from the sequence sorted by Order; the sort survives
				// only as enumeration order, which follows insertion while no key is removed.
				// Example: IDs 5, 3, 8 with Order 2, 1, 3 enumerate as 3, 5, 8.
				_mapConditionDic = _mapConditionDic.OrderBy(pair => pair.Value.Order)
					.ToDictionary(o => o.Key, p => p.Value);
			}
            if (_bulletConditionDic.Count > 0)
            {
                _bulletConditionDic = _bulletConditionDic.OrderBy(pair => pair.Value.Order)
                    .ToDictionary(o => o.Key, p => p.Value);
            }
            if (_cannonConditionDic.Count > 0)
			{
				_cannonConditionDic = _cannonConditionDic.OrderBy(pair => pair.Value.Order)
					.ToDictionary(o => o.Key, p => p.Value);
			}

		}

        private void InitSkinColor()
        {
            _blackSkinIDList = new List<int>();
            _whiteSkinIDList = new List<int>();

            foreach (var mapCondition in _mapConditionDic)
            {
                // Only Color 2 goes to the white list; every other value, including 0, lands in
                // the black list.
                if (mapCondition.Value.Color == 2)
                {
                    _whiteSkinIDList.Add(mapCondition.Value.ID);
                }
                else
                {
                    _blackSkinIDList.Add(mapCondition.Value.ID);
                }
            }
        }

		/// <summary>
		/// Sorts still-locked background skins into one dictionary per SkinUnlockConditionType,
		/// skipping IDs already unlocked and types with no case here. Clearing first lets it
		/// rebuild from scratch. Every group except the festival one is then reordered by ascending
		/// UnlockNumber so the handlers can treat the first value as the lowest threshold.
		/// </summary>
		private void InitAchievementSkin()
		{
			_playTimesSkinDic.Clear();
			_bestScoreSkinDic.Clear();
			_fireSpeedSkinDic.Clear();
			_blastBallSkinDic.Clear();
			_gameDaySkinDic.Clear();
			_gameLevelSkinDic.Clear();
			_cannonNumSkinDic.Clear();
			_festivalSkinDic.Clear();

		    foreach (KeyValuePair<int, CNBBackgroundConditionModel> pair in _mapConditionDic)
		    {
		        switch (pair.Value.Type)
		        {
                    case (int)SkinUnlockConditionType.playGame:
                        if (!_unlockedSkinIdList.Contains(pair.Value.ID))
                        {
                            _playTimesSkinDic.Add(pair.Value.ID, pair.Value);
                        }
                        break;
                    case (int)SkinUnlockConditionType.bestScore:
                        if (!_unlockedSkinIdList.Contains(pair.Value.ID))
                        {
                            _bestScoreSkinDic.Add(pair.Value.ID, pair.Value);
                        }
                        break;
                    case (int)SkinUnlockConditionType.fireSpeed:
                        if (!_unlockedSkinIdList.Contains(pair.Value.ID))
                        {
                            _fireSpeedSkinDic.Add(pair.Value.ID, pair.Value);
                        }
                        break;
                    case (int)SkinUnlockConditionType.blastBall:
                        if (!_unlockedSkinIdList.Contains(pair.Value.ID))
                        {
                            _blastBallSkinDic.Add(pair.Value.ID, pair.Value);
                        }
                        break;
                    case (int)SkinUnlockConditionType.playDay:
                        if (!_unlockedSkinIdList.Contains(pair.Value.ID))
                        {
                            _gameDaySkinDic.Add(pair.Value.ID, pair.Value);
                        }
                        break;
                    case (int)SkinUnlockConditionType.gameLevel:
                        if (!_unlockedSkinIdList.Contains(pair.Value.ID))
                        {
                            _gameLevelSkinDic.Add(pair.Value.ID, pair.Value);
                        }
                        break;
                    case (int)SkinUnlockConditionType.CannonNum:
                        if (!_unlockedSkinIdList.Contains(pair.Value.ID))
                        {
                            _cannonNumSkinDic.Add(pair.Value.ID, pair.Value);
                        }
                        break;
                    case (int)SkinUnlockConditionType.festival:
                        if (!_unlockedSkinIdList.Contains(pair.Value.ID))
                        {
                            _festivalSkinDic.Add(pair.Value.ID, pair.Value);
                        }
                        break;
                }
		    }

			//根据条件进行排序
            _playTimesSkinDic = _playTimesSkinDic.OrderBy(p => p.Value.UnlockNumber).ToDictionary(o => o.Key, p => p.Value);
            foreach (KeyValuePair<int, CNBBackgroundConditionModel> pair in _playTimesSkinDic)
            {
            }
            _bestScoreSkinDic = _bestScoreSkinDic.OrderBy(p => p.Value.UnlockNumber).ToDictionary(o => o.Key, p => p.Value);
            foreach (KeyValuePair<int, CNBBackgroundConditionModel> pair in _bestScoreSkinDic)
            {
            }
            _fireSpeedSkinDic = _fireSpeedSkinDic.OrderBy(p => p.Value.UnlockNumber).ToDictionary(o => o.Key, p => p.Value);
            foreach (KeyValuePair<int, CNBBackgroundConditionModel> pair in _fireSpeedSkinDic)
            {
            }
            _blastBallSkinDic = _blastBallSkinDic.OrderBy(p => p.Value.UnlockNumber).ToDictionary(o => o.Key, p => p.Value);
            foreach (KeyValuePair<int, CNBBackgroundConditionModel> pair in _blastBallSkinDic)
            {
            }
            _gameDaySkinDic = _gameDaySkinDic.OrderBy(p => p.Value.UnlockNumber).ToDictionary(o => o.Key, p => p.Value);
            foreach (KeyValuePair<int, CNBBackgroundConditionModel> pair in _gameDaySkinDic)
            {
            }
             _gameLevelSkinDic = _gameLevelSkinDic.OrderBy(p => p.Value.UnlockNumber).ToDictionary(o => o.Key, p => p.Value);
            foreach (KeyValuePair<int, CNBBackgroundConditionModel> pair in _gameLevelSkinDic)
            {
            }
            _cannonNumSkinDic = _cannonNumSkinDic.OrderBy(p => p.Value.UnlockNumber).ToDictionary(o => o.Key, p => p.Value);
            foreach (KeyValuePair<int, CNBBackgroundConditionModel> pair in _cannonNumSkinDic)
            {
            }
        }

	    /// <summary>
	    /// Each festival background's UnlockNumber holds a date window as start month, start day,
	    /// end month, end day, two digits each, except that the start month is one digit when the
	    /// number has seven digits. Needs InitAchievementSkin to have filled _festivalSkinDic
	    /// first.
	    /// </summary>
	    private void CheckFestival()
	    {
		    foreach (var festivalPair in _festivalSkinDic)
		    {
                //如果该节日皮肤已经被解锁则结束检查
			    if (_unlockedSkinIdList.Contains(festivalPair.Key))
			    {
				    return;
			    }

			    string dateStr = festivalPair.Value.UnlockNumber.ToString();
			    // Trace for 12200105: end month 01, end day 05, start month 12, start day 20. For
			    // 1150120: start month 1, start day 15, end month 01, end day 20. A number with
			    // fewer than six digits makes Substring throw.
			    var endMonth = Convert.ToInt32(dateStr.Substring(dateStr.Length - 4, 2));
			    var endDay = Convert.ToInt32(dateStr.Substring(dateStr.Length - 2));
			    var startMonth = Convert.ToInt32(dateStr.Substring(0, dateStr.Length == 8 ? 2 : 1));
			    var startDay = Convert.ToInt32(dateStr.Substring(dateStr.Length - 6, 2));
			    var nowDate = DateTime.Now;
			    if (!_readyUnlockSkinDic.ContainsKey(festivalPair.Key)) //还没在unlock字典里
			    {
                    //春节特殊处理
				    if (startMonth == endMonth && nowDate.Month == startMonth && nowDate.Day >= startDay && nowDate.Day <= endDay ||
					    startMonth != endMonth && (nowDate.Month == startMonth && nowDate.Day >= startDay || nowDate.Month == endMonth && nowDate.Day <= endDay))
				    {
					    // Within one month, today must fall between the two days inclusive; across
					    // months, on or after the start day in the start month or on or before the
					    // end day in the end month, so 12200105 matches December 20 to 31 and
					    // January 1 to 5. The unlock is only in memory here; UnlockedSkin is not
					    // written.
					    _unlockedSkinIdList.Add(festivalPair.Key);
					    _mapLockID.Remove(festivalPair.Key);
					    // Festival background 118 also grants cannon 217, taking it off the cannon
					    // lock list.
					    if (festivalPair.Key == 118)
					    {
						    _unlockedSkinIdList.Add(217);
						    _cannonLockID.Remove(217);
					    }
				    }
			    }
		    }
	    }

        /// <summary>
        /// Shared handler pattern: an empty group or a stat below the first, smallest threshold
        /// means nothing can qualify; otherwise each skin whose UnlockNumber the stat meets is
        /// queued once in _readyUnlockSkinDic. Example: thresholds 10 and 50 with 12 games played
        /// queue only the first.
        /// </summary>
        public void OnPlayGameChange()
		{
            //判断是否有可解锁的皮肤
			if (_playTimesSkinDic.Count < 1 ||
				Singleton<CNBDataMananger>.Instance.PlayGames < _playTimesSkinDic.Values.First().UnlockNumber)
			{
				return;
			}

			foreach (var skin in _playTimesSkinDic)
			{
				if (_unlockedSkinIdList.Contains(skin.Key))
				{
					return;
				}
				if (Singleton<CNBDataMananger>.Instance.PlayGames >= skin.Value.UnlockNumber && 
					!_readyUnlockSkinDic.ContainsKey(skin.Key))
				{
					_readyUnlockSkinDic.Add(skin.Key, skin.Value);
				}
			}
		}

		/// <summary>
		/// Same pattern, comparing BelmeRixData.BestScore with the best-score group.
		/// </summary>
		public void OnScoreChange()
		{
			//判断是否有可解锁的皮肤
			if (_bestScoreSkinDic.Count < 1 ||
				MonoSingleton<BelmeRixData>.Instance.BestScore < _bestScoreSkinDic.Values.First().UnlockNumber)
			{
				return;
			}

			foreach (var skin in _bestScoreSkinDic)
			{
				if (_unlockedSkinIdList.Contains(skin.Key))
				{
					return;
				}
				if (MonoSingleton<BelmeRixData>.Instance.BestScore >= skin.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(skin.Key))
				{
					_readyUnlockSkinDic.Add(skin.Key, skin.Value);
				}
			}
		}

		/// <summary>
		/// Triggered by BelmeRixData's fire-speed event, but the value comes from
		/// CNBUpgradeManager.CurSpeedProperty, read once for the guard and again for each entry.
		/// </summary>
		public void OnFireSpeedChange()
		{
			//判断是否有可解锁的皮肤
			if (_fireSpeedSkinDic.Count < 1 ||
				Singleton<CNBUpgradeManager>.Instance.CurSpeedProperty() < _fireSpeedSkinDic.Values.First().UnlockNumber)
			{
				return;
			}

			foreach (var skin in _fireSpeedSkinDic)
			{
				if (_unlockedSkinIdList.Contains(skin.Key))
				{
					return;
				}
				if (Singleton<CNBUpgradeManager>.Instance.CurSpeedProperty() >= skin.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(skin.Key))
				{
					_readyUnlockSkinDic.Add(skin.Key, skin.Value);
				}
			}
		}

		/// <summary>
		/// Same pattern, comparing CNBDataMananger.BlastBalls with the blast-ball group.
		/// </summary>
		public void OnBlastBallChange()
		{
			//判断是否有可解锁的皮肤
			if (_blastBallSkinDic.Count < 1 ||
				Singleton<CNBDataMananger>.Instance.BlastBalls < _blastBallSkinDic.Values.First().UnlockNumber)
			{
				return;
			}

			foreach (var skin in _blastBallSkinDic)
			{
				if (_unlockedSkinIdList.Contains(skin.Key))
				{
					return;
				}
				if (Singleton<CNBDataMananger>.Instance.BlastBalls >= skin.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(skin.Key))
				{
					_readyUnlockSkinDic.Add(skin.Key, skin.Value);
				}
			}
		}

		/// <summary>
		/// Same pattern, comparing CNBDataMananger.GameDay with the play-day group.
		/// </summary>
		public void OnGameDayChange()
		{
            //判断是否有可解锁的皮肤
			if (_gameDaySkinDic.Count < 1 ||
				Singleton<CNBDataMananger>.Instance.GameDay < _gameDaySkinDic.Values.First().UnlockNumber)
			{
				return;
			}

			foreach (var skin in _gameDaySkinDic)
			{
				if (_unlockedSkinIdList.Contains(skin.Key))
				{
					return;
				}
				if (Singleton<CNBDataMananger>.Instance.GameDay >= skin.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(skin.Key))
				{
					_readyUnlockSkinDic.Add(skin.Key, skin.Value);
				}
			}
		}

		/// <summary>
		/// Same pattern, comparing BelmeRixData.GameLevel with the game-level group.
		/// </summary>
		public void OnGameLevelChange()
		{
            //判断是否有可解锁的皮肤
			if (_gameLevelSkinDic.Count < 1 ||
				MonoSingleton<BelmeRixData>.Instance.GameLevel < _gameLevelSkinDic.Values.First().UnlockNumber)
			{
				return;
			}

			foreach (var skin in _gameLevelSkinDic)
			{
				if (_unlockedSkinIdList.Contains(skin.Key))
				{
					return;
				}
				if (MonoSingleton<BelmeRixData>.Instance.GameLevel >= skin.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(skin.Key))
				{
					_readyUnlockSkinDic.Add(skin.Key, skin.Value);
				}
			}
		}

		/// <summary>
		/// The unlocked cannon count is total cannons minus locked ones, the same figure as
		/// CannonUnlockCount. No event drives this; AddUnlockedSkinName and RemoveUnlockedVipSkin
		/// call it after changing _cannonLockID.
		/// </summary>
		public void OnCannonNumChange()
		{
			//判断是否有可解锁的皮肤
			if (_cannonNumSkinDic.Count < 1 ||
				_cannonConditionDic.Count - _cannonLockID.Count < _cannonNumSkinDic.Values.First().UnlockNumber)
			{
				return;
			}

			foreach (var skin in _cannonNumSkinDic)
			{
				if (_unlockedSkinIdList.Contains(skin.Key))
				{
					return;
				}
				if ((_cannonConditionDic.Count - _cannonLockID.Count)  >= skin.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(skin.Key))
				{
					_readyUnlockSkinDic.Add(skin.Key, skin.Value);
				}
			}
		}

		/// <summary>
		/// Saves the whole list as JSON to CNBDataMananger.UnlockedSkin only when the ID is new,
		/// then clears the ID from whichever lock list holds it and from its achievement group. A
		/// repeated call finds nothing left to remove. _readyUnlockSkinDic is left as is;
		/// RandomUnlockSkin clears it separately.
		/// </summary>
		public void AddUnlockedSkinName(int id)
		{
            if (!_unlockedSkinIdList.Contains(id))
            {
                _unlockedSkinIdList.Add(id);
                Singleton<CNBDataMananger>.Instance.UnlockedSkin = JsonMapper.ToJson(_unlockedSkinIdList);
            }
		    // A cannon unlock changes both the store order and the unlocked-cannon count, so both
		    // are refreshed.
		    if (_cannonLockID.Contains(id))
		    {
                _cannonLockID.Remove(id);
                SetCannonShowInStoreDic();
                OnCannonNumChange();
            }
		    else if (_mapLockID.Contains(id))
		    {
                _mapLockID.Remove(id);
            }
		    else if (_bulletConditionDic.ContainsKey(id))
		    {
                _bulletLockID.Remove(id);
            }
			RemoveAchievementSkin(id);
		}

		/// <summary>
		/// Removes the ID from the first achievement group holding it; the festival group is not
		/// part of this chain.
		/// </summary>
		private void RemoveAchievementSkin(int id)
		{
			if (_playTimesSkinDic.ContainsKey(id))
			{
				_playTimesSkinDic.Remove(id);
			}
			else if (_bestScoreSkinDic.ContainsKey(id))
			{
				_bestScoreSkinDic.Remove(id);
			}
			else if (_fireSpeedSkinDic.ContainsKey(id))
			{
				_fireSpeedSkinDic.Remove(id);
			}
			else if (_blastBallSkinDic.ContainsKey(id))
			{
				_blastBallSkinDic.Remove(id);
			}
			else if (_gameDaySkinDic.ContainsKey(id))
			{
				_gameDaySkinDic.Remove(id);
			}
			else if (_gameLevelSkinDic.ContainsKey(id))
			{
				_gameLevelSkinDic.Remove(id);
			}
			else if (_cannonNumSkinDic.ContainsKey(id))
			{
				_cannonNumSkinDic.Remove(id);
			}
		}

		/// <summary>
		/// Reverses an unlock: drops the ID from the saved list, appends it to the cannon lock list
		/// if absent, and rechecks the cannon-count group. The store order is not rebuilt here.
		/// </summary>
		public void RemoveUnlockedVipSkin(int id)
		{
			if (_unlockedSkinIdList.Contains(id))
			{
				_unlockedSkinIdList.Remove(id);
				Singleton<CNBDataMananger>.Instance.UnlockedSkin = JsonMapper.ToJson(_unlockedSkinIdList);
			}
			if (!_cannonLockID.Contains(id))
			{
				_cannonLockID.Add(id);
			}
			OnCannonNumChange();
		}

		public string GetCurMapBrickParticle()
		{
			// The indexer throws KeyNotFoundException when the saved current map ID has no row in
			// the background table.
			return _mapConditionDic[Singleton<CNBDataMananger>.Instance.CurrentMapSkinID].BrickParticle;
		}

		public int GetMapCount()
		{
			return _mapConditionDic.Count;
		}

		public int GetUnlockMapCount()
		{
			int count = 0;
			// Counts by scanning the unlocked list, so IDs unlocked for other skin types are not
			// counted.
			foreach (var pair in _mapConditionDic)
			{
				if (_unlockedSkinIdList.Contains(pair.Key))
				{
					++count;
				}
			}
			return count;
		}

		public int GetCannonCount()
		{
			return _cannonConditionDic.Count;
		}

		public int GetUnlockCannonCount()
		{
			int count = 0;
			foreach (var pair in _cannonConditionDic)
			{
				if (_unlockedSkinIdList.Contains(pair.Key))
				{
					++count;
				}
			}
			return count;
		}

		public List<int> GetCannonLockID()
		{
			// Returns the live field, not a copy, so a caller that edits it changes the manager's
			// lock state.
			return _cannonLockID;
		}

        public List<int> GetMapLockID()
		{
            return _mapLockID;
		}

        public List<int> GetBulletLockID()
        {
            return _bulletLockID;
        }

        /// <summary>
        /// 随机解锁某类型皮肤
        /// </summary>
        /// <param name="type">地图bg 炮台cannon 子弹bullet</param>
        /// <returns></returns>
        public int RandomUnlockSkin(SkinType type)
        {
            // Stays -1 when no eligible ID is locked; the caller then gets -1 back and nothing
            // changes.
            int randomNum = -1;
            switch (type)
            {
                case SkinType.bg :
                    // UnityEngine.Random.Range with int arguments excludes the upper bound, so
                    // every index of the list can come up.
                    var mapLockList = GetMapLockID();
                    if (mapLockList.Count > 0)
                        randomNum = mapLockList[UnityEngine.Random.Range(0, mapLockList.Count)];
                    break;
                case SkinType.cannon:
                    // Only cannons whose UnlockNumber is at most RandomConditionValue are drawn,
                    // and the VIP cannon is left out.
                    var cannonLockList = GetValueLimiteCannonLockList(RandomConditionValue);
                        //因为要进行扭蛋抽炮台，vip炮台只需要点激活即可有，不存在随机获得
                    if (cannonLockList.Contains(CNBSubscribeVIPManager.Instance.VipCannonID))
                    {
                        cannonLockList.Remove(CNBSubscribeVIPManager.Instance.VipCannonID);
                    }	
                    if (cannonLockList.Count > 0)
                        randomNum = cannonLockList[UnityEngine.Random.Range(0, cannonLockList.Count)];
                    break;
                case SkinType.bullet:
                    var bulletLockList = GetBulletLockID();
                    if (bulletLockList.Count > 0)

                        randomNum = bulletLockList[UnityEngine.Random.Range(0, bulletLockList.Count)];
                    break;
            }

            // A drawn ID goes through the normal unlock path, so it is saved and leaves its lock
            // list, then it is dropped from the ready queue if it was waiting there.
            if (randomNum >= 0)
            {
                AddUnlockedSkinName(randomNum);
                if (_readyUnlockSkinDic.ContainsKey(randomNum))
                {
                    _readyUnlockSkinDic.Remove(randomNum);
                }
            }

            return randomNum;
        }

	    /// <summary>
	    /// Affects only the store collections; the next SetCannonShowInStoreDic call puts the VIP
	    /// cannon back.
	    /// </summary>
	    public void RemoveVipCannonWhenVipSwitchFalse()
	    {
		    if (CannonShowInStoreDic.ContainsKey(CNBSubscribeVIPManager.Instance.VipCannonID))
		    {
				CannonShowInStoreDic.Remove(CNBSubscribeVIPManager.Instance.VipCannonID);
				CannonShowInStoreList.Remove(CNBSubscribeVIPManager.Instance.VipCannonID);
		    }
	    }
		
		/// <summary>
		/// Order is the VIP cannon first, then unlocked cannons, then locked ones, each group in
		/// the table's Order sequence. Example: VIP 20, unlocked 3, locked 5 and 7 give 20, 3, 5,
		/// 7. Throws KeyNotFoundException if the VIP ID has no cannon row.
		/// </summary>
		private void SetCannonShowInStoreDic()
		{
			CannonShowInStoreDic.Clear();
			CannonShowInStoreList.Clear();

			CannonShowInStoreDic.Add(CNBSubscribeVIPManager.Instance.VipCannonID, _cannonConditionDic[CNBSubscribeVIPManager.Instance.VipCannonID]);
			CannonShowInStoreList.Add(CNBSubscribeVIPManager.Instance.VipCannonID);
			
			foreach (var id in _cannonConditionDic.Keys)
			{
				if (_unlockedSkinIdList.Contains(id) && !CannonShowInStoreDic.ContainsKey(id))
				{
					CannonShowInStoreDic.Add(id, _cannonConditionDic[id]);
					CannonShowInStoreList.Add(id);
				}
			}
			foreach (var id in _cannonConditionDic.Keys)
			{
				if (!_unlockedSkinIdList.Contains(id) && !CannonShowInStoreDic.ContainsKey(id))
				{
					CannonShowInStoreDic.Add(id, _cannonConditionDic[id]);
					CannonShowInStoreList.Add(id);
				}
			}
		}

        public Sprite GetBgSprite(int id)
        {
            // Background sprites load from the StoreView path by row Name alone; an ID with no row
            // throws KeyNotFoundException in all three loaders.
            return CNBSpriteLoadHelper.LoadSprite("StoreView", _mapConditionDic[id].Name);
        }
        public Sprite GetCannonSprite(int id)
        {
            // Cannon icons are named Name + "_icon_" + id, so a row named X with ID 4 loads
            // "X_icon_4".
            return CNBSpriteLoadHelper.LoadSprite("StoreView", _cannonConditionDic[id].Name + "_icon_" + id);
        }
        public Sprite GetBulletSprite(int id)
        {
            // Bullet sprites come from the Bullet path, named Name + "_white" + id.
            return CNBSpriteLoadHelper.LoadSprite("Bullet", _bulletConditionDic[id].Name + "_white" + id);
        }

        /// <summary>
        /// Returns the UnlockNumber of the first locked cannon that is not the VIP one, skipping to
        /// the second entry when the first is VIP; -1 when there is none. Example: lock list [VIP,
        /// 12, 15] gives cannon 12's value, [VIP] alone gives -1. The result depends on lock-list
        /// order.
        /// </summary>
        public int GetCheapestCannonPrice()
        {
            if (_cannonLockID.Count > 1 && _cannonConditionDic.Count > 0)
            {
                return _cannonConditionDic[_cannonLockID[0] != CNBSubscribeVIPManager.Instance.VipCannonID ? _cannonLockID[0] : _cannonLockID[1]].UnlockNumber;
            }
            else if (_cannonConditionDic.Count > 0 && _cannonLockID.Count > 0 && _cannonLockID[0] != CNBSubscribeVIPManager.Instance.VipCannonID)
            {
                return _cannonConditionDic[_cannonLockID[0]].UnlockNumber;
            }
            return -1;
        }

        /// <summary>
        /// Works on a copy so _cannonLockID is untouched, dropping cannons whose UnlockNumber
        /// exceeds condition and then the VIP cannon.
        /// </summary>
        private List<int> GetValueLimiteCannonLockList(int condition)
        {
            List<int> returnList = new List<int>();
            returnList.AddRange(_cannonLockID);
            for (int i = 0; i < returnList.Count; i++)
            {
              var  cannonId  = returnList[i];
                if (_cannonConditionDic[cannonId].UnlockNumber > condition)
                {
                    returnList.Remove(cannonId);
                    // Steps back after Remove so the element that shifted into slot i is still
                    // checked. Example: [4, 9, 6] with values 50, 200, 300 and condition 100
                    // removes 9, rechecks slot 1, removes 6, and leaves [4].
                    i--;
                }
            }
			//因为要进行扭蛋抽炮台，vip炮台只需要点激活即可有，不存在随机获得
			if (returnList.Contains(CNBSubscribeVIPManager.Instance.VipCannonID))
			{
				returnList.Remove(CNBSubscribeVIPManager.Instance.VipCannonID);
			}
            return returnList;
        }

        /// <summary>
        /// True when RandomUnlockSkin for cannons has nothing to draw and would return -1.
        /// </summary>
        public bool IsUnlockAllRandomCannon()
        {
            return GetValueLimiteCannonLockList(RandomConditionValue).Count == 0;
        }

        /// <summary>
        /// 获取炮台属性评级描述
        /// </summary>
        /// <param name="cannonId">炮台生成的ID</param>
        /// <returns>为字典，key为属性图标名，value为属性描述</returns>
        public Dictionary<string, string> GetCannonPropertyDescription(int cannonId)
        {
            Dictionary<string, string> returnDicUIDesctiption = new Dictionary<string, string>();

            CNBCannonConditionModel model;
            // An unknown ID leaves model null and gives an empty dictionary; each stat appears
            // only when positive, keyed by its icon sprite name. Example: FireSpeed 2, FirePower
            // 0, Coins 10 give "Fire Speed + 2 BPS" and "Coins + 10 %".
            _cannonConditionDic.TryGetValue(cannonId, out model);
            if (model != null)
            {
                if (model.FireSpeed > 0)
                {
                    returnDicUIDesctiption.Add("cnb_bottom_icon_fire_speed", string.Format("Fire Speed + {0} BPS", model.FireSpeed));
				}
                if (model.FirePower > 0)
                {
                    returnDicUIDesctiption.Add("cnb_bottom_icon_fire_power", string.Format("Fire Power + {0} %", model.FirePower));
                }
                if (model.Coins > 0)
                {
                    returnDicUIDesctiption.Add("cnb_bottom_icon_coins", string.Format("Coins + {0} %", model.Coins));
                }
            }

            return returnDicUIDesctiption;
        }
	}
}
