/*
 * Drives one pooled coin or gem pickup. Launch resets its state, sets its look from the drop type
 * and value, and throws it sideways. It bounces on the bottom border and is collected when it
 * touches the gun carriage, or on each bottom bounce while the magnet is on. Collection moves the
 * object to the isolate layer, flies the image toward the launcher's coin icon, credits the value
 * and despawns it once the floating "$" label finishes. Update starts a timeout flash that also
 * despawns the pickup. The isolate layer tells that path to skip despawning an item already being
 * collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix {
    public class BelmeRixCoinCollection : BelmeRixBaseObject {
        [SerializeField] private Sprite coinImg;
        [SerializeField] private Sprite diamondImg;
        
        /// <summary>
        /// Filled once in Awake. The lookups below expect children named "CoinImage", "CoinValue"
        /// and "Star"; a missing name throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;
        
        private Rigidbody2D _rb;
        private readonly Vector2 coinImgSize = new Vector2(58, 54);
        private readonly Vector2 diamondImgSize = new Vector2(64, 56);
        
        /// <summary>
        /// Keyed by coin value. RefreshUI indexes it by _coinValue, so a value that is not one of
        /// these keys (for example 3) throws in Launch.
        /// </summary>
        private readonly Dictionary<int, string> _coinCollectionColorDic = new Dictionary<int, string>() {
            {1,"#FFEA1AFF"},
            {2,"#4B77F9FF"},
            {5,"#FF656AFF"},
            {10,"#E153DBFF"},
            {50,"#FFF40EFF"},
            {100,"#375DE0FF"},
            {250,"#B060FFFF"},
            {500,"#F2609DFF"},
        };
        private int _coinValue;
        private BelmeRixCoinCollectionLauncher.DropType _dropType;
        // 掉落的时间
        private long _appearTime;
        // 碰撞次数、
        private int _jumpTimes;
        // 大力水手
        private bool hasMagnet;

        /// <summary>
        /// Runs once per instance, but the object is reused through TrashMan, so Launch resets
        /// everything that a previous collection changed.
        /// </summary>
        private void Awake() {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            gameObject.layer = BelmeRixController.CNBCollectionLayer;
            GameObjectType = BelmeRixObjectType.Collection;
            _rb = GetComponent<Rigidbody2D>();
        }

        /// <summary>
        /// An isLeft of 1 throws the pickup left; any other value throws it right. For example, x
        /// 12 and y 20 with isLeft 1 give a velocity of (-12, 20).
        /// </summary>
        public void Launch(BelmeRixCoinCollectionLauncher.DropType type, int coinValue, int isLeft, bool bHasMagnet) {
            hasMagnet = bHasMagnet;
            // A nonzero timestamp arms the timeout check in Update.
            _appearTime = TimeUtils.GetCurrentUTCMilliSeconds();
            _jumpTimes = 0;
            // Clears the drag of 0.8 set after the third bounce in an earlier life.
            _rb.drag = 0;
            _dropType = type;
            _coinValue = coinValue;
            // Restores the layer and gravity that AddCoin replaced with the isolate layer and zero
            // gravity.
            RefreshPhysicsInfo();
            RefreshUI();
            float xVelocity = UnityEngine.Random.Range(10f, 16f);
            float yVelocity = UnityEngine.Random.Range(12f, 40f);
            _rb.velocity = isLeft == 1 ? new Vector2(-xVelocity, yVelocity) : new Vector2(xVelocity, yVelocity);
        }

        private void RefreshPhysicsInfo() {
            gameObject.layer = BelmeRixController.CNBCollectionLayer;
            _rb.gravityScale = BelmeRixDataSetting.CoinCollectionFallDownGravityScale;
        }

        /// <summary>
        /// The label is hidden until collection and the image is shown. Only gems play the star
        /// particles. Every drop type gets the value's tint and a "$" label.
        /// </summary>
        private void RefreshUI() {
            HideStar();
            GameObject imageObj = _allObjects["CoinImage"];
            GameObject valueObj = _allObjects["CoinValue"];
            
            ResetObj(imageObj, true);
            ResetObj(valueObj, false);
            
            switch (_dropType) {
                case BelmeRixCoinCollectionLauncher.DropType.Gem:
                    imageObj.GetComponent<Image>().sprite = diamondImg;
                    imageObj.GetComponent<RectTransform>().sizeDelta = diamondImgSize;
                    ShowStar();
                    break;
                case BelmeRixCoinCollectionLauncher.DropType.Coin:
                    imageObj.GetComponent<Image>().sprite = coinImg;
                    imageObj.GetComponent<RectTransform>().sizeDelta = coinImgSize;
                    break;
            }
            imageObj.GetComponent<Image>().color = _coinCollectionColorDic[_coinValue].HexToColor();
            valueObj.GetComponent<Text>().text = "$" + _coinValue;
        }

        /// <summary>
        /// Undoes the position and scale tweens from a previous collection. The object must carry a
        /// RectTransform, or the cast yields null.
        /// </summary>
        private void ResetObj(GameObject obj, bool active) {
            RectTransform rt = obj.transform as RectTransform;
            rt.anchoredPosition = Vector3.zero;
            rt.localScale = Vector3.one;
            obj.SetActive(active);
        }

        private void ShowStar() {
            _allObjects["Star"].GetComponent<ParticleSystem>().Play();
        }

        private void HideStar() {
            _allObjects["Star"].GetComponent<ParticleSystem>().Stop();
        }
        
        /// <summary>
        /// Sets up a stationary display coin: no gravity, the given size and a random palette tint.
        /// The sprite is left as it is.
        /// </summary>
        public void SetOfflineCoin(Vector2 size) {
            _rb.gravityScale = 0;
            List<string> values = new List<string>(_coinCollectionColorDic.Values.ToList());
            Image icon = _allObjects["CoinImage"].GetComponent<Image>();
            icon.GetComponent<RectTransform>().sizeDelta = size; 
            // The integer Random.Range excludes its upper bound, so any of the palette entries can
            // be picked.
            icon.color = values[UnityEngine.Random.Range(0, values.Count)].HexToColor();
        }
        
        void Update() {
            // CoinCollectionExitTime is in seconds and is compared in milliseconds. Zeroing
            // _appearTime stops the flash from being started again on later frames.
            if (_appearTime != 0 && TimeUtils.GetCurrentUTCMilliSeconds() - _appearTime >= BelmeRixDataSetting.CoinCollectionExitTime * 1000) {
                _appearTime = 0;
                StartCoroutine(CoinImageFlash(_allObjects["CoinImage"].GetComponent<Image>(), () => {
                    // If the pickup was collected during the flash, AddCoin's own FlyTo callback
                    // despawns it, so this one is skipped.
                    if (gameObject.layer != BelmeRixController.CNBIsolateLayer) {
                        TrashMan.despawn(gameObject);
                    }
                }));
            }
        }

        /// <summary>
        /// Eight yoyo loops of 0.25 s take 2 s, matching the wait. The wait uses real time, so it
        /// ignores timeScale. Alpha is restored to 1 before despawning so the pooled object
        /// reappears visible.
        /// </summary>
        IEnumerator CoinImageFlash(Graphic target, Action end) {
            target.DOFade(0, 0.25f).SetLoops(8, LoopType.Yoyo).SetEase(Ease.InQuint);
            yield return new WaitForSecondsRealtime(2);
            target.DOFade(1, 0f);
            end?.Invoke();
        }
        
        /// <summary>
        /// Any contact with the gun carriage collects the pickup. Bottom-border contacts count as
        /// bounces, up to CoinCollectionMaxBouncingTimes.
        /// </summary>
        private void OnCollisionEnter2D(Collision2D other) {
            BelmeRixBaseObject borderObj = other.gameObject.GetComponent<BelmeRixBaseObject>();
            if (borderObj != null) {
                // 和门炮碰撞，收集发光
                if (borderObj.GameObjectType == BelmeRixObjectType.GunCarriage) {
                    AddCoin();
                }
                if (_jumpTimes < BelmeRixDataSetting.CoinCollectionMaxBouncingTimes && borderObj.GameObjectType == BelmeRixObjectType.Border) {
                    CNBBorder border = borderObj as CNBBorder;
                    if (border != null && border.BorderType == CNBBorderType.Bottom) {
                        // The per-bounce percent arrays need at least
                        // CoinCollectionMaxBouncingTimes entries. For example, with an x velocity
                        // of 12 and an x percent of 0.5, the next x velocity is 6. The new y comes
                        // from the collision's relative velocity, not the stored one.
                        _rb.velocity = new Vector2(_rb.velocity.x * BelmeRixDataSetting.CoinCollectionBouncingSpeedPercentX[_jumpTimes], other.relativeVelocity.y * BelmeRixDataSetting.CoinCollectionBouncingSpeedPercentY[_jumpTimes]);
                        _jumpTimes++;
                        if (hasMagnet) {
                            AddCoin();
                        }
                    }
                }
                // From the third bounce on, drag slows the pickup.
                if (_jumpTimes == 3) {
                    _rb.drag = 0.8f;
                }
            }
        }

        /// <summary>
        /// The image shrinks to 0.85 over 0.1 s. Then it scales back while moving for 0.5 s toward
        /// the coin icon, because the move is joined to the second scale step. It is credited at
        /// about 0.6 s. Gems add to both the controller's CurDiamond and the data manager's
        /// Diamond; every other type goes through the controller's AddCoin.
        /// </summary>
        private void AddCoin() {
            _rb.gravityScale = 0;
            GameObject coinValueObj = _allObjects["CoinValue"];
            GameObject coinImageObj = _allObjects["CoinImage"];
            // The isolate layer marks the pickup as collected for the timeout path in Update.
            gameObject.layer = BelmeRixController.CNBIsolateLayer;
            Sequence iconSequence = DOTween.Sequence();
            iconSequence.Append(coinImageObj.transform.DOScale(0.85f, 0.1f))
                .Append(coinImageObj.transform.DOScale(1f, 0.1f).SetEase(Ease.InBack))
                .Join(DOTween.To(() =>coinImageObj.transform.position, v=>coinImageObj.transform.position = v, MonoSingleton<BelmeRixCoinCollectionLauncher>.Instance.GetCoinIcon().gameObject.transform.position, 0.5f).SetEase(Ease.InQuint))
                .OnComplete(()=> {
                    if (_dropType == BelmeRixCoinCollectionLauncher.DropType.Gem) {
                        MonoSingleton<BelmeRixController>.Instance.CurDiamond += _coinValue;
                        CNBData.CNBDataMananger.Instance.Diamond += _coinValue;
                    } else {
                        MonoSingleton<BelmeRixController>.Instance.AddCoin(_coinValue);
                    }
                    coinImageObj.SetActive(false);
                    HideStar();
                });
                
            
            coinValueObj.SetActive(true);
            // The label sequence takes 1.2 s, longer than the 0.6 s icon sequence, so crediting
            // happens before the despawn.
            FlyTo(coinValueObj.GetComponent<Text>(), () => {
                coinValueObj.SetActive(false);
                _appearTime = 0;
                TrashMan.despawn(gameObject);
            });
        }

        /// <summary>
        /// Alpha starts at 0. The graphic rises 200 while fading to a fixed tint and growing to
        /// 1.2. After a 0.2 s pause it reaches 400 above its start while fading out and returning
        /// to scale 1. Both targets are computed from the position when FlyTo is called.
        /// </summary>
        void FlyTo(Graphic graphic, Action complete) {
            RectTransform rt = graphic.rectTransform;
            Color c = graphic.color;
            c.a = 0f;
            graphic.color = c;
            Sequence sequence = DOTween.Sequence();
            Tweener pos = rt.DOLocalMoveY(rt.localPosition.y + 200, 0.5f);
            Tweener pos1 = rt.DOLocalMoveY(rt.localPosition.y + 400, 0.5f);
            Tweener scale = rt.DOScale(1.2f, 0.5f);
            Tweener scale1 = rt.DOScale(1, 0.5f);
            Tweener color = graphic.DOColor("#FF00007F".HexToColor(), 0.5f);
            Tweener color1 = graphic.DOColor(new Color(c.r, c.g, c.b, 0), 0.5f);
            
            sequence.Append(pos)
                .Join(color)
                .Join(scale)
                .AppendInterval(0.2f)
                .Append(pos1)
                .Join(color1)
                .Join(scale1)
                .OnComplete(() => {
                    complete?.Invoke();
                });
            sequence.Play();
        }
    }
}
