/*
 * Turns touches into bullet volleys for the cannon, in the game and in the store preview. Fire
 * speed is player data times any time-limited boost. It is split into a base bullet count per
 * volley and a remainder that sets how often one extra bullet is added. While the finger is down,
 * FixedUpdate fires a base volley every _skipFrameBase physics steps and a volley with one extra
 * bullet every _skipFrameExtra steps. CheckBullet runs the same schedule on the same counters when
 * a store view calls it. At a fire speed of 8 or more the gun carriage fires continuously; below
 * that it is triggered once per volley.
 */
using System;
using FennoTro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BelmeRix {
    public class CNBBulletLauncher : MonoSingleton<CNBBulletLauncher> {

        // 发射子弹时的间隔
        private float _fireDeltaTime;
        // 实际发射间隔
        private float _baseFireDeltaTime;
        // 是否处于持续发射
        private bool _inFire;
        // 上次开炮时间
        private long _lastFireTime;
        // 记开火音效时间
        private long _baseLastFireTime;
        // 基础发射数量
        private int _baseBullets;
        // 皮肤
        private Sprite _bulletSkin;
        // 炮速
        private float _curFireSpeed;
        // 当前第几帧
        private int _frame;
        // 额外的帧数，用来做精度处理
        private int _frameExtra;
        // 跳出多少帧
        private int _skipFrameExtra;
        // 基础的跳出帧数
        private int _skipFrameBase = 3;
        /// <summary>
        /// Registers the singleton before Init. The detectors send finger messages to this object,
        /// which reach OnFingerDown and OnFingerUp.
        /// </summary>
        private void Awake() {
            MonoSingleton<CNBBulletLauncher>.instance = this;
            FingerUpDetector up = gameObject.AddComponent<FingerUpDetector>();
            up.MessageTarget = gameObject;
            FingerDownDetector down = gameObject.AddComponent<FingerDownDetector>();
            down.MessageTarget = gameObject;
            Init();
        }

        public void Init() {
            // Used only as the bullet timing argument, scaled by 1.5, in GetBullet.
            _baseFireDeltaTime = 1/BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed;
            // Runs the FireSpeed handler once so the fire values exist before any boost event.
            OnAdditionFunctionFinish(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
            string bgColor = Singleton<FennoTro.CNBSkinManager>.Instance.BGIsBlack(Singleton<CNBData.CNBDataMananger>.Instance.CurrentMapSkinID) ? "black" : "white";
            // The sprite name combines the background shade with the current bullet skin ID.
            _bulletSkin = ZalleZa.CNBSpriteLoadHelper.LoadSprite("Bullet", "cnb_bullet_" + bgColor +Singleton<CNBData.CNBDataMananger>.Instance.CurrentBulletSkinID);
        }
        
        void Start() {
            // Boost start and finish both recompute fire values. OnDestroy removes these handlers.
            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
        }

        private void OnDestroy() {
            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
        }

        private void OnAdditionFunctionStart(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time) {
            ChangeAdditionFunction(type);
        }

        private void OnAdditionFunctionFinish(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type) {
            ChangeAdditionFunction(type);
        }

        /// <summary>
        /// For example, if the split speed were 10 and the boosted speed 23, there would be 2 base
        /// bullets and a remainder of 3. That gives a delta of about 0.333 s. With a frame time of
        /// 0.02, 0.333 / 0.02 / 3 ≈ 5.56 rounds to 6, which times 3 gives 18.
        /// </summary>
        private void ChangeAdditionFunction(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type) {
            if (type == CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed) {
                float gamingCurFireSpeed = MonoSingleton<CNBData.BelmeRixData>.Instance.GetGamingCurFireSpeed();
                float value = MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionValue(type);
                _curFireSpeed = gamingCurFireSpeed * value;
                _baseBullets = (int) (_curFireSpeed / BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed);
                float rest = _curFireSpeed % BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed;
                _fireDeltaTime = 1.0f / rest;
                // Rounding to a multiple of _skipFrameBase makes each extra volley fall on a step
                // where a base volley would fire. The else-if then replaces that base volley
                // instead of adding one.
                _skipFrameExtra = Mathf.RoundToInt(_fireDeltaTime / BelmeRixDataSetting.BulletLaunchFixedFrameBaseTime / _skipFrameBase);
                _skipFrameExtra *= _skipFrameBase;
            }
        }

        /// <summary>
        /// One bullet fires at once on touch; LaunchBullet still checks the game status. Resetting
        /// the counters restarts the volley schedule from this touch.
        /// </summary>
        public void OnFingerDown(FingerDownEvent downEvent) {
            LaunchBullet(1);
            _lastFireTime = TimeUtils.GetCurrentUTCMilliSeconds();
            if (MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming && _curFireSpeed >= 8) {
                MonoSingleton<CNBGunCarriage>.Instance.StartFire(true);
            }
            _inFire = true;
            _frame = 0;
            _frameExtra = 0;
        }

        public void OnFingerUp() {
            _inFire = false;
            MonoSingleton<CNBGunCarriage>.Instance.StopFire();
        }

        /// <summary>
        /// When _skipFrameExtra is 0, only base volleys fire. When _baseBullets is 0, base volleys
        /// return early and only the single-bullet extra volleys appear.
        /// </summary>
        private void FixedUpdate() {
            if (_inFire && _fireDeltaTime != 0 && MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming) {
                _frame++;
                if (_skipFrameExtra > 0) {
                    _frameExtra++;
                }
                if (_skipFrameExtra > 0 && _frameExtra % _skipFrameExtra == 0) {
                    _frameExtra = 0;
                    _frame = 0;
                    LaunchBullet(_baseBullets + 1);
                }
                else if (_frame % _skipFrameBase == 0) {
                    _frame = 0;
                    LaunchBullet(_baseBullets);
                }
            }
        }

        /// <summary>
        /// Only acts when isInStore is true. The caller must invoke it once per step, since it
        /// advances the same counters as FixedUpdate.
        /// </summary>
        public void CheckBullet(bool isInStore = false, Transform bulletContainer = null, Action cannonAction = null, Transform gunCarriage = null) {
            if (isInStore && _fireDeltaTime != 0) {
                _frame++;
                if (_skipFrameExtra > 0) {
                    _frameExtra++;
                }
                if (_skipFrameExtra > 0 && _frameExtra % _skipFrameExtra == 0) {
                    _frameExtra = 0;
                    _frame = 0;
                    LaunchBullet(_baseBullets + 1, isInStore, bulletContainer, cannonAction, gunCarriage);
                } else if (_frame % _skipFrameBase == 0) {
                    _frame = 0;
                    LaunchBullet(_baseBullets, isInStore, bulletContainer, cannonAction, gunCarriage);
                }
            }
        }

        /// <summary>
        /// Bullets are spaced one launcher width plus 2 apart and centred. For count 3, offsets are
        /// -w, 0 and w. For count 4, i runs from -2 to 2 with 0 skipped, giving -1.5w, -0.5w, 0.5w
        /// and 1.5w.
        /// </summary>
        private void LaunchBullet(int count, bool isInStore = false, Transform bulletContainer = null,Action cannonAction = null, Transform gunCarriage = null) {
            // 游戏中,收集不可以发射
            if (MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming || isInStore) {
                if (count == 0) {
                    return;
                }
                
                // 发射门炮
                if (_curFireSpeed < 8) {
                    if (isInStore) {
                        cannonAction?.Invoke();
                    }
                    else {
                        MonoSingleton<CNBGunCarriage>.Instance.StartFire(false);
                    }
                }
                float width = ((RectTransform)gameObject.transform).sizeDelta.x + 2f;
                for (int i = -count/2; i <= count/2; i++) {
                    if (count % 2 == 0 && i != 0) {
                        GetBullet((Mathf.Abs(i) - 0.5f) * (i < 0 ? -1 : 1) * width, isInStore, bulletContainer, gunCarriage);
                    }
                    else if(count % 2 != 0) {
                        GetBullet(i * width, isInStore, bulletContainer, gunCarriage);
                    }
                }
            }
        }

        private void GetBullet(float deltaDistance, bool isInStore = false, Transform bulletContainer = null, Transform gunCarriage = null) {
            GameObject bulletObj;
            if (isInStore) {
                // Store bullets spawn at the given carriage's x inside the given container and get
                // 11.6 as the last launch argument. In-game bullets use 0.
                bulletObj = TrashMan.spawn(BelmeRixViewConst.Bullet, new Vector2(gunCarriage.localPosition.x, 0), new Quaternion(0, 0, 0, 0));
                bulletObj.transform.SetParent(bulletContainer, false);
                bulletObj.GetComponent<CNBBullet>().ChangeSkin(_bulletSkin);
                bulletObj.GetComponent<CNBBullet>().Launch(deltaDistance, _baseFireDeltaTime * 1.5f, 11.6f);
            }
            else {
                bulletObj = TrashMan.spawn(BelmeRixViewConst.Bullet, new Vector2(MonoSingleton<CNBGunCarriage>.Instance.gameObject.transform.localPosition.x, 0), new Quaternion(0, 0, 0, 0));
                bulletObj.transform.SetParent(transform, false);
                bulletObj.GetComponent<CNBBullet>().ChangeSkin(_bulletSkin);
                bulletObj.GetComponent<CNBBullet>().Launch(deltaDistance, _baseFireDeltaTime * 1.5f, 0);
            }
        }

        /// <summary>
        /// The count is captured first and child 0 is taken on each pass. This reaches every child
        /// only if each despawn moves that child out of this transform.
        /// </summary>
        public void ClearScene() {
            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++) {
                TrashMan.despawn(transform.GetChild(0).gameObject);
            }
        }

        /// <summary>
        /// Starts the store cannon's continuous fire only at speeds of 8 or more.
        /// </summary>
        public void OnFingerDownInStore(Action cannonAction) {
            if (_curFireSpeed >= 8) {
                cannonAction();
            }
        }
        
        /// <summary>
        /// A locked cannon previews a base speed of 100 raised by its skin's FireSpeed percent; for
        /// example, 20 gives 120. The split matches ChangeAdditionFunction but has no boost
        /// multiplier.
        /// </summary>
        public void SetBaseValue(bool hasUnlock, int id) {
            float gamingCurFireSpeed = hasUnlock ? MonoSingleton<CNBData.BelmeRixData>.Instance.GetGamingCurFireSpeed() : 100f * (1 + Singleton<FennoTro.CNBSkinManager>.Instance.CannonConditionDic[id].FireSpeed * 0.01f);
            _curFireSpeed = gamingCurFireSpeed;
            _baseBullets = (int) (_curFireSpeed / BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed);
            float rest = _curFireSpeed % BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed;
            _fireDeltaTime = 1.0f / rest;
            _skipFrameExtra = Mathf.RoundToInt(_fireDeltaTime / BelmeRixDataSetting.BulletLaunchFixedFrameBaseTime / _skipFrameBase);
            _skipFrameExtra *= _skipFrameBase;
        }
    }
}
