/*
 * Defines the row type of the game-result reward multiple stage density table and a static loader
 * that reads it from CSVTable/. Each record becomes one model in file order; StartPercent and
 * EndPercent are parsed as invariant-culture floats, and ID and the four MultipleType columns as
 * integers. Columns not named here are skipped, and missing ones leave their fields at 0.
 */
using System.Collections.Generic;
using System.Globalization;
namespace ZennoMex
{
    #region GameResultRewardMultipleStageDensity data model

    public class BelmeRixResultRewardMultipleStageDensityModel
    {
        public int ID;
        /// <summary>
        /// The loader does not check that StartPercent is below EndPercent or that the rows cover a
        /// range without gaps or overlaps.
        /// </summary>
        public float StartPercent;
        public float EndPercent;
        public int MultipleType1;
        public int MultipleType2;
        public int MultipleType3;
        public int MultipleType4;

        public static List<BelmeRixResultRewardMultipleStageDensityModel> GetGameResultRewardMultipleStageDensityConfig(string fileName)
        {
            List<BelmeRixResultRewardMultipleStageDensityModel> resultList = new List<BelmeRixResultRewardMultipleStageDensityModel>();

            var loader = new CSVLoader();
            var table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in table.Records)
            {
                BelmeRixResultRewardMultipleStageDensityModel item = new BelmeRixResultRewardMultipleStageDensityModel();
                foreach (var header in table.Headers)
                {
                    // Header matching is exact and case-sensitive, so "id" or "Id" would not fill
                    // ID.
                    if (string.Equals(header, "ID"))
                    {
                        item.ID = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "StartPercent"))
                    {
                        // Invariant culture makes "0.25" parse as 0.25 even where the device
                        // locale uses a comma decimal separator; an empty cell throws
                        // FormatException.
                        item.StartPercent = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "EndPercent"))
                    {
                        item.EndPercent = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "MultipleType1"))
                    {
                        // MultipleType cells must be whole numbers; Convert.ToInt32 rejects
                        // decimals such as "1.5".
                        item.MultipleType1 = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "MultipleType2"))
                    {
                        item.MultipleType2 = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "MultipleType3"))
                    {
                        item.MultipleType3 = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "MultipleType4"))
                    {
                        item.MultipleType4 = System.Convert.ToInt32(record.GetField(header));
                    }
                }
                // A table with no records gives an empty list, not null.
                resultList.Add(item);
            }
            return resultList;
        }
    }
    #endregion
}
