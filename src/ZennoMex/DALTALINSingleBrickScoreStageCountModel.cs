/*
 * Defines the single brick score stage count row and a static loader that returns one model per
 * CSV row in file order, with ID as an integer and the two percent bounds as invariant-culture
 * floats.
 */
using System.Collections.Generic;
using System.Globalization;
namespace ZennoMex
{
    #region SingleBrickScoreStageCountModel data model
    public class DALTALINSingleBrickScoreStageCountModel
    {
        public int ID;
        /// <summary>
        /// StartPercent and EndPercent are kept as written; the loader checks neither their order
        /// nor gaps between rows.
        /// </summary>
        public float StartPercent;
        public float EndPercent;


        public static List<DALTALINSingleBrickScoreStageCountModel> GetSingleBrickScoreStageCountConfig(string fileName)
        {
            List<DALTALINSingleBrickScoreStageCountModel> resultList = new List<DALTALINSingleBrickScoreStageCountModel>();

            var loader = new CSVLoader();
            var table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in table.Records)
            {

                DALTALINSingleBrickScoreStageCountModel item = new DALTALINSingleBrickScoreStageCountModel();
                foreach (var header in table.Headers)
                {
                    // Headers other than ID, StartPercent and EndPercent are skipped, and a
                    // missing one leaves its field at 0.
                    if (string.Equals(header, "ID"))
                    {
                        item.ID = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "StartPercent"))
                    {
                        item.StartPercent = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "EndPercent"))
                    {
                        item.EndPercent = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                }
                resultList.Add(item);
            }
            return resultList;
        }
    }
    #endregion
}
