/*
 * Defines the row type of the offline reward multiple type table and its static loader, which
 * returns one model per CSV row in file order. ID and the level bounds are integers;
 * VideoMultiple, DiamondMultiple and Weight are '#'-separated float lists parsed by
 * ParseWeightString and stay null when their column is absent.
 */
using System.Collections.Generic;
using System.Globalization;
using Random = UnityEngine.Random;
namespace ZennoMex
{

    #region OfflineRewardMutipleType data model

    public class DALTALINOfflineRewardMultipleTypeModel
    {
        public int ID;
        /// <summary>
        /// LevelMin and LevelMax are kept as written, with no ordering or overlap check across
        /// rows.
        /// </summary>
        public int LevelMin;
        public int LevelMax;
        public List<float> VideoMultiple;
        public List<float> DiamondMultiple;
        /// <summary>
        /// The three lists are parsed separately, so their lengths can differ whenever the cells
        /// do.
        /// </summary>
        public List<float> Weight;


        public static List<DALTALINOfflineRewardMultipleTypeModel> GetOfflineRewardMultipleTypeConfig(string fileName)
        {
            List<DALTALINOfflineRewardMultipleTypeModel> resultList = new List<DALTALINOfflineRewardMultipleTypeModel>();

            var loader = new CSVLoader();
            var table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in table.Records)
            {
                DALTALINOfflineRewardMultipleTypeModel item = new DALTALINOfflineRewardMultipleTypeModel();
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
                    else if (string.Equals(header, "VideoMultiple"))
                    {
                        var value = record.GetField(header);
                        // The new item's list is still null, so this call creates it through the
                        // ref parameter.
                        ParseWeightString(value, ref item.VideoMultiple);
                    }
                    else if (string.Equals(header, "DiamondMultiple"))
                    {
                        var value = record.GetField(header);
                        ParseWeightString(value, ref item.DiamondMultiple);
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
        /// Splits on '#' and parses each piece as an invariant-culture float: "2#3#5" gives [2, 3,
        /// 5] and a lone "2" gives [2]. An existing list is cleared first so old values never
        /// remain. An empty piece, as from "" or "2##3", makes float.Parse throw FormatException.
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
