/*
 * Renders one leaderboard row and lets the user rename themselves on the row whose rank matches
 * CNBRankManager.CurUserRank. RefreshUI picks the background, rank badge or number, country flag,
 * name, colours and VIP styling, then formats the score through RankNumberFormat. The display name
 * lives in the static myName, which every row instance shares. The user's row keeps myInfo set, so
 * Update calls SetName each frame and reapplies myName. Editing goes through an input field, a
 * sensitive-word filter and Client.UpdateCurrentUserInfo, and a successful update replaces myName.
 */
using System;
using ZalleZa;
using Gift.Utils;
using GiftClient;
using GiftUnityAdsHelper;
using UnityEngine;
using UnityEngine.UI;

namespace CNBRank
{
    public class CNBRankViewItem : MonoBehaviour
    {
        [SerializeField] private Image rankIcon;
        [SerializeField] private Image countryImg;
        [SerializeField] private Image countryBG;
        [SerializeField] private Image VIPIcon;
        [SerializeField] private Text rankNum;
        [SerializeField] private Text userName;
        [SerializeField] private Text userScore;

        [SerializeField] private Button editButton;
        [SerializeField] private InputField newNameInput;
        private Image background;
        private LeaderBoardTopListInfo myInfo;
        /// <summary>
        /// Static, so a rename made in one row appears in any row instance. It is seeded once from
        /// the server name or "You", and afterwards only a successful rename changes it.
        /// </summary>
        private static string myName;

        public void RefreshUI(LeaderBoardTopListInfo info)
        {
            if (info == null)
                return;

            // myInfo is cleared on every refresh, so a reused row stops updating its name once it
            // no longer holds the user's rank.
            background = GetComponent<Image>();
            myInfo = null;
            if (Singleton<CNBRankManager>.Instance.CurUserRank == info.rank)
            {
                background.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_rank_view_item_self");
                myInfo = info;
            }
            else
            {
                background.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_rank_view_item_normal");
            }

            // Ranks 1 to 3 show a badge sprite named after the rank, for example
            // cnb_rank_item_icon2. Every other rank shows the number as text.
            if (info.rank <= 3)
            {
                rankIcon.gameObject.SetActive(true);
                rankNum.gameObject.SetActive(false);
                rankIcon.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_rank_item_icon" + info.rank);
            }
            else
            {
                rankIcon.gameObject.SetActive(false);
                rankNum.gameObject.SetActive(true);
                rankNum.text = info.rank.ToString();
            }
            

            // A missing country code falls back to the US flag. A code whose sprite fails to load
            // falls back to the default flag.
            if (info.country_code.IsNullOrEmpty())
            {
                countryImg.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_country_icon_US");
            }
            else
            {
                var sprite = CNBSpriteLoadHelper.LoadSprite("Rank",
                    CNBRankManager.CNBCountryIcon + info.country_code);
                countryImg.sprite = sprite != null
                    ? sprite
                    : CNBSpriteLoadHelper.LoadSprite("Rank", CNBRankManager.CNBDefaultCountryIcon);
            }

            if (Singleton<CNBRankManager>.Instance.CurUserRank == info.rank)
            {
                // The label shows myName, which is seeded on first use from the server name, or
                // from "You" when that name is empty.
                if (info.user_name.IsNullOrEmpty())
                {
                    if (myName.IsNullOrEmpty())
                    {
                        myName = "You";
                    }

                    userName.text = myName;
                }
                else
                {
                    if (myName.IsNullOrEmpty())
                    {
                        myName = info.user_name;
                    }

                    userName.text = myName;
                }

                rankNum.color = ColorUtil.HexToColor("#007f63");
                userName.color = ColorUtil.HexToColor("#007f63");
                userScore.color = ColorUtil.HexToColor("#007f63");
                newNameInput.transform.GetChild(1).GetComponent<Text>().color = ColorUtil.HexToColor("#007f63");
                countryBG.color = ColorUtil.HexToColor("#E2FFF8");
                editButton.gameObject.SetActive(true);

                // Old listeners are removed before new ones are added, so refreshing the same row
                // repeatedly does not stack click handlers.
                editButton.onClick.RemoveAllListeners();
                newNameInput.onEndEdit.RemoveAllListeners();
                editButton.onClick.AddListener(() =>
                {
                    editButton.gameObject.SetActive(false);
                    userName.gameObject.SetActive(false);
                    newNameInput.gameObject.SetActive(true);
                    newNameInput.ActivateInputField();
                    // The input starts with the shown name, so an edit that leaves it unchanged
                    // ends with the same text and sends nothing.
                    newNameInput.text = userName.text;
                    newNameInput.onEndEdit.AddListener((a) =>
                    {
                        // An empty or blank entry keeps the old name; only a filtered name that differs is
                        // sent to the server.
                        if (newNameInput.text.Trim().Length > 0)
                        {
                            var name = SensitiveProcess();
                            if (!name.Equals(userName.text))
                            {
                                // The label changes at once, but Update reapplies myName on this
                                // row every frame. The new name therefore sticks only after the
                                // server call succeeds and sets myName. No failure callback is
                                // passed.
                                userName.text = name;

                                Client.UpdateCurrentUserInfo(name, null, (success) => { myName = name; });
                            }
                        }

                        userName.gameObject.SetActive(true);
                        editButton.gameObject.SetActive(true);
                        newNameInput.gameObject.SetActive(false);
                    });
                });

                // VIP styling on the user's row uses orange text, a white tint and the VIP
                // background sprite.
                if (info.vip_user >= 1)
                {
                    VIPIcon.gameObject.SetActive(true);
                    userName.color = ColorUtil.HexToColor("#F69711");
                    newNameInput.transform.GetChild(1).GetComponent<Text>().color = ColorUtil.HexToColor("#F69711");
                    countryBG.color = ColorUtil.HexToColor("#ffffff");
                    countryBG.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_rank_item_vipbg");
                }
                else
                {
                    VIPIcon.gameObject.SetActive(false);
                    countryBG.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_country_icon_Bg");
                }
            }
            else
            {
                rankNum.color = ColorUtil.HexToColor("#ffffff");
                userName.color = ColorUtil.HexToColor("#ffffff");
                userScore.color = ColorUtil.HexToColor("#ffffff");
                countryBG.color = ColorUtil.HexToColor("#3996DE");

                userName.gameObject.SetActive(true);
                editButton.gameObject.SetActive(false);
                newNameInput.gameObject.SetActive(false);

                // user_id must contain at least one underscore, or [1] throws. Example: user_id
                // x_123_y with user_name p_Bob and vip_user 0 shows Player_Bob, and that branch
                // also needs an underscore in user_name. user_id x_123 with a null user_name shows
                // Player_123; with a non-null user_name, the name is shown unchanged.
                var name = info.user_id.Split('_')[1];
                if (info.user_id.Split('_').Length > 2 && !info.user_id.Split('_')[2].IsNullOrEmpty())
                {
                    name = info.user_name.Split('_')[1];
                    userName.text = info.vip_user < 1 ? "Player_" + name : "VIP_" + name;
                }
                else if (info.user_name != null)
                {
                    userName.text = info.user_name;
                }
                else
                {
                    userName.text = info.vip_user < 1 ? "Player_" + name : "VIP_" + name;
                }

                if (info.vip_user >= 1)
                {
                    VIPIcon.gameObject.SetActive(true);
                    userName.color = ColorUtil.HexToColor("#ffda00");
                    countryBG.color = ColorUtil.HexToColor("#ffffff");
                    countryBG.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_rank_item_vipbg");
                }
                else
                {
                    VIPIcon.gameObject.SetActive(false);
                    countryBG.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_country_icon_Bg");
                }
            }

            // The two score parts are joined as unit × 10,000,000 plus number before formatting.
            userScore.text = Singleton<CNBRankManager>.Instance.RankNumberFormat(
                Convert.ToInt32(info.score_number_part), Convert.ToInt32(info.score_unit_part));
        }

        /// <summary>
        /// Same naming rule as the user branch of RefreshUI. Because Update calls it every frame,
        /// the label follows myName after a rename.
        /// </summary>
        public void SetName(LeaderBoardTopListInfo info)
        {
            if (info.user_name.IsNullOrEmpty())
            {
                if (myName.IsNullOrEmpty())
                {
                    myName = "You";
                }

                userName.text = myName;
            }
            else
            {
                if (myName.IsNullOrEmpty())
                {
                    myName = info.user_name;
                }

                userName.text = myName;
            }
        }

        public void HideItem()
        {
            // Deactivates the whole row object; RefreshUI does not activate it again.
            gameObject.SetActive(false);
        }


        void Update()
        {
            // Only the user's row has myInfo set, so only that row refreshes its name.
            if (myInfo != null)
            {
                SetName(myInfo);
            }
        }


        string SensitiveProcess()
        {
            // Builds a filter from the word-list resource on each call. It returns the trimmed
            // input with matched words masked by '*'.
            var sw = new SensitiveWordUtil("Text/MinGanCi");
            sw.SourctText = newNameInput.text.Trim();
            var result = sw.Filter('*');

            return result;
        }
    }
}
