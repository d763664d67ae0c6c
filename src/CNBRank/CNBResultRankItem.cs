/*
 * One row of the post-game rank list, with the movement used to animate the user's climb. Init
 * stores the entry and draws the flag, name, score and rank. It enlarges the user's row and, for
 * an animated row, offsets the container up by one row height. MoveCurUserContainer slides the
 * user's container down by whole rows while showing an earlier rank.
 * OtherUserItemAnimationListener, checked against a y threshold, returns other rows to place once
 * and restores their own rank text.
 */
using CNBData;
using ZalleZa;
using DG.Tweening;
using Gift.Utils;
using GiftClient;
using GiftUnityAdsHelper;
using UnityEngine;
using UnityEngine.UI;

namespace CNBRank
{
    public class CNBResultRankItem : MonoBehaviour
    {
        public Transform itemContainer;
        public RectTransform iconSizeBg;
        public Image countryIcon;
        public Text userName;
        public Text userScore;
        public Text userRank;

        public LeaderBoardTopListInfo userInfo;
        bool HasShowAnimation = false;
        
        /// <summary>
        /// Height of one row in local units; every container offset is a multiple of it.
        /// </summary>
        float itemHeight = 100;

        public void Init(LeaderBoardTopListInfo rankInfo, bool isCurUser = false, bool isInAnimationItem = false)
        {
            userInfo = rankInfo;

            RefreshUI(isCurUser, isInAnimationItem);
        }

        void RefreshUI(bool isCurUser = false, bool isInAnimationItem = false)
        {
            if (userInfo.country_code.IsNullOrEmpty())
            {
                countryIcon.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_country_icon_US");
            }
            else
            {
                var sprite = CNBSpriteLoadHelper.LoadSprite("Rank",
                    CNBRankManager.CNBCountryIcon + userInfo.country_code);
                countryIcon.sprite = sprite != null
                    ? sprite
                    : CNBSpriteLoadHelper.LoadSprite("Rank", CNBRankManager.CNBDefaultCountryIcon);
            }

            if (isCurUser)
            {
                if (!userInfo.user_name.IsNullOrEmpty())
                {
                    userName.text = userInfo.user_name;
                }
                else
                {
                    userName.text = "You";
                }
            }
            else
            {
                // Same naming rule as CNBRankViewItem, but with lowercase player_ and vip_
                // prefixes. user_id must contain an underscore.
                var name = userInfo.user_id.Split('_')[1];
                if (userInfo.user_id.Split('_').Length > 2 && !userInfo.user_id.Split('_')[2].IsNullOrEmpty())
                {
                    name = userInfo.user_name.Split('_')[1];
                    userName.text = userInfo.vip_user < 1 ? "player_" + name : "vip_" + name;
                }
                else if (userInfo.user_name != null)
                {
                    userName.text = userInfo.user_name;
                }
                else
                {
                    userName.text = userInfo.vip_user < 1 ? "player_" + name : "vip_" + name;
                }

            }

            userScore.text = Singleton<CNBRankManager>.Instance.RankNumberFormat(
                System.Convert.ToInt32(userInfo.score_number_part), System.Convert.ToInt32(userInfo.score_unit_part));

            RefreshUserRankUI(userInfo.rank);

            // The user's row gets larger text, a wider flag background and its container Image
            // enabled.
            if (isCurUser)
            {
                userName.fontSize = 36;
                userScore.fontSize = 50;
                userScore.resizeTextMaxSize = 50;
                iconSizeBg.sizeDelta = new Vector2(78, 55);

                itemContainer.GetComponent<Image>().enabled = true;
            }
            
            if (isInAnimationItem)
            {
                // A zero-duration tween moves the container up one row at once, to local y 100, so
                // later tweens can slide it back down.
                itemContainer.transform.DOLocalMoveY(itemHeight, 0);
            }
        }

        public void MoveCurUserContainer(int moveCount, int lastRank, float time = 0)
        {
            // Example: moveCount 3 moves the container to local y -300 over time seconds. The move
            // is linear and runs on unscaled time because of SetUpdate(true). Meanwhile the rank
            // text shows lastRank, not userInfo.rank.
            itemContainer.transform.DOLocalMoveY(-itemHeight * moveCount, time)
                .SetUpdate(true)
                .SetEase(Ease.Linear)
                .SetAutoKill(true);
            RefreshUserRankUI(lastRank);
        }

        public void OtherUserItemAnimationListener(float y, System.Action action)
        {
            // Runs once per row. The first call where the row's world y falls below y starts a 0.4
            // s slide back to local y 0 and swaps the rank text back to userInfo.rank after 0.1 s.
            // It invokes action right away, not when the tween ends.
            if (transform.position.y < y && !HasShowAnimation)
            {
                HasShowAnimation = true;
                DOTween.Sequence()
                .Append(itemContainer.transform.DOLocalMoveY(0, 0.4f)
                    .SetEase(Ease.Linear))
                .InsertCallback(0.1f, () =>
                {
                    RefreshUserRankUI(userInfo.rank);
                })
                .SetUpdate(true)
                .SetAutoKill(true);

                action?.Invoke();
            }
        }

        public void HideItem()
        {
            itemContainer.gameObject.SetActive(false);
        }

        public void RefreshUserRankUI(int rank)
        {
            userRank.text = rank.ToString();
        }
    }
}
