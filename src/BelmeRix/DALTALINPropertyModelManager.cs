/*
 * Loads a cannon upgrade table from CSVTable/ and returns one CNBUpgradePropertyModel per row,
 * holding a level, one property value and a level-up cost. Unlike the condition loaders this is an
 * instance method, and the list is rebuilt from the file on each call.
 */
using System.Collections.Generic;
using System.Globalization;

namespace BelmeRix
{
    public class CNBPropertyModelManager : Singleton<CNBPropertyModelManager>
    {
        /// <summary>
        /// 获取炮台升级属性数据
        /// </summary>
        /// <returns></returns>
        /// <param name="fileName">File name.</param>
        public List<CNBUpgradePropertyModel> GetUpgradePropertyModels(string fileName)
        {
            List<CNBUpgradePropertyModel> resultList = new List<CNBUpgradePropertyModel>();

            var loader = new CSVLoader();
            var table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in table.Records)
            {

                CNBUpgradePropertyModel item = new CNBUpgradePropertyModel();
                foreach (var header in table.Headers)
                {
                    // Header names here are lowercase and some contain spaces; matching is exact,
                    // so "Fire Speed" or "Level" would be skipped.
                    if (string.Equals(header, "level"))
                    {
                        item.Level = System.Convert.ToInt32 (record.GetField (header));
                    }
                    else if (string.Equals(header, "fire speed"))
                    {
                        // The fire speed, fire power, coins and offline earnings columns all parse
                        // into the single Property field as invariant-culture floats, so "0.5"
                        // reads as 0.5 on any device locale.
                        item.Property = System.Convert.ToSingle(record.GetField(header), CultureInfo.InvariantCulture);
                    }
					else if (string.Equals(header, "fire power"))
					{
						item.Property = System.Convert.ToSingle(record.GetField(header), CultureInfo.InvariantCulture);
					}
					else if (string.Equals(header, "coins"))
					{
						item.Property = System.Convert.ToSingle(record.GetField(header), CultureInfo.InvariantCulture);
					}
					else if (string.Equals(header, "offline earnings"))
					{
						item.Property = System.Convert.ToSingle(record.GetField(header), CultureInfo.InvariantCulture);
					}
					else if (string.Equals(header, "levelup_cost"))
					{
						// levelup_cost must be a whole number; Convert.ToInt32 rejects "10.5" with
						// FormatException.
						item.Cost = System.Convert.ToInt32 (record.GetField (header));
					}
                }
                resultList.Add(item);
            }
            return resultList;
        }
    }
}
