/*
 * Defines the per-level single brick score parameter row and a static loader that returns the rows
 * in a dictionary keyed by Level. Every column other than Level is read as an invariant-culture
 * float into the eight S*_P* fields and LevelParameter. ToString writes all ten fields on one
 * line.
 */
using System.Collections.Generic;
using System.Globalization;
namespace ZennoMex
{
    #region SingleBrickScoreLevelParameterModel data model
    public class DALTALINSingleBrickScoreLevelParameterModel
    {
        public int Level;
        public float S1_P1;
        public float S1_P2;
        public float S2_P1;
        public float S2_P2;
        public float S3_P1;
        public float S3_P2;
        public float S4_P1;
        public float S4_P2;
        public float LevelParameter;

        /// <summary>
        /// string.Format uses the current culture, so on a comma-decimal locale a value of 0.5
        /// prints as "0,5" even though it was parsed with the invariant culture.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Level: {0}, S1P1: {1}, S1P2: {2}, S2P1: {3}, S2P2: {4}, S3P1: {5}, S3P2: {6}, S4P1: {7}, S4P2: {8}, LevelParameter: {9}",
                Level, S1_P1, S1_P2, S2_P1, S2_P2, S3_P1, S3_P2, S4_P1, S4_P2, LevelParameter );
        }


        public static Dictionary<int, DALTALINSingleBrickScoreLevelParameterModel> GetSingleBrickScoreLevelParameterConfig(string fileName)
        {
            Dictionary<int, DALTALINSingleBrickScoreLevelParameterModel> resultList = new Dictionary<int, DALTALINSingleBrickScoreLevelParameterModel>();

			var loader = new CSVLoader ();
			var table = loader.LoadCSV ("CSVTable/" + fileName);

			foreach (var record in table.Records) {

                DALTALINSingleBrickScoreLevelParameterModel item = new DALTALINSingleBrickScoreLevelParameterModel();
				foreach (var header in table.Headers) {
					if (string.Equals (header, "Level")) {
                        // Level must be a whole number; it becomes the dictionary key below.
                        item.Level = System.Convert.ToInt32(record.GetField(header));
					} else if (string.Equals (header, "S1_P1")) {
						item.S1_P1 = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "S1_P2")) {
						item.S1_P2 = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "S2_P1")) {
						item.S2_P1 = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "S2_P2")) {
						item.S2_P2 = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "S3_P1")) {
						item.S3_P1 = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "S3_P2")) {
						item.S3_P2 = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "S4_P1")) {
						item.S4_P1 = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "S4_P2")) {
						item.S4_P2 = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
                    } else if (string.Equals(header, "LevelParameter"))
                    {
                        item.LevelParameter = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
					}
				}
				// A repeated Level makes Dictionary.Add throw ArgumentException and stops the
				// load; without a Level column every row keys to 0, so the second row throws.
				resultList.Add (item.Level, item);
			}
            return resultList;
        }
    }
    #endregion
}
