/*
 * Shows the confirmation popup for a spin result. Init fills the icon, caption and amount from the
 * result model, and for the three skin types it draws a random skin, tracks it and shows that
 * skin's sprite. It then arranges the buttons and plays a delayed scale-in with rotating light
 * rays. The confirm button only closes the popup. The use button, shown only for skin rewards,
 * first equips the drawn skin and posts a change notification. Closing destroys the popup and then
 * runs AfterCloseView, so callers hook that delegate to continue after the reward is dismissed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CNBEventLgger;
using FennoTro;
using ZalleZa;
using System;
using BelmeRix;
using CNBData;

namespace FennoTroSpin
{
    public class CNBSpinConfirmRewardView : MonoBehaviour
    {
        [SerializeField] private Button confirm;
        [SerializeField] private Transform lightB;
        [SerializeField] private Transform lightS;
        [SerializeField] private Image reward;
        [SerializeField] private GameObject UseBtn;
        [SerializeField] private Text rewardDes;
        [SerializeField] private Text rewardNum;
        [SerializeField] private Text ConfimDesc;
        /// <summary>
        /// Invoked after the popup is closed through either button; it may be left null.
        /// </summary>
        public Action AfterCloseView;

        /// <summary>
        /// These values are applied to the reward image's sizeDelta, so they are sizes rather than
        /// positions: 331x331 for plain spin icons, 240x240 for background and cannon skins, and
        /// 96x160.8 for bullet skins.
        /// </summary>
        private readonly Vector2 spinIconPostitionDefault = new Vector2(331,331);
        private readonly Vector2 BgAndCannonPostitionDefault = new Vector2(240, 240);
        private readonly Vector2 BulletPostitionDefault = new Vector2(96, 160.8f);

        /// <summary>
        /// Seconds per full turn of the small light; the big light takes 1.2 times this, 3.6 s.
        /// </summary>
        private float rotateTime = 3.0f;
        /// <summary>
        /// Id of the skin drawn in Init, kept so OnUseBtnClick can equip it; it stays -1 for
        /// non-skin rewards.
        /// </summary>
        private int _randomUnlockSkinId = -1;

        /// <summary>
        /// Call once per popup, because each call adds another listener to both buttons.
        /// </summary>
        public void Init(CNBSpinContentItemModel model)
        {
            // The default icon is picked by the content type name; the skin cases below replace it
            // with the drawn skin's own sprite.
            reward.sprite = CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_" + model.ContentType);
            lightB.gameObject.SetActive(false);
            lightS.gameObject.SetActive(false);	
			// Non-skin rewards hide the use button. Skin rewards call RandomUnlockSkin here, so
			// the skin id is drawn when Init runs, not when a button is pressed. An unlisted type
			// keeps the texts and button layout as they were in the prefab.
			switch (model.ContentType)
			{
				case CNBSpinDataManager.SpinContentType.diamonds:
					rewardDes.text = "Diamonds";
					// Diamonds show the numeric Count, for example "x50"; the other counted
					// rewards below show the ContentDesc text instead.
					rewardNum.text = "x"+ model.Count;
                        ChangeCloseBtnShowState(false);	
                        ChangeRewardImageSizeAndPostion(spinIconPostitionDefault);
					break;
                    case CNBSpinDataManager.SpinContentType.double_coins:
					rewardDes.text = "Double coins";
					rewardNum.text = "x" + model.ContentDesc;
                        ChangeCloseBtnShowState(false);
                        ChangeRewardImageSizeAndPostion(spinIconPostitionDefault);
                        break;
                    case CNBSpinDataManager.SpinContentType.double_fire_speed:
					rewardDes.text = "Double fire speed";
					rewardNum.text = "x" + model.ContentDesc;
                        ChangeCloseBtnShowState(false);
                        ChangeRewardImageSizeAndPostion(spinIconPostitionDefault);
                        break;
				case CNBSpinDataManager.SpinContentType.random_skin_bg:
					rewardDes.text = "New!";
					rewardNum.text =" ";
					_randomUnlockSkinId = CNBSkinManager.Instance.RandomUnlockSkin(CNBSkinManager.SkinType.bg);
					//Track
					CNBXiCustionTrackHelper.Instance.TrackGainItem(BelmeRixType.normal,new CNBPropItemModel{
						item_type = CNBPropItemType.background,
						item_name = _randomUnlockSkinId.ToString()
						});
					reward.sprite = CNBSkinManager.Instance.GetBgSprite(_randomUnlockSkinId);
					ChangeCloseBtnShowState(true); 
					ChangeRewardImageSizeAndPostion(BgAndCannonPostitionDefault);
					break;
				case CNBSpinDataManager.SpinContentType.random_skin_cannon:
					rewardDes.text = "New!";
					rewardNum.text =" ";
					_randomUnlockSkinId = CNBSkinManager.Instance.RandomUnlockSkin(CNBSkinManager.SkinType.cannon);
					//Track
					CNBXiCustionTrackHelper.Instance.TrackGainItem(BelmeRixType.normal,new CNBPropItemModel{
						item_type = CNBPropItemType.cannon,
						item_name = _randomUnlockSkinId.ToString()
						});
					reward.sprite = CNBSkinManager.Instance.GetCannonSprite(_randomUnlockSkinId);
					ChangeCloseBtnShowState(true);
					ChangeRewardImageSizeAndPostion(BgAndCannonPostitionDefault);
					break;
				case CNBSpinDataManager.SpinContentType.random_skin_bullet:
					rewardDes.text = "New!";
					rewardNum.text =" ";
					_randomUnlockSkinId = CNBSkinManager.Instance.RandomUnlockSkin(CNBSkinManager.SkinType.bullet);
					//Track
					CNBXiCustionTrackHelper.Instance.TrackGainItem(BelmeRixType.normal,new CNBPropItemModel{
						item_type = CNBPropItemType.bullet,
						item_name = _randomUnlockSkinId.ToString()
						});
					reward.sprite = CNBSkinManager.Instance.GetBulletSprite(_randomUnlockSkinId);
					ChangeCloseBtnShowState(true);
					ChangeRewardImageSizeAndPostion(BulletPostitionDefault);
					break;
                case CNBSpinDataManager.SpinContentType.magnet_force:
					rewardDes.text = "Magnet Force";
					rewardNum.text = "x" + model.ContentDesc;
                        ChangeCloseBtnShowState(false);
                        ChangeRewardImageSizeAndPostion(spinIconPostitionDefault);
                        break;
                default:
					break;
			}
            // The lambdas capture model, so both handlers act on the result this popup was built
            // for.
            confirm.onClick.AddListener(()=>{ OnConfirmBtnClick(model);});
            UseBtn.GetComponent<Button>().onClick.AddListener(()=>{ OnUseBtnClick(model);});

            // The image is hidden first, then after 0.1 s it is shown at zero scale, so the scale
            // tween starts from nothing.
            reward.gameObject.SetActive(false);
            StartCoroutine(CNBCoroutineUtil.DelayAction(0.1f, () => {
                reward.transform.localScale = Vector3.one * 0;
                reward.gameObject.SetActive(true);
                // The Append starts at time 0 of the empty sequence, so the lights switch on 0.2 s
                // into the 0.6 s OutBack scale-up, which overshoots 1 briefly before settling.
                DOTween.Sequence().
                    InsertCallback(0.2f, () =>
                    {
                        ShowLight();
                    }).
                    Append(reward.transform.DOScale(1, 0.6f).SetEase(Ease.OutBack));
            }));

        }

        private void ShowLight()
        {
            // Both lights get rotation tweens, but only the small one is made visible here.
            lightB.gameObject.SetActive(false);
            lightS.gameObject.SetActive(true);
            // LocalAxisAdd with -360 adds one full turn around z per loop, and infinite linear
            // loops give a steady spin; SetAutoKill(false) keeps the tween from being killed.
            lightS.DOLocalRotate(Vector3.forward * -360, rotateTime, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1).SetAutoKill(false);
            lightB.DOLocalRotate(Vector3.forward * -360, rotateTime * 1.2f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1).SetAutoKill(false);
        }

        private void OnUseBtnClick(CNBSpinContentItemModel model)
        {
			// Only skin rewards change any data; all other types just close.
			switch (model.ContentType)
			{
				case CNBSpinDataManager.SpinContentType.random_skin_bg:
					// Equips the skin drawn in Init and posts the matching notification so
					// listeners can refresh their display.
					CNBDataMananger.Instance.CurrentMapSkinID = (int)_randomUnlockSkinId;
                    NotificationCenter.DefaultCenter.PostNotification(this,BelmeRixNotificationConst.OnMapSkinChange);
					break;
				case CNBSpinDataManager.SpinContentType.random_skin_cannon:
					CNBDataMananger.Instance.CurrentCannonSkinID = (int)_randomUnlockSkinId;
                    NotificationCenter.DefaultCenter.PostNotification(this,BelmeRixNotificationConst.OnCannonSkinChange);
					break;
				case CNBSpinDataManager.SpinContentType.random_skin_bullet:        
					CNBDataMananger.Instance.CurrentBulletSkinID = (int)_randomUnlockSkinId;		
                    NotificationCenter.DefaultCenter.PostNotification(this,BelmeRixNotificationConst.OnBulletSkinChange);
					break;
			}	
            CloseView();
        }

        private void OnConfirmBtnClick(CNBSpinContentItemModel model)
        {
            CloseView();
        }

        /// <summary>
        /// The argument sets the image's width and height through sizeDelta; the position is left
        /// unchanged.
        /// </summary>
        private void ChangeRewardImageSizeAndPostion(Vector2 position)
        {
            RectTransform transForms = reward.gameObject.transform as RectTransform;
            transForms.sizeDelta = position;
        }

        private void ChangeCloseBtnShowState(bool isShow)
        {
            // The use button appears only for skin rewards. The confirm button's anchors are set
            // to a single point, which places it at x 0.313 when shown alone and at x 0.102 when
            // the use button is also shown.
            UseBtn.gameObject.SetActive(isShow);
            RectTransform transForms = confirm.gameObject.transform as RectTransform;
            if (!isShow)
            {
                transForms.anchorMax = new Vector2(0.313f, 0.208f);
                transForms.anchorMin = new Vector2(0.313f, 0.208f);
            }
            else
            {
                transForms.anchorMax = new Vector2(0.102f, 0.208f);
                transForms.anchorMin = new Vector2(0.102f, 0.208f);
            }  
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so AfterCloseView still runs while this
        /// object exists.
        /// </summary>
        private void CloseView()
        {
            Destroy(gameObject);
            if(AfterCloseView != null)
            {
                AfterCloseView();
            }
        }
    }
}
