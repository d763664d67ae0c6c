/*
 * Prefixes resource file names with the current user's custom group, falling back to "group_1"
 * when no group is set.
 */
using GiftClient;

namespace BelmeRix {
    public class CNBDivideGroupManager : Singleton<CNBDivideGroupManager> {
        public string CurGroup {
            get {
                return Singleton<GiftUserInfoCache>.Instance.CurrentUser.custom_group ?? "group_1";
            }
        }

        public string AdjustResourcePath(string fileName) {
            return CurGroup + "/" + fileName;
        }
    }
}
