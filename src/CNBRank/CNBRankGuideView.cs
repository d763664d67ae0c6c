/*
 * Guide overlay that shows the user's rank, animates a pointing hand, and on click replaces itself
 * with the full rank view. The click plays a transition that posts the same package-show-state
 * notification as the rank entry widget. It then opens the rank view in the normal window and
 * closes this guide in the top window.
 */
using System.Collections;
using CNBData;
using CNBRoot;
using CNBWindow;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBRank
{
    public class CNBRankGuideView : MonoBehaviour
    {
        [SerializeField] private Button _goRankBtn;
        [SerializeField] private Transform _hand;
        [SerializeField] private Text _rank;

        private void Start()
        {
            _goRankBtn.onClick.AddListener(() =>
            {
                CNBTransitionMask.Instance.PlayOnce(() =>
                {
                    var data = new Hashtable() {{"isShow", false}, {"isShowCoin", false}};
                    NotificationCenter.DefaultCenter.PostNotification(this,
                                BelmeRix.BelmeRixNotificationConst.OnUserPackageShowStateChange, data);
                    Singleton<CNBNormalWindow>.Instance.ShowView("Rank/CNBRankView");
                    Singleton<CNBTopWindow>.Instance.CloseView("Rank/CNBRankGuideView");
                }, () => {});
            });
            _rank.text = Singleton<CNBRankManager>.Instance.CurUserRank < 1 ? string.Empty : Singleton<CNBDataMananger>.Instance.NumberFormat(Singleton<CNBRankManager>.Instance.CurUserRank, false);
            // localPosition.x is read when the sequence is built, so the hand moves 80 to the left
            // in 1 s and returns to its start in 0.5 s. SetLoops(-1) repeats this without end, and
            // SetUpdate(true) keeps it running regardless of time scale.
            DOTween.Sequence().SetUpdate(true).Append(_hand.DOLocalMoveX(_hand.localPosition.x - 80, 1f))
                .Append(_hand.DOLocalMoveX(_hand.localPosition.x, 0.5f)).SetAutoKill(true).SetLoops(-1);
        }
    }
}
