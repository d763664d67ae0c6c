/*
 * Lets a remote setting force the reward multiple shown to the player, and rescales the displayed
 * base coins to match it.
 */
namespace CNBData
{
    using GiftClient;
    using UnityEngine;

    public class CNBMultipleShowManager : Singleton<CNBMultipleShowManager>
    {
        private int ForceShowMultiple
        {
            get
            {
                // Before any login there is no remote config, and then nothing is forced.
                GiftRemoteConfig remoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;
                return remoteConfig == null ? 0 : remoteConfig.misc_config.force_show_reward_multiple;
            }
        }

        public int GetMultipleShow(float originMultiple)
        {
            // A non-zero forced value replaces the given multiple; otherwise the given multiple is
            // truncated to an int, so 2.5 shows as 2.
            return (int) (this.ForceShowMultiple != 0 ? ((float) this.ForceShowMultiple) : originMultiple);
        }

        public int AdjustMultipleRewardShow(int originCoin, float originMultiple)
        {
            if (this.ForceShowMultiple == 0)
            {
                return originCoin;
            }
            // Rounds up so that base times forced multiple covers the real total. For example, 100
            // coins at 3x is 300; a forced 4 gives 75, and a forced 7 gives 42 remainder 6, so 43.
            // With no forced value the coins come back unchanged.
            originCoin = (int) (originCoin * originMultiple);
            int num = originCoin / this.ForceShowMultiple;
            int num2 = originCoin % this.ForceShowMultiple;
            return ((num2 != 0) ? (num + 1) : num);
        }
    }
}
