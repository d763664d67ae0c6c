/*
 * Reads the daily reward table from a CSV resource into one model per record, matching the Day,
 * Type, RewardCount and BoxReward columns by header name and ignoring other columns, and returns
 * the models sorted by Day.
 */
namespace FennoTro
{
    using CNBData;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public class CNBDailyRewardItemModel
    {
        public int Day;
        public DailyRewardType Type;
        public float RewardCount;
        public Dictionary<string, float> BoxReward = new Dictionary<string, float>();

        public static List<CNBDailyRewardItemModel> GetDailyRewardItemConfig(string fileName)
        {
            List<CNBDailyRewardItemModel> items = new List<CNBDailyRewardItemModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord record in csvTable.Records)
            {
                CNBDailyRewardItemModel tempItem = new CNBDailyRewardItemModel();
                foreach (string key in csvTable.Headers)
                {
                    if (string.Equals(key, "Day"))
                    {
                        tempItem.Day = Convert.ToInt32(record.GetField(key));
                        continue;
                    }
                    if (string.Equals(key, "Type"))
                    {
                        tempItem.Type = (DailyRewardType) Enum.Parse(typeof(DailyRewardType), record.GetField(key));
                        continue;
                    }
                    if (string.Equals(key, "RewardCount"))
                    {
                        // Invariant culture so "1.5" parses the same on every device locale.
                        tempItem.RewardCount = float.Parse(record.GetField(key), CultureInfo.InvariantCulture);
                        continue;
                    }
                    if (string.Equals(key, "BoxReward"))
                    {
                        // BoxReward is underscore-separated name/value pairs: "Coin_2_Coins_0.5"
                        // gives Coin 2 and Coins 0.5. The loop runs Length / 2 times, so an odd
                        // trailing token or an empty cell adds nothing; a repeated name makes
                        // Dictionary.Add throw.
                        string[] arryPath = record.GetField(key).Split(new char[] { '_' });
                        for (int i = 0; i < (arryPath.Length / 2); i++)
                        {
                            tempItem.BoxReward.Add(arryPath[i * 2], float.Parse(arryPath[(i * 2) + 1], CultureInfo.InvariantCulture));
                        }
                    }
                }
                items.Add(tempItem);
            }
            // Ascending by Day; List.Sort is not stable, so rows with equal Day keep no set order.
            items.Sort((a, b) => (a.Day - b.Day));
            return items;
        }
    }
}
