/*
 * Runs one session of a brick-shooting game as a scene singleton. All status changes go through
 * CurGameStatus, which raises OnGameStatusChange with the old and new values, then adjusts music
 * and timed bonuses. GameStart, GameContinue, GameContinueAfterLevelUpGrade and GameOver move the
 * session between playing, waiting for a revive offer, levelling up and a final game over, and
 * post NotificationCenter events for other systems. After RegisterEvent has hooked the brick pool,
 * each despawned brick either spawns two smaller bricks or, at the smallest size, drops coins and
 * advances level progress until LevelUpGrade fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FennoTro;
using ZalleZa;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using CNBData;
using CNBWindow;

namespace BelmeRix
{
	/// <summary>
	/// Awake stores this object as the singleton instance, so MonoSingleton lookups return the
	/// scene object.
	/// </summary>
	public class BelmeRixController : MonoSingleton<BelmeRixController>
	{
		/// <summary>
		/// Hashtable key posted with OnGameContinue; its value is the number of revives used so far
		/// this game.
		/// </summary>
		public const string CNBRevivalTimes = "CNBRevivalTimes";
		/// <summary>
		/// Hashtable key posted with OnGameContinue, with value 1, when the dead-state VIP offer is
		/// shown instead of a revive offer.
		/// </summary>
		public const string CNBShowVipWindowInDead = "CNBShowVipWindowInDead";

		//GameLayer
		public static readonly int CNBBulletLayer = 8;
		/// <summary>
		/// Unity layer indexes from 8 to 15; each must name a layer defined in the project
		/// settings.
		/// </summary>
		public static readonly int CNBBrickLayer = 9;
		public static readonly int CNBBorderLayer = 10;
		public static readonly int CNBCollectionLayer = 11;
		public static readonly int CNBGunCarriageLayer = 12;
		public static readonly int CNBIsolateLayer = 13;
		public static readonly int CNBBrickInitialLayer = 14;
		public static readonly int CNBGunCarriageInvincibleLayer = 15;

		//Background Audio
		const float GamingBgAudioVolume = 1f;
		/// <summary>
		/// Volume the gaming music drops to in every status except Gaming and Idle; see
		/// OnCurStatuChange.
		/// </summary>
		const float GamingBgReduceVolume = 0.2f;
		public const float MainBgAudioVolume = 1f;
		public const float MainBgReduceVolume = 0.2f;

		/// <summary>
		/// Stays true until the first ResetGameData. While true, that method skips reinitialising
		/// the brick and coin launchers and skips the score and progress notifications.
		/// </summary>
		private bool firstStart = true;

		/// <summary>
		/// Handlers run before _curGameStatus is stored, so a handler that reads CurGameStatus
		/// still sees the old value.
		/// </summary>
		public event System.Action<BelmeRixStatus, BelmeRixStatus> OnGameStatusChange;
		public BelmeRixStatus CurGameStatus
		{
			get
			{
				return _curGameStatus;
			}
			set
			{
				// Assigning the current status again is a no-op: no event is raised and the audio
				// does not change.
				if (_curGameStatus != value)
				{
					if (OnGameStatusChange != null)
					{
						OnGameStatusChange(_curGameStatus, value);
					}
					_curGameStatus = value;

					//代码里全局处理wait对应的音量。
					OnCurStatuChange(value);
				}
			}
		}

		BelmeRixStatus _curGameStatus;

		[HideInInspector]
		public float CurScore;
		[HideInInspector]
		public int CurDiamond;
		[HideInInspector]
		public float CurUpGradeProcess;

		/// <summary>
		/// The level-up test in ChangeUpGradeProcess compares this integer count, not the float
		/// fraction, so float rounding cannot delay or skip a level-up.
		/// </summary>
		int _curUpGradeProcessBrickCount;
		/// <summary>
		/// Revives used in the current game; GameOver compares it with MaxGameRevivalTimes.
		/// </summary>
		int _curRevivalTimes;
		/// <summary>
		/// Levels cleared since the last ResetGame. GameStart does not clear it, so
		/// CanShowGameResultBonus still counts those earlier levels.
		/// </summary>
		int _curLevelUpTimes;
		/// <summary>
		/// Limits the dead-state VIP offer to once per game.
		/// </summary>
		bool _hasShowVipInCurGame;

		/// <summary>
		/// Coins for the current level, cleared on every level continue; _curGameCoin is cleared
		/// only by ResetGameData.
		/// </summary>
		int _curLevelCoin;
		int _curGameCoin;
		public int CurCoin
		{
			get
			{
				return _curLevelCoin;
			}
		}

		/// <summary>
		/// Subscribers who still have daily VIP revives get the VIP per-game limit; everyone else
		/// gets the default limit.
		/// </summary>
		private int MaxGameRevivalTimes
		{
			get
			{
				if (MonoSingleton<CNBSubscribeVIPManager>.Instance.IsSubscribing && MonoSingleton<CNBSubscribeVIPManager>.Instance.vipDailyRevivalTimes > 0)
				{
					return MonoSingleton<CNBSubscribeVIPManager>.Instance.VipEachGameRevivalTimes;
				}
				return BelmeRixDataSetting.MaxGameRevivalTimes;
			}
		}

		/// <summary>
		/// The brick that last hit the gun carriage, kept so its number colour can be restored on
		/// revive or when the revive UI opens.
		/// </summary>
		private CNBBrick _curColliderBrick;

		/// <summary>
		/// Invoked after every coin total has been updated.
		/// </summary>
		public System.Action WhenAddCoin;


		private void Awake()
		{
			MonoSingleton<BelmeRixController>.instance = this;
		}

		public void LoadGame()
		{
			// The view is added as a child of this object, and camera shake is redirected so it
			// moves this object's RectTransform.
			AssetUtils.AddViewByPrefab(AssetUtils.GetView("BelmeRixView"), this.gameObject);

			ProCamera2DShake.Instance.OnShakePositionChanged = OnShakePositionChanged;

			HQSound.PlayMusic("CNBMainBgAudio", MainBgAudioVolume, true);
		}

		/// <summary>
		/// Sets anchoredPosition directly to the shake offset rather than adding to it.
		/// </summary>
		private void OnShakePositionChanged(Vector2 position)
		{
			transform.GetComponent<RectTransform>().anchoredPosition = position;
		}

		/// <summary>
		/// Ignored while Gaming. It restores timeScale, which GotoGameOverUI may have left at 0,
		/// and re-centres the carriage.
		/// </summary>
		public void ResetGame()
		{
			if (CurGameStatus != BelmeRixStatus.Gaming)
			{
				HQSound.PlayMusic("CNBMainBgAudio", MainBgAudioVolume, true);

				CurGameStatus = BelmeRixStatus.Idle;

				MonoSingleton<CNBBrickLauncher>.Instance.ClearScene();

				MonoSingleton<CNBGunCarriage>.Instance.Init();

				MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(0, false, true);
				MonoSingleton<CNBGunCarriage>.Instance.ResetWheelRotation();

				Time.timeScale = 1f;
				// The only place the level-up count is reset.
				_curLevelUpTimes = 0;
			}
		}

		internal void GameStart()
		{
			if (CurGameStatus != BelmeRixStatus.Gaming)
			{
				HQSound.StopAudio("CNBMainBgAudio");

				// Setting Gaming first starts the gaming music and the addition countdowns through
				// OnCurStatuChange.
				CurGameStatus = BelmeRixStatus.Gaming;

				//延迟通过roi设置用户等级参数后，再报startLevel事件
				StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() =>
				{
					Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackStartLevel(CNBEventLgger.BelmeRixType.normal);
				}, 0.5f));

				//第0.6s报start time之类的事件
				StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() =>
				{
					Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "start");
					Singleton<EventLogger>.Instance.OnStartGameLevel("cnb_level_" + CNBData.BelmeRixData.Instance.GameLevel);

					Singleton<EventLogger>.Instance.LogEvent("play_game_details", "background", CNBData.CNBDataMananger.Instance.CurrentMapSkinID.ToString());
					Singleton<EventLogger>.Instance.LogEvent("play_game_details", "cannon", CNBData.CNBDataMananger.Instance.CurrentCannonSkinID.ToString());
					Singleton<EventLogger>.Instance.LogEvent("play_game_details", "bullet", CNBData.CNBDataMananger.Instance.CurrentBulletSkinID.ToString());
				}, 0.6f));

				//第0.1s玩游戏次数；
				StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() =>
				{
					//统计玩游戏次数
					CNBDataMananger.Instance.PlayGames++;
					CNBData.CNBDataMananger.Instance.CurDayPlayGames++;
					CNBData.CNBDailyFunctionDataManager.Instance.DailyPlayTimes++;
				}, 0.1f));

				// ResetGameData must run before StartLaunch so the launchers are reinitialised for
				// the new game.
				Time.timeScale = 1f;
				ResetGameData();
				MonoSingleton<CNBBrickLauncher>.Instance.StartLaunch();
				// Posted after launching begins.
				NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnGameStart);
			}
		}

		/// <summary>
		/// Revive path. Bricks already on screen stay, the bullets are reset, and the carriage is
		/// made invincible before launching resumes.
		/// </summary>
		internal void GameContinue()
		{
			if (CurGameStatus != BelmeRixStatus.Gaming)
			{
				CurGameStatus = BelmeRixStatus.Gaming;

				Singleton<EventLogger>.Instance.LogEvent("video_revive", "action", "revive");
				Singleton<EventLogger>.Instance.OnGameUse("video_revive", 1, 0);

				_curRevivalTimes++;

				// Undoes the timeScale 0 that GotoGameOverUI sets when a brick hit the carriage.
				Time.timeScale = 1f;

				MonoSingleton<CNBBulletLauncher>.Instance.Init();

				MonoSingleton<CNBGunCarriage>.Instance.Invincible();

				if (_curColliderBrick != null)
				{
					_curColliderBrick.ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);//出现的违法砖块改颜色
				}
				MonoSingleton<CNBBrickLauncher>.Instance.StartLaunch();
			}
		}

		/// <summary>
		/// Resumes after a level-up. Score, _curGameCoin and revives carry over, while level coins,
		/// diamonds and progress restart at zero.
		/// </summary>
		internal void GameContinueAfterLevelUpGrade()
		{
			if (CurGameStatus != BelmeRixStatus.Gaming)
			{
				CurGameStatus = BelmeRixStatus.Gaming;

				Singleton<EventLogger>.Instance.OnStartGameLevel("cnb_level_" + CNBData.BelmeRixData.Instance.GameLevel);
				//通过roi设置用户等级参数后，报startLevel事件
				Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackStartLevel(CNBEventLgger.BelmeRixType.normal);

				Time.timeScale = 1f;

				//预加载下一关关卡数据
				BelmeRixDataSetting.PreLoadDataStartLevel();

				MonoSingleton<CNBGunCarriage>.Instance.Init();
				MonoSingleton<CNBBrickLauncher>.Instance.Init();
				MonoSingleton<CNBBulletLauncher>.Instance.Init();
				MonoSingleton<BelmeRixCoinCollectionLauncher>.Instance.Init();

				MonoSingleton<CNBBrickLauncher>.Instance.StartLaunch();
				_curLevelCoin = 0;
				CurDiamond = 0;
				CurUpGradeProcess = 0;
				_curUpGradeProcessBrickCount = 0;
				// A delta of 0 only reposts the progress notification so the UI shows 0. The count
				// is now 0, so the level-up test does not fire.
				ChangeUpGradeProcess(0);
			}
		}

		/// <summary>
		/// Wait lowers the music and stops the addition countdowns; GameResume sets Gaming with no
		/// check of the current state.
		/// </summary>
		internal void GamePause()
		{
			CurGameStatus = BelmeRixStatus.Wait;
		}

		internal void GameResume()
		{
			CurGameStatus = BelmeRixStatus.Gaming;
		}

		/// <summary>
		/// Picks one of three outcomes. A revive offer needs revives left and either a ready video
		/// or enough diamonds. A VIP offer needs progress above 0.8, revives used up, no
		/// subscription, popups remaining and none shown this game. Otherwise the game is over.
		/// Passing needRevival false skips both offers.
		/// </summary>
		internal void GameOver(bool needRevival = true, CNBBrick colliderBrick = null)
		{
			if (colliderBrick != null)
			{
				// The die event is logged only when a brick caused the end.
				Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "die");
			}
			if (needRevival && _curRevivalTimes < MaxGameRevivalTimes && (GiftVideoAds.GiftVideoAdsHelper.Instance.IsVideoReady("global") || CNBDataMananger.Instance.Diamond >= CNBDataMananger.Instance.continueDiamondCost))
			{
				// Wait rather than GameOver keeps the session resumable through GameContinue.
				CurGameStatus = BelmeRixStatus.Wait;
				MonoSingleton<CNBBrickLauncher>.Instance.StopLaunch();
				GotoGameOverUI(false, colliderBrick);
				NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnGameContinue, new System.Collections.Hashtable() { { CNBRevivalTimes, _curRevivalTimes } });
			}
			else if (CurUpGradeProcess > 0.8f && needRevival && !_hasShowVipInCurGame && !MonoSingleton<CNBSubscribeVIPManager>.Instance.IsSubscribing && _curRevivalTimes >= MaxGameRevivalTimes && MonoSingleton<CNBSubscribeVIPManager>.Instance.PopupVipWindowInDeadTimes > 0)
			{
				CurGameStatus = BelmeRixStatus.Wait;
				MonoSingleton<CNBBrickLauncher>.Instance.StopLaunch();
				GotoGameOverUI(false, colliderBrick);
				// A shared counter, so each shown offer uses up one popup across games.
				MonoSingleton<CNBSubscribeVIPManager>.Instance.PopupVipWindowInDeadTimes--;
				_hasShowVipInCurGame = true;
				NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnGameContinue, new System.Collections.Hashtable() { { CNBShowVipWindowInDead, 1 } });
			}
			else
			{
				// Only this branch asks GotoGameOverUI to restore time and colours automatically.
				CurGameStatus = BelmeRixStatus.GameOver;
				MonoSingleton<CNBBrickLauncher>.Instance.StopLaunch();
				GotoGameOverUI(true, colliderBrick);
				NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnGameOver);
			}
		}

		/// <summary>
		/// With a colliding brick, time is frozen and the carriage and brick change colour. After
		/// the twinkle time, only a final game over restores timeScale and colours; the offer paths
		/// stay frozen until GameContinue. Without a brick, time and colours are restored at once.
		/// </summary>
		private void GotoGameOverUI(bool needAutoStart, CNBBrick colliderBrick)
		{
			if (colliderBrick != null)
			{
				_curColliderBrick = colliderBrick;

				Time.timeScale = 0;

				MonoSingleton<CNBGunCarriage>.Instance.ChangeGunCarriageColor(BelmeRixDataSetting.AfterBrickHitGunCarriageChangeColor, false);
				colliderBrick.ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageChangeColor, false);

				StartCoroutine(CNBCoroutineUtil.DelayAction(BelmeRixDataSetting.AfterBrickHitGunCarriageColorTwinkleTime, () =>
				{
					if (needAutoStart)
					{
						Time.timeScale = 1;

						if (colliderBrick != null)
						{
							MonoSingleton<CNBGunCarriage>.Instance.ChangeGunCarriageColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
							colliderBrick.ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);//颜色转回来
						}
					}
				}));
			}
			else
			{
				Time.timeScale = 1;
				MonoSingleton<CNBGunCarriage>.Instance.ChangeGunCarriageColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);

				if (_curColliderBrick != null)
				{
					_curColliderBrick.ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
				}
			}
		}

		/// <summary>
		/// The first game initialises only the gun carriage and bullet launcher. Later games also
		/// preload level data and reinitialise the brick and coin launchers.
		/// </summary>
		private void ResetGameData()
		{
			if (!firstStart)
			{
				BelmeRixDataSetting.PreLoadDataStartLevel();
				MonoSingleton<CNBBrickLauncher>.Instance.Init();
				MonoSingleton<BelmeRixCoinCollectionLauncher>.Instance.Init();
			}
			MonoSingleton<CNBGunCarriage>.Instance.Init();
			MonoSingleton<CNBBulletLauncher>.Instance.Init();

			_curGameCoin = 0;
			_curLevelCoin = 0;
			CurDiamond = 0;
			CurScore = 0;
			if (!firstStart)
			{
				AddScore(0);
			}
			CurUpGradeProcess = 0;
			_curUpGradeProcessBrickCount = 0;
			if (!firstStart)
			{
				ChangeUpGradeProcess(0);
			}
			// Revive count and the VIP-offer flag are per game, so they reset here and not on
			// level continue.
			_curRevivalTimes = 0;
			_hasShowVipInCurGame = false;
			firstStart = false;
		}

		/// <summary>
		/// UpGrade status stops ChangeUpGradeProcess from firing again and makes
		/// BinOnDespawnedEvent ignore further despawns.
		/// </summary>
		private void LevelUpGrade()
		{
			CurGameStatus = BelmeRixStatus.UpGrade;
			CNBData.BelmeRixData.Instance.CurLevelPlayGameFailTimes = 0;
			MonoSingleton<CNBGunCarriage>.Instance.StopFire();
			// Incremented before logging, so the finish event uses GameLevel - 1. For example,
			// clearing level 3 sets GameLevel to 4 and logs cnb_level_3.
			CNBData.BelmeRixData.Instance.GameLevel += 1;
			CNBData.CNBDailyFunctionDataManager.Instance.DailyCompleteLevels++;
			//统计关卡升级总次数
			_curLevelUpTimes++;

			Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "finish");
			Singleton<EventLogger>.Instance.OnFinishGameLevel("cnb_level_" + (CNBData.BelmeRixData.Instance.GameLevel - 1));
			Singleton<EventLogger>.Instance.SetUserLevel(CNBData.BelmeRixData.Instance.GameLevel);
			Singleton<EventLogger>.Instance.calEvent("score", "level", CNBData.BelmeRixData.Instance.GameLevel.ToString(), (int)CurScore, null);
			WindowManager.ShowView("CNBLevelUpView", WindowManager.NormalWindowDistance);

			NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnLevelUpGrade);
		}

		/// <summary>
		/// AddScore(0) is used to repost the score notification without changing the score.
		/// </summary>
		public void AddScore(float delta)
		{
			CurScore += delta;
			NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnGamingScoreChange);
		}

		/// <summary>
		/// Adds the coins to the game total, the level total and the stored player balance.
		/// </summary>
		public void AddCoin(int coin)
		{
			Singleton<EventLogger>.Instance.OnGameBonus(coin, 2, 0, null);
			_curGameCoin += coin;
			_curLevelCoin += coin;
			CNBData.CNBDataMananger.Instance.Coin += coin;
			if (WhenAddCoin != null)
			{
				WhenAddCoin();
			}
		}

		/// <summary>
		/// Example: with MaxSmallBrickCount 50 and 49 counted, one more gives 50 &gt;= 50 and
		/// LevelUpGrade runs. The notification is posted afterwards, so listeners see the final
		/// progress and the UpGrade status.
		/// </summary>
		private void ChangeUpGradeProcess(int dealtCount)
		{
			CurUpGradeProcess += dealtCount * 1.0f / MonoSingleton<CNBBrickLauncher>.Instance.MaxSmallBrickCount;
			_curUpGradeProcessBrickCount += dealtCount;
			if (_curUpGradeProcessBrickCount >= MonoSingleton<CNBBrickLauncher>.Instance.MaxSmallBrickCount && CurGameStatus != BelmeRixStatus.UpGrade)
			{
				LevelUpGrade();
			}
			NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUpGradeProcessChange);
		}

		public IEnumerator TargetColorTwinkle(Graphic target, Color changeColor)
		{
			float durantion = 0.18f;
			// Each loop switches colour instantly, then back to white, with 0.18 s between
			// switches, so 5 loops take 1.8 s. SetUpdate(true) keeps it running while timeScale is
			// 0.
			Sequence tweener = DOTween.Sequence().Append(target.DOColor(changeColor, 0)).AppendInterval(durantion).Append(target.DOColor(Color.white, 0)).AppendInterval(durantion).SetLoops(5).SetAutoKill(true).SetUpdate(true);
			// Waits in real time because the game may be frozen. The sequence is then killed and
			// the normal colour applied.
			yield return new WaitForSecondsRealtime(BelmeRixDataSetting.AfterBrickHitGunCarriageColorTwinkleTime);
			tweener.Kill();
			target.DOColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor, 0).SetAutoKill(true);
		}

		public bool CanShowGameResultBonus()
		{
			// Needs coins earned in this level, plus either enough progress or a level cleared
			// since ResetGame. A player who levelled up and then died with 0 level coins gets
			// false.
			bool can = (CurUpGradeProcess >= BelmeRixDataSetting.ResultBonusTriggerPercent || _curLevelUpTimes > 0) && _curLevelCoin > 0;
			return can;
		}

		private void Update()
		{
			// Guides run only on level 1, below the guide limit and while Gaming. Once CheckGuide
			// switches to Guide, the checks stop.
			if (CNBData.BelmeRixData.Instance.GameLevel == 1 && CNBData.BelmeRixData.Instance.GameGuideTimes < BelmeRixDataSetting.GuideLimitTimes && CurGameStatus == BelmeRixStatus.Gaming)
			{
				CheckGuide();
			}
		}

		private void CheckGuide()
		{
			List<GameObject> bricks = MonoSingleton<CNBBrickLauncher>.Instance.GetAllBrick();
			foreach (GameObject t in bricks)
			{
				CNBBrick brick = t.GetComponent<CNBBrick>();
				Vector2 gunCarriagePosition = MonoSingleton<CNBGunCarriage>.Instance.gameObject.transform.GetComponent<RectTransform>().anchoredPosition;
				Vector2 brickPosition = t.transform.GetComponent<RectTransform>().anchoredPosition;
				// A fixed vertical offset is added to the brick position before comparing it with
				// the carriage.
				brickPosition += new Vector2(0, 357);

				float xLength = Mathf.Abs(gunCarriagePosition.x - brickPosition.x);
				xLength -= BelmeRixDataSetting.BrickSizeList[brick.LeftSplitCount] / 2;
				float yLength = Mathf.Abs(brickPosition.y - gunCarriagePosition.y);
				// Half the brick size is subtracted from each axis gap. Example: gaps of 100 and
				// 150 with size 80 give 60 and 110, so lineLength is about 125.3.
				yLength -= BelmeRixDataSetting.BrickSizeList[brick.LeftSplitCount] / 2;


				float lineLength = Mathf.Sqrt(Mathf.Pow(xLength, 2) + Mathf.Pow(yLength, 2));
				if (lineLength < BelmeRixDataSetting.GuideBrickGunCarriageTriggerDistance && CurGameStatus == BelmeRixStatus.Gaming && !brick.HasCheckGuide && brick.IsFallingDown)
				{
					CurGameStatus = BelmeRixStatus.Guide;
					Time.timeScale = 0;
					brick.HasCheckGuide = true;
					// The arrow points toward the brick. A carriage in the outer quarter on either
					// side forces it to point inward.
					bool pointRight = gunCarriagePosition.x < brickPosition.x;
					float borderPositionX = BelmeRixDataSetting.ScreenBorderSize.x / 4;
					if (gunCarriagePosition.x < -borderPositionX)
					{
						pointRight = false;
					}
					if (gunCarriagePosition.x > borderPositionX)
					{
						pointRight = true;
					}
					CNBTopWindow.Instance.ShowPlayGameGuide(gunCarriagePosition, brick.gameObject, pointRight);
					// Only one guide is shown per frame.
					break;
				}
			}
		}

		/// <summary>
		/// Hooks the despawn event of every pool bin whose prefab is the brick. Pair it with
		/// RemoveEvent; a handler added twice runs twice per despawn.
		/// </summary>
		public void RegisterEvent()
		{
			if (TrashMan.instance != null)
			{
				TrashMan.instance.recycleBinCollection.ForEach(delegate (TrashManRecycleBin bin)
				{
					if (bin.prefab.name.Equals(BelmeRixViewConst.Brick))
					{
						bin.onDespawnedEvent += BinOnDespawnedEvent;
					}
				});
			}
		}

		public void RemoveEvent()
		{
			if (TrashMan.instance != null)
			{
				TrashMan.instance.recycleBinCollection.ForEach(delegate (TrashManRecycleBin bin)
				{
					if (bin.prefab.name.Equals(BelmeRixViewConst.Brick))
					{
						bin.onDespawnedEvent -= BinOnDespawnedEvent;
					}
				});
			}
		}

		private void BinOnDespawnedEvent(GameObject obj)
		{
			lock (new object())
			{
				// Despawns outside Gaming and Guide, such as the clear on reset, are ignored.
				if (CurGameStatus == BelmeRixStatus.Gaming || CurGameStatus == BelmeRixStatus.Guide)
				{
					Vector3 position;
					// UI bricks report anchoredPosition; other bricks report localPosition.
					var rectTransform = obj.transform as RectTransform;
					if (rectTransform != null)
					{
						position = rectTransform.anchoredPosition;
					}
					else
					{
						position = obj.transform.localPosition;
					}
					CNBBrick brick = obj.GetComponent<CNBBrick>();
					if (brick != null)
					{
						//统计球爆炸数
						Singleton<EventLogger>.Instance.LogEvent("ball_blast", "size", brick.CurBrickInfo.BrickSize.ToString());
						CNBData.CNBDataMananger.Instance.BlastBalls++;
						CNBData.CNBDailyFunctionDataManager.Instance.DailyBlastBalls++;
						MonoSingleton<CNBBrickSplitLauncher>.Instance.LaunchBrickSplitEffect(position, brick.CurBrickInfo.BrickSize);
						// Split values are read here, before the pooled brick can be spawned again;
						// spawning and parenting are queued back to the main thread because Unity
						// objects may only be created there.
						CNBBrick.CNBBrickInfo currBrickInfo = brick.CurBrickInfo;
						int leftSplitCount = brick.LeftSplitCount;
						Loom.RunAsync(() =>
						{

							// A brick with splits left becomes two bricks with one split fewer.
							// The smallest brick instead yields coins and progress.
							if (leftSplitCount > 0)
							{
								leftSplitCount--;
								float speedX = 0;
								float speedY = 0;
								// Half the size gap between parent and child. For example, sizes
								// 60 and 100 give a gap of 20.
								float deltaY = (BelmeRixDataSetting.BrickSizeList[leftSplitCount + 1] - BelmeRixDataSetting.BrickSizeList[leftSplitCount]) / 2;//随便定个系数吧;在内容上生成
								var speed = BelmeRixDataSetting.BrickSplitInitialSpeed[leftSplitCount] * 1.2f;

								speedX = BelmeRixDataSetting.BrickBouncingSpeed[0].x;
								var tan = Mathf.Tan(BelmeRixDataSetting.BrickSplitInitialAngle[leftSplitCount] * Mathf.PI / 180);
								// The vertical speed is the shared horizontal speed times tan of
								// the split angle, scaled by the parent's gravity scale over that
								// at index 1. For example, 45° with equal scales gives speedY
								// equal to speedX.
								speedY = speedX * tan
												   * BelmeRixDataSetting.BrickFallDownGravityScale[leftSplitCount + 1]
												   / BelmeRixDataSetting.BrickFallDownGravityScale[1];

								Loom.QueueOnMainThread(() =>
								{
									for (int i = 0; i < 2; i++)
									{
										//转型为一个球分裂为两个球（横向有间隔）
										position += new Vector3((i == 0 ? -deltaY : deltaY), 0, 0);
										GameObject go = TrashMan.spawn(BelmeRixViewConst.Brick, position, default(Quaternion));
										//设置parent
										go.transform.SetParent((CNBBrickLauncher.Instance).gameObject.transform, false);

										CNBBrick subBrick = go.GetComponent<CNBBrick>();
										CNBBrick.CNBBrickInfo cNBBrickInfo = new CNBBrick.CNBBrickInfo()
										{
											BrickType = currBrickInfo.BrickType,
											InitialNumber = Mathf.Max((float)currBrickInfo.InitialNumber / 2f, 1),
											SplitCount = leftSplitCount,
										};
										// The two children are launched in opposite horizontal
										// directions.
										subBrick.Launch(cNBBrickInfo, new Vector2((i == 0 ? -speedX : speedX), speedY));
									}
								});
							}
							else
							{
								Loom.QueueOnMainThread(() =>
								{
									MonoSingleton<BelmeRixCoinCollectionLauncher>.Instance.Launch(position);
									MonoSingleton<CNBBrickLauncher>.Instance.AfterSmallBricksCrash();
									// One progress step for each smallest brick destroyed.
									ChangeUpGradeProcess(1);
								});
							}
						});
					}
				}
			}
		}

		/// <summary>
		/// Gaming starts the countdowns and plays the gaming music at full volume. Idle stops the
		/// music. Wait, Guide, UpGrade and GameOver stop the countdowns and lower the volume.
		/// </summary>
		void OnCurStatuChange(BelmeRixStatus value)
		{
			switch (value)
			{
				case BelmeRixStatus.Gaming:
					CNBData.CNBTimeLimitAdditionFunctionManager.Instance.StartAllAdditionFunctionCountDown();
					HQSound.PlayMusic("CNBGamingAudio", GamingBgAudioVolume, true);
					break;
				case BelmeRixStatus.Idle:
					HQSound.StopAudio("CNBGamingAudio");
					break;
				default:
					CNBData.CNBTimeLimitAdditionFunctionManager.Instance.StopAllAdditionFunctionCountDown();
					HQSound.SetSingleAudioVolume("CNBGamingAudio", GamingBgReduceVolume);
					break;
			}
		}
	}
}
