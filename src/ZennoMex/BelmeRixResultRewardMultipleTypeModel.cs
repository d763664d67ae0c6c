/*
 * Defines the row type of the game-result reward multiple type table and its static loader. Each
 * record becomes one model in file order: ID and the level bounds as integers, the two level-up
 * multiples as invariant-culture floats, and the two fail multiples and Weight as float lists
 * built by ParseWeightString from '#'-separated cells. The list fields stay null when their column
 * is absent.
 */
using System.Collections.Generic;
using System.Globalization;
namespace ZennoMex
{
    #region GameResultRewardMultipleType data model

    public class BelmeRixResultRewardMultipleTypeModel
    {
        public int ID;
        /// <summary>
        /// LevelMin and LevelMax are taken as written; the loader does not check that they are
        /// ordered or that rows do not overlap.
        /// </summary>
        public int LevelMin;
        public int LevelMax;
        public float LevelUpVideoMultiple;
        public float LevelUpDiamondMultiple;
        /// <summary>
        /// These three lists are filled independently, so nothing here makes them the same length.
        /// </summary>
        public List<float> FailLevelUpVideoMultiple;
        public List<float> FailLevelUpDiamondMultiple;
        public List<float> Weight;

        public static List<BelmeRixResultRewardMultipleTypeModel> GetGameResultRewardMultipleTypeConfig(string fileName)
        {
            List<BelmeRixResultRewardMultipleTypeModel> resultList = new List<BelmeRixResultRewardMultipleTypeModel>();

            var loader = new CSVLoader();
            var table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in table.Records)
            {
                BelmeRixResultRewardMultipleTypeModel item = new BelmeRixResultRewardMultipleTypeModel();
                foreach (var header in table.Headers)
                {
                    if (string.Equals(header, "ID"))
                    {
                        item.ID = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "LevelMin"))
                    {
                        item.LevelMin = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "LevelMax"))
                    {
                        item.LevelMax = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "LevelUpVideoMultiple"))
                    {
                        item.LevelUpVideoMultiple = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "LevelUpDiamondMultiple"))
                    {
                        item.LevelUpDiamondMultiple = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "FailLevelUpVideoMultiple"))
                    {
                        var value = record.GetField(header);
                        // Passing the field by ref lets ParseWeightString create the list on the
                        // new item, whose list fields start out null.
                        ParseWeightString(value, ref item.FailLevelUpVideoMultiple);
                    }
                    else if (string.Equals(header, "FailLevelUpDiamondMultiple"))
                    {
                        var value = record.GetField(header);
                        ParseWeightString(value, ref item.FailLevelUpDiamondMultiple);
                    }
                    else if (string.Equals(header, "Weight"))
                    {
                        var value = record.GetField(header);
                        ParseWeightString(value, ref item.Weight);
                    }
                }
                resultList.Add(item);
            }
            return resultList;
        }

        /// <summary>
        /// Splits a cell on '#' and parses each piece as an invariant-culture float, so "1#1.5#3"
        /// gives [1, 1.5, 3]. A null list is created and an existing one is cleared before filling,
        /// so the result holds only this cell's values. An empty cell or a trailing '#' yields an
        /// empty piece, which makes float.Parse throw FormatException.
        /// </summary>
        static void ParseWeightString(string field, ref List<float> values)
        {
            string[] strList = field.Split('#');
            if (values == null)
            {
                values = new List<float>();
            }
            else
            {
                values.Clear();
            }

            foreach (string strTemp in strList)
            {
                values.Add(float.Parse(strTemp, CultureInfo.InvariantCulture));
            }
        }
    }
    #endregion
}
