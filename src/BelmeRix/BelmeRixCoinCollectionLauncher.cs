/*
 * Turns a small-brick crash into coin and gem pickups. The total coin value is split greedily into
 * the denominations 10, 5, 2 and 1, and each count is scaled by the cached coin factor. Each
 * pickup is a pooled object spawned on the main thread under this transform. The coin factor and
 * magnet flag are read in Awake and refreshed whenever the time-limit function manager raises
 * start or finish events; Start subscribes to those events and OnDestroy unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using CNBData;
using UnityEngine;


namespace BelmeRix
{
    public class BelmeRixCoinCollectionLauncher : MonoSingleton<BelmeRixCoinCollectionLauncher>
    {
        /// <summary>
        /// Filled in Awake from this object's hierarchy; GetCoinIcon reads its "icon" entry.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;

        /// <summary>
        /// Denominations in ascending order; the launch loops walk from the end, so the largest
        /// value is used first.
        /// </summary>
        private readonly List<int> _coinValueList = new List<int>() {1, 2, 5, 10};

        /// <summary>
        /// Factor for every denomination's count; 1 until Awake reads the manager's current Coins
        /// value.
        /// </summary>
        private float _additionFunctionValue = 1;

        /// <summary>
        /// True only when the manager reports a MagnetForce value of exactly 2; every spawned coin
        /// receives it.
        /// </summary>
        private bool _additionFunctionValueHasMagnet = false;

        public enum DropType
        {
            Coin = 1,
            Gem = 2,
        };

        private void Awake()
        {
            // Set here rather than in Start so other objects can reach the instance before any
            // Start runs.
            instance = this;
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

            // Reuses the finish handler to load both values from the manager's current state
            // before any event arrives.
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins);
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce);
        }

        private void Start()
        {
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
        }

        private void OnDestroy()
        {
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
        }

        private void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            ChangeAdditionFunction(type);
        }

        private void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            ChangeAdditionFunction(type);
        }

        /// <summary>
        /// Refreshes only the field that matches the type; other function types change nothing
        /// here.
        /// </summary>
        private void ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins)
            {
                _additionFunctionValue = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(
                    CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins);
                Debug.Log("[GameCoinCollectionLauncher] : _additionFunctionValue -> " + _additionFunctionValue);
            }

            if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce)
            {
                _additionFunctionValueHasMagnet =
                    CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(
                        CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce) == 2;
                Debug.Log("[GameCoinCollectionLauncher] : _additionFunctionValueHasMagnet -> " +
                          _additionFunctionValueHasMagnet);
            }
        }

        public void Launch(Vector2 position)
        {
            var totalCoinValue =
                BelmeRixDataSetting.GetBrickSplitDropCoinTotalValueByPercent(CNBBrickLauncher.Instance.SmallBrickCrashProcess());
            Debug.Log("[GameCoinCollectionLauncher] : drop coin :-> " + totalCoinValue);

            // Example: total 18 gives one 10 (remainder 8), one 5 (3), one 2 (1), one 1 (0); with
            // a factor of 2, each of those counts becomes 2.
            for (var i = _coinValueList.Count - 1; i >= 0; i--)
            {
                var collectionCount = totalCoinValue / _coinValueList[i];
                // The cast truncates, so a count of 1 with a factor of 1.5 still gives 1 coin.
                var curCollectionCount = (int) (collectionCount * _additionFunctionValue);
                LaunchSeveralItems(DropType.Coin, curCollectionCount, _coinValueList[i], position);

                totalCoinValue %= _coinValueList[i];

                // Stops once the remainder is used up, so a total of 20 spawns two 10s and skips
                // the smaller values.
                if (totalCoinValue <= 0)
                {
                    break;
                }
            }

            var gems = BelmeRixDataSetting.GetBrickSplitDropGemByPercent(CNBBrickLauncher.Instance.SmallBrickCrashProcess());

            if (gems.Count > 0)
            {
                Debug.Log("[GameCoinCollectionLauncher] : drop gem :-> " + gems.Count);
                // Each gem entry spawns exactly one item whose value is the entry cast to int.
                gems.ForEach(gemValue => { LaunchSeveralItems(DropType.Gem, 1, (int) gemValue, position); });
            }
        }

        /// <summary>
        /// Same split as Launch, but this coroutine waits one frame between denominations to spread
        /// the spawning.
        /// </summary>
        public IEnumerator RealLaunch(Vector2 position)
        {
            var totalCoinValue =
                BelmeRixDataSetting.GetBrickSplitDropCoinTotalValueByPercent(CNBBrickLauncher.Instance.SmallBrickCrashProcess());
            Debug.Log("[GameCoinCollectionLauncher] : drop coin :-> " + totalCoinValue);

            for (var i = _coinValueList.Count - 1; i >= 0; i--)
            {
                var collectionCount = totalCoinValue / _coinValueList[i];
                var curCollectionCount = (int) (collectionCount * _additionFunctionValue);
                LaunchSeveralItems(DropType.Coin, curCollectionCount, _coinValueList[i], position);

                totalCoinValue %= _coinValueList[i];

                if (totalCoinValue <= 0)
                {
                    break;
                }

                // Reached only when value remains, so there is no wait after the last denomination
                // spawned.
                yield return null;
            }

            var gems = BelmeRixDataSetting.GetBrickSplitDropGemByPercent(CNBBrickLauncher.Instance.SmallBrickCrashProcess());

            if (gems.Count > 0)
            {
                Debug.Log("[GameCoinCollectionLauncher] : drop gem :-> " + gems.Count);
                gems.ForEach(gemValue => { LaunchSeveralItems(DropType.Gem, 1, (int) gemValue, position); });
            }
        }

        private void LaunchSeveralItems(DropType type, int count, int coinValue, Vector2 position)
        {
            var random = new System.Random();
            // Picked once per call, so every item in a batch goes to the same side (0 or 1).
            var isLeft = random.Next(0, 2);

            for (var i = 0; i < count; i++)
            {
                // Queued on the main thread; the magnet flag is read from the field when the
                // action runs, not when it is queued.
                Loom.QueueOnMainThread(() =>
                {
                    var item = TrashMan.spawn(BelmeRixViewConst.CoinCollection, position);
                    // worldPositionStays is false, so the spawn position ends up as a local offset
                    // from this launcher.
                    item.transform.SetParent(transform, false);
                    item.GetComponent<BelmeRixCoinCollection>()
                        .Launch(type, coinValue, isLeft, _additionFunctionValueHasMagnet);
                });
            }
        }

        public void Init()
        {
            var childerCount = transform.childCount;
            if (childerCount > 0)
            {
                // Keeps the child at index 0 and despawns childCount - 1 times, each time at index
                // 1.
                for (int i = 1; i < childerCount; i++)
                {
                    TrashMan.despawn(transform.GetChild(1).gameObject);
                }
            }
        }

        public GameObject GetCoinIcon()
        {
            // The dictionary indexer throws KeyNotFoundException if Awake found no "icon" object.
            return _allObjects["icon"];
        }
    }
}
