/*
 * Read-only window that shows how far the player is toward a skin's unlock condition. It uses the
 * same per-type counter mapping as the unlock-map window, and both buttons only close it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CNBWindow;
using ZalleZa;
using BelmeRix;

namespace FennoTro
{
    public class CNBUnlockTipView : CNBWindowBase
    {
        #region UI

        [SerializeField] private Image mapIcon;
        [SerializeField] private Image process;
        [SerializeField] private Button ok;
        [SerializeField] private Button back;
        [SerializeField] private Text tip;
        [SerializeField] private Text num;

        #endregion
        #region LifeCycle

        void Awake()
        {
            OnAwake();
        }


        // Use this for initialization
        void Start()
        {
            OnStart();
            ok.onClick.AddListener(Close);
            back.onClick.AddListener(Close);
        }
        #endregion

        public void initData(BelmeRix.CNBStoreItem.StoreSkinBean skinBean)
        {
            // Types outside 3 to 10 keep current at 1.
            int current = 1;
            switch (skinBean.Type)
            {
                case 3:
                    current = Singleton<CNBData.CNBDataMananger>.Instance.PlayGames;
                    break;
                case 4:
                    current = MonoSingleton<CNBData.BelmeRixData>.Instance.BestScore;
                    break;
                case 5:
                    current = System.Convert.ToInt32(Singleton<CNBData.CNBUpgradeManager>.Instance.CurSpeedProperty());
                    break;
                case 6:
                    current = Singleton<CNBData.CNBDataMananger>.Instance.BlastBalls;
                    break;
                case 7:
                    current = Singleton<CNBData.CNBDataMananger>.Instance.GameDay;
                    break;
                case 8:
                    current = MonoSingleton<CNBData.BelmeRixData>.Instance.GameLevel;
                    break;
                case 9:
                    current = Singleton<CNBSkinManager>.Instance.CannonUnlockCount;
                    break;
                case 10:
                    // Type 10 is a yes/no condition: current is 1 or 0 against a target of 1, so
                    // the bar is either empty or full.
                    current = skinBean.HasUnlock?1:0;
                    skinBean.UnlockNumber = 1;
                    break;
            }
            tip.text = string.Format(skinBean.Description, skinBean.UnlockNumber);
            num.text = string.Format("{0}/{1}", current, skinBean.UnlockNumber);
            // The fill is current over target, e.g. 30 games played against a target of 50 gives
            // 0.6; Unity clamps fillAmount to 0..1, so overshooting shows a full bar.
            process.fillAmount = (float)current / (float)skinBean.UnlockNumber;
            mapIcon.sprite = ZalleZa.CNBSpriteLoadHelper.LoadSprite("StoreView", skinBean.Name);
        }
    }
}
