/*
 * Shows the current user's rank on a button and opens the rank view when the button is pressed.
 * Start formats the rank once, then subscribes to the rank manager's change event, and OnDestroy
 * removes that subscription. A click plays a transition, posts a package-show-state notification
 * with both flags false, then opens the rank view.
 */
using CNBData;
using CNBRoot;
using CNBWindow;
using UnityEngine;
using UnityEngine.UI;

namespace CNBRank
{
    public class CNBRankEntryWidget : MonoBehaviour
    {
        private Button _enterBtn;
        [SerializeField]private Text _rank;
    
        private void Start()
        {
            _enterBtn = GetComponent<Button>();
            OnUserRankChange();
            _enterBtn.onClick.AddListener(() => { 
                CNBTransitionMask.Instance.PlayOnce(() => {
                    var data = new System.Collections.Hashtable() {{"isShow", false}, {"isShowCoin", false}};
                    NotificationCenter.DefaultCenter.PostNotification(this,
                            BelmeRix.BelmeRixNotificationConst.OnUserPackageShowStateChange, data);
                    Singleton<CNBNormalWindow>.Instance.ShowView("Rank/CNBRankView");
                }, () => {});
            });
            Singleton<CNBRankManager>.Instance.OnUserRankChange += OnUserRankChange;
        }

        private void OnDestroy()
        {
            Singleton<CNBRankManager>.Instance.OnUserRankChange -= OnUserRankChange;
        }

        private void OnUserRankChange()
        {
            // Ranks below 1 are shown as blank text, so a rank of 0 shows nothing while a rank of
            // 12 goes through NumberFormat.
            _rank.text = Singleton<CNBRankManager>.Instance.CurUserRank < 1 ? string.Empty : Singleton<CNBDataMananger>.Instance.NumberFormat(Singleton<CNBRankManager>.Instance.CurUserRank, false);
        }
    }
}
