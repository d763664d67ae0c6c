/*
 * Serializable behaviour event payload whose fields are all strings: the level label, upgrade and
 * currency snapshot, level gains and progress, and item name and type. event_name comes from the
 * base class.
 */
using CNBData;
using UnityEngine;

namespace XiEventSystem
{
    [System.Serializable]
    public class XiBehaviorEventModel : XiEventModel
    {
        public string level;
        public string fire_speed_level;
        public string fire_power_level;
        public string coins_level;
        public string offline_level;
        public string user_coins;
        public string user_diamonds;
        public string in_game_coins;
        public string in_game_diamonds;
        public string after_game_coins;
        public string after_game_diamonds;
        public string item_name;
        public string item_type;
        public string progress;
    }
}
