/*
 * Drives one bouncing numbered brick. Launch sets its value, size tier and velocity. Each bullet
 * hit awards score, subtracts the current fire power and recolours the brick, plays a squash
 * animation, and despawns the brick once its value drops below 1. Landing on the Bottom border
 * replaces its velocity with a fixed bounce for its tier, spawns a landing effect, and shakes the
 * camera for tiers above 0. Update forces a constant spin and tracks falling, while LateUpdate
 * fades a floor shadow in as the brick nears the ground.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CNBData;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using TapticPlugin;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BelmeRix
{
    public class CNBBrick : BelmeRixBaseObject
    {
        /// <summary>
        /// Number font sizes: row 0 applies while the value is below 100 and row 1 from 100 up. The
        /// column is LeftSplitCount, so that value must stay in the range 0 to 3.
        /// </summary>
        private int[][] _brickScoreSizeList = new int[][]
        {
            new int[] { 72, 100, 146, 176 }, 
            new int[] { 54, 80, 116, 146 },
        };

        private Dictionary<string, GameObject> _allObjects;
        private Rigidbody2D _rb;
        private CircleCollider2D _collider;
        private Image _baseImg;
        private Image _shadowImg;
        private Image bottomShadow;

        private Text _numberText;
        private float bottomCollisionY;
        /// <summary>
        /// Values 0 to 3 line up with SplitCount, which Launch casts straight into this enum.
        /// </summary>
        public enum CNBBrickSize
        {
            S = 0,
            M = 1,
            L = 2,
            XL = 3,
        }

        public enum CNBBrickType
        {
            Diamond,
            Ball,
        }

        /// <summary>
        /// Launch parameters; Launch also writes BrickSize back into this same instance, derived
        /// from SplitCount.
        /// </summary>
        public class CNBBrickInfo
        {
            public CNBBrickSize BrickSize;
            public CNBBrickType BrickType;
            public float InitialNumber;

            /// <summary>
            /// 拆分次数
            /// </summary>
            public int SplitCount;
        }

        /// <summary>
        /// Size tier, used as the index into every per-tier table in BelmeRixDataSetting and into
        /// _brickScoreSizeList.
        /// </summary>
        [HideInInspector] public int LeftSplitCount;
        [HideInInspector] public CNBBrickInfo CurBrickInfo;
        [HideInInspector] public bool HasCheckGuide;
        [HideInInspector] public bool IsFallingDown = false;
        
        /// <summary>
        /// The remaining value may be fractional; ShowBrickScore displays it truncated, with a
        /// floor of 1.
        /// </summary>
        private float _curNumber;
        /// <summary>
        /// Spin that Update writes into the rigidbody every frame, so physics never keeps a
        /// different angular velocity.
        /// </summary>
        private float _curAngularVelocity;
        private float _lastPositionY;
        private Color shadowColor;

        /// <summary>
        /// Caches parts by object name; BaseImage, ShadowImage, Number and bottomShadow must all
        /// exist.
        /// </summary>
        private void Awake()
        {
            GameObjectType = BelmeRixObjectType.Brick;
            gameObject.layer = BelmeRixController.CNBBrickLayer;

            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _baseImg = _allObjects["BaseImage"].GetComponent<Image>();
            _shadowImg = _allObjects["ShadowImage"].GetComponent<Image>();
            _numberText = _allObjects["Number"].GetComponent<Text>();
            bottomShadow = _allObjects["bottomShadow"].GetComponent<Image>();
            _rb = GetComponent<Rigidbody2D>();
            _collider = GetComponent<CircleCollider2D>();
            // Working copy of the shadow colour; LateUpdate rewrites only its alpha each frame.
            shadowColor =  bottomShadow.color;
        }

        /// <summary>
        /// Removes the brick only once its value is under 1. If vibration is enabled in the data
        /// manager, it also plays a light haptic tap.
        /// </summary>
        private void CheckSplit()
        {
            //销毁
            if (_curNumber < 1)
            {
                TrashMan.despawn(gameObject);
                if (Singleton<CNBDataMananger>.Instance.VibrateStatu)
                {
                    TapticManager.Impact(ImpactFeedback.Light);
                }
            }
        }

        /// <summary>
        /// Resets the brick for (re)use. Spin direction is a coin flip, and the value and tier come
        /// from info. With outLaunch, gravity, spin and the normal layer are held off for the
        /// tier's initial translation time.
        /// </summary>
        public void Launch(CNBBrickInfo info, Vector2 initialSpeed, bool outLaunch = false)
        {
            _curAngularVelocity = Random.Range(0, 2) == 0
                                      ? BelmeRixDataSetting.BrickAllLifeAngleVelocity
                                      : -BelmeRixDataSetting.BrickAllLifeAngleVelocity;
            _curNumber = info.InitialNumber;
            LeftSplitCount = info.SplitCount;

            CurBrickInfo = info;
            // For example, SplitCount 2 gives BrickSize L.
            CurBrickInfo.BrickSize = (CNBBrickSize)info.SplitCount;
            HasCheckGuide = false;

            RefreshBrickPhysicsInfo();
            RefreshBrickUI();

            if (outLaunch)
            {
                // The coroutine zeroes gravity before the velocity below is set, so the brick
                // drifts straight at initialSpeed for that time.
                StartCoroutine(OverLookGravityInTime(BelmeRixDataSetting.BrickInitialTranslationTime[LeftSplitCount]));
            }

            _rb.velocity = initialSpeed;
            // Caches the floor's world Y for the shadow; this needs an active scene object named
            // Bottom.
            bottomCollisionY = GameObject.Find("Bottom").transform.position.y;
            // Shadow width equals the brick diameter for its tier, and its height is fixed at
            // shadowYSize.
            bottomShadow.GetComponent<RectTransform>().sizeDelta = Vector2.right * BelmeRixDataSetting.BrickSizeList[LeftSplitCount] + Vector2.up * shadowYSize;
            _shadowImg.transform.localRotation = Quaternion.identity;
        }

        void LateUpdate()
        {
            if (CurBrickInfo != null && CurBrickInfo.BrickType == CNBBrickType.Ball)
            {
                // Ball shadows stay upright while the body spins.
                _shadowImg.transform.rotation = Quaternion.identity;
            }

            // The shadow shows only while the brick is less than shadowUpDis (20) above the floor.
            if( transform.position.y  - bottomCollisionY < shadowUpDis)
            {
                // Alpha rises linearly toward 0.15 at the floor; for example, 10 units up gives (1
                // - 10/20) * 0.15 = 0.075. The shadow is placed at floor height under the brick
                // and kept unrotated.
                shadowColor.a = (1 - (transform.position.y  - bottomCollisionY) / shadowUpDis) * 0.15f  ;
                bottomShadow.color = shadowColor;
                bottomShadow.transform.position = Vector3.right * transform.position.x + Vector3.up * bottomCollisionY + Vector3.forward * transform.position.z;
                bottomShadow.transform.rotation = Quaternion.identity;
            }
            else
            {
                shadowColor.a = 0;
                bottomShadow.color = shadowColor;
            }
        }

        /// <summary>
        /// Applies the tier: the RectTransform side and collider diameter both come from
        /// BrickSizeList, and gravity comes from the tier's fall scale.
        /// </summary>
        private void RefreshBrickPhysicsInfo()
        {
            ((RectTransform)transform).sizeDelta = Vector2.one * BelmeRixDataSetting.BrickSizeList[LeftSplitCount];
            _collider.radius = BelmeRixDataSetting.BrickSizeList[LeftSplitCount] / 2;

            _rb.gravityScale = BelmeRixDataSetting.BrickFallDownGravityScale[LeftSplitCount];

            // Sets the normal brick layer; for an outLaunch, OverLookGravityInTime switches it to
            // the initial layer right afterwards.
            gameObject.layer = BelmeRixController.CNBBrickLayer;
        }

        /// <summary>
        /// 改变数字颜色
        /// </summary>
        /// <param name="changeColor">目标颜色</param>
        /// <param name="needChangeImmediately">是否立即变化</param>
        public void ChangeNumberColor(Color changeColor, bool needChangeImmediately = true)
        {
            // Killing the text's tweens first keeps a running tween from overwriting the new
            // colour.
            if (needChangeImmediately)
            {
                _numberText.DOKill();
                _numberText.color = changeColor;
            }
            else
            {
                // The controller's twinkle coroutine runs on this brick, so it stops if the
                // brick's object is deactivated.
                StartCoroutine(MonoSingleton<BelmeRixController>.Instance.TargetColorTwinkle(_numberText, changeColor));
            }
        }

        /// 用来遮挡砖块刚发射出来的时候受的重力对其影响很大
        private IEnumerator OverLookGravityInTime(float time)
        {
            //防止此时发射砖块能够受到触屏孵化的影响
            MonoSingleton<CNBBrickLauncher>.Instance.BrickLaunchOutsideTrigger = false;
            // Spin, layer and gravity are suspended together and all restored after the real-time
            // wait; the launcher's BrickLaunchOutsideTrigger stays false for that span.
            _curAngularVelocity = 0;
            this.gameObject.layer = BelmeRixController.CNBBrickInitialLayer;

            _rb.gravityScale = 0;
            yield return new WaitForSecondsRealtime(time);

            MonoSingleton<CNBBrickLauncher>.Instance.BrickLaunchOutsideTrigger = true;
            this.gameObject.layer = BelmeRixController.CNBBrickLayer;
            // Gravity is read again for the current tier, and a fresh random spin direction is
            // picked.
            _rb.gravityScale = BelmeRixDataSetting.BrickFallDownGravityScale[LeftSplitCount];
            _curAngularVelocity = Random.Range(0, 2) == 0
                                      ? BelmeRixDataSetting.BrickAllLifeAngleVelocity
                                      : -BelmeRixDataSetting.BrickAllLifeAngleVelocity;
        }

        // Update is called once per frame
        void Update()
        {
            _rb.angularVelocity = _curAngularVelocity;

            // Compares local Y with the previous frame's value; an equal Y counts as not falling.
            var curPositionY = transform.localPosition.y;
            IsFallingDown = curPositionY < _lastPositionY;
            _lastPositionY = curPositionY;
        }

        private void RefreshBrickUI()
        {
            ShowBrickScore();

            // Sprite names come from the lowercased type; for example, Diamond loads
            // cnb_brick_diamond_base and cnb_brick_diamond_shadow.
            _baseImg.sprite = ZalleZa.CNBSpriteLoadHelper.LoadSprite("Game", $"cnb_brick_{CurBrickInfo.BrickType.ToString().ToLower()}_base");
            _shadowImg.sprite = ZalleZa.CNBSpriteLoadHelper.LoadSprite("Game", $"cnb_brick_{CurBrickInfo.BrickType.ToString().ToLower()}_shadow");
            RefreshBrickColor(false);
            
            //复位砖块数字颜色
            ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
        }

        private void ShowBrickScore()
        {
            // From 1000 up, the value shows in thousands with one decimal (1530 shows as 1.5k).
            // Below that it is truncated and shown as at least 1, so 0.4 shows as 1.
            string s = _curNumber >= 1000 ? (_curNumber / 1000).ToString("F1") + "k" : $"{Mathf.Max((int)_curNumber, 1)}";
            _numberText.text = s;
        }

        private void ChangeNumber(BelmeRixBaseObject belmeRixBaseObject)
        {
            // Each bullet hit subtracts the full current fire power, which can take the value
            // below zero; CheckSplit then handles removal.
            var gamingCurFirePower = MonoSingleton<BelmeRixData>.Instance.GetGamingCurFirePower();
            _curNumber -= gamingCurFirePower;

            ShowBrickScore();

            // The colour for the new value is tweened onto the brick and also handed to the hit
            // effect, together with the bullet's and the brick's anchored positions.
            var wordColor = RefreshBrickColor(true);
            MonoSingleton<CNBBulletHitBrickEffectLauncher>.Instance.LaunchBulletHitBrickEffect(
                belmeRixBaseObject.transform.GetComponent<RectTransform>().anchoredPosition,
                GetComponent<RectTransform>().anchoredPosition,
                CurBrickInfo.BrickSize,wordColor);
        }

        /// <summary>
        /// Uses the first entry in BricksColorChangeLimit that the value is below, and the
        /// BrickColorList colour at the same index. For example, with limits {10, 50}, a value of
        /// 30 matches index 1. The font size is set from the same value first.
        /// </summary>
        private Color RefreshBrickColor(bool needChangeGradually)
        {
            // The font row switches at 100, independent of the colour limits.
            _numberText.fontSize =  _curNumber < 100 ? _brickScoreSizeList[0][LeftSplitCount] : _brickScoreSizeList[1][LeftSplitCount];
            for (var i = 0; i < MonoSingleton<CNBBrickLauncher>.Instance.BricksColorChangeLimit.Length; i++)
            {
                if (_curNumber < MonoSingleton<CNBBrickLauncher>.Instance.BricksColorChangeLimit[i])
                {
                    if (needChangeGradually)
                    {
                        _baseImg.DOKill();
                        _shadowImg.DOKill();
                        _baseImg.DOColor(ColorUtil.HexToColor(MonoSingleton<CNBBrickLauncher>.Instance.BrickColorList[i]), 0.5f).
                             SetUpdate(true);
                    }
                    else
                    {
                        _baseImg.DOKill();
                        _shadowImg.DOKill();
                        _baseImg.color =ColorUtil.HexToColor(MonoSingleton<CNBBrickLauncher>.Instance.BrickColorList[i]);
                    }
                    return ColorUtil.HexToColor(MonoSingleton<CNBBrickLauncher>.Instance.BrickColorList[i]);
                }
            }

            // A value at or above every limit leaves the brick colour as it was and reports
            // BrickColorList[0].
            return ColorUtil.HexToColor(MonoSingleton<CNBBrickLauncher>.Instance.BrickColorList[0]);
        }

        private void HitBrickAni()
        {
            // The brick squashes to HitBrickChangeSize, swings to the mirror size (2 minus it)
            // over double the time, then settles at 1; for example, 0.8 goes to 1.2 and then back
            // to 1.
            DOTween.Sequence().Append(transform.DOScale(Vector3.one * BelmeRixDataSetting.HitBrickChangeSize,
                                      BelmeRixDataSetting.HitBrickChangeSizeTime))
                   .Append(transform.DOScale(Vector3.one * (2 - BelmeRixDataSetting.HitBrickChangeSize),
                                             BelmeRixDataSetting.HitBrickChangeSizeTime * 2))
                   .Append(transform.DOScale(Vector3.one, BelmeRixDataSetting.HitBrickChangeSizeTime));
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            lock (new object())
            {
                // This is null when the other object has no BelmeRixBaseObject, and both checks
                // below allow for that.
                var belmeRixBaseObject = other.gameObject.GetComponent<BelmeRixBaseObject>();
                if (belmeRixBaseObject != null && belmeRixBaseObject.GameObjectType == BelmeRixObjectType.Bullet)
                {
                    // Score is taken before ChangeNumber reduces the value, so it sees the value
                    // before the hit.
                    AddScore();
                    ChangeNumber(belmeRixBaseObject);
                    CheckSplit();
                    HitBrickAni();
                }

                if (belmeRixBaseObject is CNBBorder cnbBorder && cnbBorder.BorderType is CNBBorderType.Bottom)
                {
                    // Replaces the velocity rather than reflecting it. Horizontal keeps the
                    // current sign at the tier's bounce X (0 counts as moving left). Vertical is
                    // the tier's bounce Y times the square root of the gravity scale, which keeps
                    // the bounce height the same whatever the scale.
                    _rb.velocity = new Vector2(
                        _rb.velocity.x > 0 ? BelmeRixDataSetting.BrickBouncingSpeed[LeftSplitCount].x : -BelmeRixDataSetting.BrickBouncingSpeed[LeftSplitCount].x,BelmeRixDataSetting.BrickBouncingSpeed[LeftSplitCount].y * Mathf.Pow(BelmeRixDataSetting.BrickFallDownGravityScale[LeftSplitCount],0.5f));
                    // The landing effect spawns at the brick's bottom edge: its anchored position
                    // lowered by half the tier size.
                    MonoSingleton<CNBBrickFallToTheGroundEffectLauncher>.Instance.LaunchBrickFallToTheGroundEffect(
                        GetComponent<RectTransform>().anchoredPosition -
                        new Vector2(0, BelmeRixDataSetting.BrickSizeList[LeftSplitCount] / 2),
                        CurBrickInfo.BrickSize);

                    if (LeftSplitCount >= 1)
                    {
                        // The shake preset is named after the size, for example MShake for tier 1.
                        ProCamera2DShake.Instance.Shake(CurBrickInfo.BrickSize + "Shake");
                    }
                }
            }
        }

        private void AddScore()
        {
            // Score is capped by the remaining value. With fire power 10, a brick on 4 scores 4
            // and one on 25 scores 10; a value of 0 or less scores the full fire power.
            if (_curNumber > 0 && _curNumber < MonoSingleton<BelmeRixData>.Instance.GetGamingCurFirePower())
            {
                MonoSingleton<BelmeRixController>.Instance.AddScore(_curNumber);
            }
            else
            {
                MonoSingleton<BelmeRixController>.Instance.AddScore(MonoSingleton<BelmeRixData>.Instance
                                                                       .GetGamingCurFirePower());
            }
        }

        /// <summary>
        /// Height above the floor over which the shadow fades (compared in world Y), and the fixed
        /// shadow height.
        /// </summary>
        private readonly float shadowUpDis = 20;
        private readonly float shadowYSize = 18;
        
        public Image GetImage()
        {
            return _baseImg;
        }
    }
}
