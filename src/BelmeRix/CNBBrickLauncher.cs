/*
 * Decides when bricks of which size enter the play field for the current level. Init fills a pool
 * of size indices from the level's per-size counts and spreads colour score thresholds across the
 * level's score range. StartLaunch enables the per-frame check, and GrabBricks draws a size from
 * the pool and spawns a brick just past a screen edge. Launches are triggered from Update when the
 * field is empty or a wait has passed, and from AfterSmallBricksCrash when the data settings allow
 * it. The children of this transform are the bricks that every count and clear works on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeRix
{
	public class CNBBrickLauncher : MonoSingleton<CNBBrickLauncher>
	{
		[HideInInspector]
		public bool BrickLaunchOutsideTrigger = true;

		[HideInInspector]
		public List <string>
			BrickColorList = new List<string> {
				"#54d300",
				"#11f5a7",
				"#22dffa",
				"#356aff",
				"#9221ff",
				"#f500e2",
				"#ff3295",
				"#fb3225"
			};

		/// <summary>
		/// These are delays in seconds. The crash-triggered launch waits timeWaitToCreateBrick
		/// since the last crash launch. The timed launch waits timeWaitToCreateBrickForLast since
		/// the last launch of any kind. Init recomputes both from the level.
		/// </summary>
		float timeWaitToCreateBrick = 2;
		float timeWaitToCreateBrickForLast = 3;
		/// <summary>
		/// Millisecond UTC timestamps from TimeUtils. StartLaunch resets them, and so does each
		/// launch that uses them.
		/// </summary>
		long _lastLaunchTime = 0;
		long _lastBrickCrashTime = 0;
		/// <summary>
		/// Pool of size indices from 0 to 3 still to be launched this level. GrabBricks removes one
		/// entry per launch and launches nothing once the pool is empty.
		/// </summary>
		List <int> _levelBricksList;
		int _maxBrickCount;
		int _curBrickCount;
		bool _canLaunchBrick = false;

		[HideInInspector]
		public int MaxSmallBrickCount = 0;

		[HideInInspector]
		public float[] BricksColorChangeLimit;

		// Update is called once per frame
		void Update ()
		{
			if (_canLaunchBrick) {
				CheckBricksLaunch ();
			}
		}

		void Awake ()
		{
			MonoSingleton<CNBBrickLauncher>.instance = this;
			Init ();
		}


		public void Init ()
		{
			ZennoMex.DALTALINLevelBrickCountControllModel brickCount = BelmeRixDataSetting.LevelBrickCountControllDic [CNBData.BelmeRixData.Instance.GameLevel];
			if (null == _levelBricksList) {
				_levelBricksList = new List<int> ();
			}
			if (_levelBricksList.Count > 0) {
				_levelBricksList.Clear ();
			}

			// Up to level 100 the waits are 2 and 3 seconds. After that they shrink by 1 second
			// per 200 levels, down to a floor of 1. Level 300 gives 1 and 2 seconds, and level 500
			// gives 1 and 1.
			timeWaitToCreateBrick = CNBData.BelmeRixData.Instance.GameLevel <= 100 ? 2 : Mathf.Max (2.0f - (CNBData.BelmeRixData.Instance.GameLevel - 100) / 200.0f, 1.0f);
			timeWaitToCreateBrickForLast = CNBData.BelmeRixData.Instance.GameLevel <= 100 ? 3 : Mathf.Max (3.0f - (CNBData.BelmeRixData.Instance.GameLevel - 100) / 200.0f, 1.0f);

			int firstSizeCount = brickCount.SmallBricksCount;
			int secondSizeCount = brickCount.MiddleBricksCount;
			int thirdSizeCount = brickCount.LargeBricksCount;
			int fourSizeCount = brickCount.VeryLargeBricksCount;
			MakeRandomGrab (firstSizeCount, 0);
			MakeRandomGrab (secondSizeCount, 1);
			MakeRandomGrab (thirdSizeCount, 2);
			MakeRandomGrab (fourSizeCount, 3);
			// Each size up counts as twice as many smallest bricks. A level with 3 S, 2 M, 1 L and
			// no XL gives 3 + 4 + 4 = 11.
			MaxSmallBrickCount = firstSizeCount + (secondSizeCount * 2) + (thirdSizeCount * 4) + (fourSizeCount * 8);//小砖块最大数量
			_maxBrickCount = _levelBricksList.Count;
			_curBrickCount = 0;
			//计算砖块变化颜色区间
			if (null == BricksColorChangeLimit || BricksColorChangeLimit.Length <= 0) {
				BricksColorChangeLimit = new float[BrickColorList.Count];
			}
		
			Vector2 values = BelmeRixDataSetting.GetMinAndMaxSingleBrickScoreAtCurLevel ();
			// The thresholds step evenly from the minimum score to the maximum. With a minimum of
			// 10, a maximum of 80 and eight colours, the step is 70 / 7 = 10, giving 10, 20 and so
			// on up to 80.
			var detal = (values.y - values.x) / (BrickColorList.Count - 1);
			for (int i = 0; i < BricksColorChangeLimit.Length; ++i) {
				BricksColorChangeLimit [i] = values.x + i * detal;
			}
		}

		/// <summary>
		/// Appends count copies of value to the pool. A zero or negative count adds nothing.
		/// </summary>
		void MakeRandomGrab (int count, int value)
		{
			if (count > 0) {
				List<int> tempList = new List<int> ();
				for (int i=0; i<count; i++) {
					tempList.Add (value);
				}
				_levelBricksList.AddRange (tempList);
			}
		}


		void Launch (int splitCount, float initialNumber)
		{
			//splitCount 就是砖块是第几抓取数量来的
			//initialNumber 是起始数字
			float width = BelmeRixDataSetting.BrickSizeList [splitCount];
			Vector2 sceneSize = BelmeRixDataSetting.ScreenBorderSize;
			// The height is a random fraction of the screen height between the two launch-height
			// entries, shifted so that the screen centre is zero.
			float centerY = sceneSize.y * UnityEngine.Random.Range (BelmeRixDataSetting.BrickLaunchHeightList [0], BelmeRixDataSetting.BrickLaunchHeightList [1]) - (sceneSize.y / 2.0f);
			// The brick starts half its width beyond the left or right border, and the side is
			// chosen at random.
			float centerX = (new System.Random ().Next (2) == 0) ? (sceneSize.x + width) / 2.0f : -(sceneSize.x + width) / 2.0f;
			GameObject brickNode = TrashMan.spawn (BelmeRixViewConst.Brick, new Vector2 (centerX, centerY));
			brickNode.transform.SetParent (transform, false);
			CNBBrick brick = brickNode.GetComponent<CNBBrick> ();
			CNBBrick.CNBBrickInfo brickInfo = new CNBBrick.CNBBrickInfo ();
			brickInfo.BrickType = new System.Random ().Next (2) == 0 ? CNBBrick.CNBBrickType.Diamond : CNBBrick.CNBBrickType.Ball;
			brickInfo.InitialNumber = initialNumber;
			brickInfo.SplitCount = splitCount;
			// A brick starting at negative x moves right and one at positive x moves left, both at
			// the configured horizontal launch speed.
			brick.Launch (brickInfo, ((centerX < 0) ? Vector2.right : Vector2.left) * BelmeRixDataSetting.BrickInitialLaunchSpeed.x);
		}

		internal void AfterSmallBricksCrash ()
		{
			// A launch needs three things: the settings must allow it for the current
			// smallest-brick count and upgrade progress, timeWaitToCreateBrick seconds must have
			// passed since the last crash launch, and outside launching must be on. Both
			// timestamps are reset, so the timed check in Update waits again as well.
			if (BelmeRixDataSetting.CanLaunchBrickAfterBrickSmallBrick (GetSceneAllSmallBricks (), SmallBrickCrashProcess ()) &&
				(TimeUtils.GetCurrentUTCMilliSeconds () - _lastBrickCrashTime) >= timeWaitToCreateBrick * 1000 && BrickLaunchOutsideTrigger) {
				_lastBrickCrashTime = TimeUtils.GetCurrentUTCMilliSeconds ();
				_lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds ();
				GrabBricks ();
			}
		}

		void CheckBricksLaunch ()
		{
			// Nothing launches outside the Gaming status, even while launching is enabled.
			if (BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.Gaming) {
				// An empty field launches at once with no wait. Once the pool is exhausted, this
				// branch only keeps resetting the timer.
				if (GetSceneAllSmallBricks () <= 0) {
					_lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds ();
					GrabBricks ();
				} else if ((TimeUtils.GetCurrentUTCMilliSeconds () - _lastLaunchTime) >= timeWaitToCreateBrickForLast * 1000) {
					_lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds ();
					int sceneSmallBricks = GetSceneAllSmallBricks ();
					if (BelmeRixDataSetting.CanLaunchBrickNotCrashBrickInTime (sceneSmallBricks)) {
						GrabBricks ();
					}
				}
			}
		}

		/// <summary>
		/// Measures the field in smallest bricks. Each child counts as 2 to the power of its
		/// remaining splits, so children with 2, 0 and 3 splits left give 4 + 1 + 8 = 13. Every
		/// child has to carry a CNBBrick.
		/// </summary>
		int GetSceneAllSmallBricks ()
		{
			int result = 0; 
			var allBricksCount = transform.childCount;
			for (int i = 0; i < allBricksCount; ++i) {
				result += (int)Mathf.Pow (2, transform.GetChild (i).GetComponent<CNBBrick> ().LeftSplitCount);
			}
			return result;
		}

		internal float BrickLaunchProcess ()
		{
			// Runs from 0 for the first launched brick to 1 for the last. With 10 bricks in the
			// level, the fourth launch gives 3 / 9 ≈ 0.33.
			return ((_curBrickCount - 1) * 1.0f) / (_maxBrickCount - 1);
		}

		internal float SmallBrickCrashProcess ()
		{
			return BelmeRixController.Instance.CurUpGradeProcess;
		}

		void GrabBricks ()
		{
			// Nothing launches once the pool is empty, so the level's brick total is a hard cap.
			if (null != _levelBricksList && _levelBricksList.Count > 0) {
				lock (new object ()) {
					_curBrickCount++;
					Debug.Log ("[CNBBrickLauncher] GrabBricks: _curBrickCount -> " + _curBrickCount);
					// The pool holds one entry per brick, so each size is drawn in proportion to
					// how many of it remain.
					int sizeType = _levelBricksList [new System.Random ().Next (_levelBricksList.Count)];
					// The first brick of a level is always size index 1, whatever was drawn.
					// Remove then takes the first index-1 entry. If the pool holds none, Remove
					// takes nothing and the pool keeps its count.
					if (_curBrickCount == 1) {
						sizeType = 1;
					}
					Debug.Log ("[CNBBrickLauncher] GrabBricks: brick size -> " + sizeType);
					_levelBricksList.Remove (sizeType);
					// The brick's starting number is derived from its launch order, _curBrickCount
					// out of _maxBrickCount.
					Launch (sizeType, BelmeRixDataSetting.GetSingleBrickScoreByPercent (_curBrickCount, _maxBrickCount));
				}
			}
		}

		public void StartLaunch ()
		{
			_canLaunchBrick = true;
			_lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds ();
			_lastBrickCrashTime = TimeUtils.GetCurrentUTCMilliSeconds ();
		}

		public void StopLaunch ()
		{
			_canLaunchBrick = false;
		}

		//销毁所有创建对象
		public void ClearScene ()
		{
			// childCount is read before the loop and the first child is taken on each pass, so the
			// loop runs once per original child.
			int childCount = transform.childCount;
			if (childCount > 0) {
				for (int i = 0; i < childCount; ++i) {
					GameObject go = transform.GetChild (0).gameObject;
					if (null != go) {
						TrashMan.despawn (go);
					}
				}
			}
		}

		//获取场景中所有砖块
		public List<GameObject> GetAllBrick ()
		{
			List<GameObject> result = new List<GameObject> ();
			int childCount = transform.childCount;
			if (childCount > 0) {
				for (int i = 0; i < childCount; ++i) {
					result.Add (transform.GetChild (i).gameObject);
				}
			}
			return result;
		}

	}
}
