/*
 * Defines the row type of the brick-split gem drop stage probability table and its static loader,
 * which returns one model per CSV row in file order. Every column except ID is parsed as an
 * invariant-culture float, so the percent bounds and the four gem-type values accept decimals such
 * as "0.15".
 */
using System.Collections.Generic;
using System.Globalization;
namespace ZennoMex
{
    #region BrickSplitDropGemStageProbability data model

	public class DALTALINBrickSplitDropGemStageProbabilityModel
	{
		public int ID;
		public float StartPercent;
		public float EndPercent;
		/// <summary>
		/// The four DropGemType values are stored as read; the loader does not check that they sum
		/// to any total or lie between 0 and 1.
		/// </summary>
		public float DropGemType1;
		public float DropGemType2;
		public float DropGemType3;
		public float DropGemType4;

		public static List<DALTALINBrickSplitDropGemStageProbabilityModel> GetBrickSplitDropGemStageProbabilityConfig (string fileName)
		{
			List<DALTALINBrickSplitDropGemStageProbabilityModel> resultList = new List<DALTALINBrickSplitDropGemStageProbabilityModel>();

			var loader = new CSVLoader ();
			var table = loader.LoadCSV ("CSVTable/" + fileName);

			foreach (var record in table.Records) {
				DALTALINBrickSplitDropGemStageProbabilityModel item = new DALTALINBrickSplitDropGemStageProbabilityModel ();
				foreach (var header in table.Headers) {
					if (string.Equals (header, "ID")) {
						// ID must be a whole number; an empty cell throws FormatException and
						// aborts the load.
						item.ID = System.Convert.ToInt32 (record.GetField (header));
					} else if (string.Equals (header, "StartPercent")) {
						item.StartPercent = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "EndPercent")) {
						item.EndPercent = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "DropGemType1")) {
						item.DropGemType1 = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "DropGemType2")) {
						item.DropGemType2 = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "DropGemType3")) {
						item.DropGemType3 = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "DropGemType4")) {
						item.DropGemType4 = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					}
				}
				// Rows keep file order, and an empty table gives an empty list.
				resultList.Add (item);
			}
			return resultList;
		}
	}
    #endregion
}
