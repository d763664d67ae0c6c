/*
 * Drives the middle of the main screen: a hint text, a swinging hand, the daily reward, daily
 * tasks and VIP entrance widgets, and the rank, spin and cannon entries. Start draws the initial
 * state, then subscribes to data-manager events and to notifications whose names match methods
 * here. OnDestroy removes each of those subscriptions and kills both looping tweens. Entrance
 * widgets are created on demand under entranceContainer and kept in three fields so each is made
 * once, and the VIP widget appears only while no daily reward widget exists. While no game is
 * running, Update makes the gun carriage follow the hand.
 */
using ValtaNo;
using CNBData;
using BelmeRix;
using CNBRank;
using CNBWindow;
using DG.Tweening;
using GiftClient;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBMainMidContainer : MonoBehaviour
    {
        [SerializeField] private Text tip;
        [SerializeField] private Color blackTip;
        [SerializeField] private Color whiteTip;
        [SerializeField] private Transform hand;
        [SerializeField] private Transform entranceContainer;
        [SerializeField] private GameObject spin;
        [SerializeField] private GameObject enterGame;
        [SerializeField] private GameObject rightSpan;
        [SerializeField] private GameObject leftSpan;
        [SerializeField] private GameObject rankWidget;
        [SerializeField] private GameObject cannonEntry;

        /// <summary>
        /// Together with offset, this makes the hand swing between world X 0.95 and -0.85.
        /// </summary>
        private float moveHandX = 0.9f;

        private Sequence seq;
        private Sequence textAni;

        private float offset = 0.05f;

        /// <summary>
        /// Null until the widget is created. Unity's null check also treats a destroyed widget as
        /// null, which lets the widget be created again later.
        /// </summary>
        private GameObject DRwidget;
        private GameObject DTwidget;
        private GameObject VIPwidget;

        void Start()
        {
            MonoSingleton<CNBSpinDataManager>.Instance.OnSpinShowStateChange += CheckSpinShow;

            OnHighScoreChange();

            OnMapSkinChange();
            ShowDailyReward();
            ShowDailyTasks();
            MonoSingleton<BelmeRixData>.Instance.OnHighScoreChange += OnHighScoreChange;
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnChangeCurTime += ShowDailyReward;
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnChangeCurTime += ShowDailyTasks;
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnGetDailyReward += DestoryWidget;
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnMapSkinChange);
            NotificationCenter.DefaultCenter.AddObserver(this, "ShowDailyReward");
            NotificationCenter.DefaultCenter.AddObserver(this, "ShowDailyTasks");

            // A zero duration snaps the hand to the right end before the loop starts, so the first
            // leg is a full 1.5 s swing to the left.
            hand.DOMoveX(moveHandX + offset, 0);
            seq = DOTween.Sequence();
            seq.Append(hand.DOMoveX(-moveHandX + offset, 1.5f).SetEase(Ease.InOutQuad))
                .Append(hand.DOMoveX(moveHandX + offset, 1.5f).SetEase(Ease.InOutQuad))
                .SetLoops(-1);

            textAni = DOTween.Sequence();
            // Each cycle waits 1.5 s, then wobbles the tip text between -6 and 6 degrees and
            // returns it to zero. The cycle repeats without end.
            textAni.AppendInterval(1.5f)
                .Append(tip.transform.DORotate(Vector3.forward * -6f, 0.1f))
                .Append(tip.transform.DORotate(Vector3.forward * 6f, 0.18f))
                .Append(tip.transform.DORotate(Vector3.forward * -6f, 0.18f))
                .Append(tip.transform.DORotate(Vector3.forward * 6f, 0.18f))
                .Append(tip.transform.DORotate(Vector3.zero, 0.1f))
                .SetEase(Ease.Linear)
                .SetLoops(-1);

            // A player on GameLevel 1 with GameGuideTimes 0 counts as new, and for that player the
            // rank widget and the cannon entry stay hidden.
            var newUser = MonoSingleton<BelmeRixData>.Instance.GameLevel == 1 &&
                          MonoSingleton<BelmeRixData>.Instance.GameGuideTimes == 0;
            rankWidget.SetActive(Singleton<CNBRankManager>.Instance.CanShowRank() && !newUser);
            cannonEntry.SetActive(!newUser);
        }

        public void Dismiss()
        {
            rightSpan.GetComponent<CNBInOutAnim>().Dismiss();
            leftSpan.GetComponent<CNBInOutAnim>().Dismiss();
            enterGame.GetComponent<CNBInOutAnim>().Dismiss();
        }

        public void CheckSpinShow(bool showAd)
        {
            var canShow = MonoSingleton<CNBSpinDataManager>.Instance.SpinIsReady();
            spin.gameObject.SetActive(canShow);
        }

        void Update()
        {
            if (BelmeRixController.Instance.CurGameStatus != BelmeRixStatus.Gaming)
            {
                // The carriage position is the hand's local X scaled by 0.4, so a local X of 1
                // moves the carriage to 0.4.
                MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(hand.localPosition.x * 0.4f, true, true, false);
            }
        }

        private void OnDestroy()
        {
            MonoSingleton<CNBSpinDataManager>.Instance.OnSpinShowStateChange -= CheckSpinShow;
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnChangeCurTime -= ShowDailyReward;
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnChangeCurTime -= ShowDailyTasks;
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnGetDailyReward -= DestoryWidget;
            MonoSingleton<BelmeRixData>.Instance.OnHighScoreChange -= OnHighScoreChange;
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnMapSkinChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, "ShowDailyReward");
            NotificationCenter.DefaultCenter.RemoveObserver(this, "ShowDailyTasks");

            // Both sequences loop without end, so they must be killed here or they would keep
            // tweening destroyed transforms.
            seq.Kill();
            textAni.Kill();
        }

        public void ChangeUIColor(Color color)
        {
        }

        public void OnMapSkinChange()
        {
            // A black background gets the white tip colour and any other background gets the black
            // one, so the text stays readable.
            if (CNBSkinManager.Instance.BGIsBlack(CNBDataMananger.Instance.CurrentMapSkinID))
            {
                tip.color = whiteTip;
            }
            else
            {
                tip.color = blackTip;
            }
        }

        private void OnHighScoreChange()
        {
        }


        private void ShowDailyReward()
        {
            // The null check stops repeated time-change events from creating a second daily reward
            // widget.
            if (MonoSingleton<CNBDailyFunctionDataManager>.Instance.CanShowDailyReward(false) &&
                DRwidget == null)
            {
                DRwidget = Instantiate(AssetUtils.GetView("DailyReward/DailyRewardWidget"), entranceContainer);
                DRwidget.GetComponent<CNBDailyRewardWidget>().Init();
            }
        }

        private void ShowDailyTasks()
        {
            if (MonoSingleton<CNBDailyFunctionDataManager>.Instance.CanShowDailyTasks() && DTwidget == null)
            {
                DTwidget = Instantiate(AssetUtils.GetView("DailyTasks/DailyTasksWidget"), entranceContainer);
                DTwidget.GetComponent<CNBDailyTasksWidget>().Init();
            }

            // Called at the end so the VIP widget is re-evaluated on every time change and on
            // every ShowDailyTasks notification.
            ShowVipSubscribe();
        }

        private void ShowVipSubscribe()
        {
            // The VIP widget is created only when VIP can be shown, no daily reward can be
            // collected, no daily reward widget exists and no VIP widget exists yet. If both
            // widgets already exist, the VIP widget is removed.
            if (CNBSubscribeVIPManager.Instance.CanShowVipWidget() &&
                !MonoSingleton<CNBDailyFunctionDataManager>.Instance.CanGetDailyReward() && DRwidget == null &&
                VIPwidget == null)
            {
                VIPwidget = Instantiate(AssetUtils.GetView("VIP/CNBVIPWidget"), entranceContainer);
            }
            else if (DRwidget != null && VIPwidget != null)
            {
                Destroy(VIPwidget);
            }

            if (VIPwidget != null)
            {
                // Moving the VIP widget to the last sibling places it after the other widgets in
                // entranceContainer.
                VIPwidget.transform.SetSiblingIndex(VIPwidget.transform.parent.childCount - 1);
            }
        }

        private void DestoryWidget()
        {
            // When the unlimited daily gift switch is on, the daily reward widget stays in place
            // after a reward is collected.
            if (CNBGlobalFunctionSwitchManager.Instance.DailyGiftUnlimitedSwitcher)
            {
                return;
            }

            // DestroyImmediate makes DRwidget compare equal to null at once, which
            // ShowVipSubscribe needs on the next line so it can offer the VIP widget in its place.
            // A deferred Destroy would still read as alive at that point.
            DestroyImmediate(DRwidget);
            ShowVipSubscribe();
        }
    }
}
