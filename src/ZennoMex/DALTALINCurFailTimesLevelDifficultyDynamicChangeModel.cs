/*
 * Defines the row type of the current-fail-times difficulty table and its static loader, which
 * returns one model per CSV row in file order. MinFailTimes and MaxFailTimes are read as integers,
 * and the two wait times and DegreeOfDifficulty as invariant-culture floats.
 */
using System.Collections.Generic;
using System.Globalization;
namespace ZennoMex
{
    #region CurFailTimesLevelDifficultyDynamicChange data model

	public class DALTALINCurFailTimesLevelDifficultyDynamicChangeModel
	{
		public int ID;
		/// <summary>
		/// The fail-count bounds are stored as written; nothing here checks that rows are ordered
		/// or non-overlapping, or that Min is not above Max.
		/// </summary>
		public int MinFailTimes;
		public int MaxFailTimes;
		public float BrickLaunchWaitForSecondsForLastBrickCrash;
		public float BrickLaunchWaitForSecondsForLast;
		public float DegreeOfDifficulty;

		public static List<DALTALINCurFailTimesLevelDifficultyDynamicChangeModel> GetCurFailTimesLevelDifficultyDynamicChangeConfig (string fileName)
		{
			List<DALTALINCurFailTimesLevelDifficultyDynamicChangeModel> resultList = new List<DALTALINCurFailTimesLevelDifficultyDynamicChangeModel>();

			var loader = new CSVLoader ();
			var table = loader.LoadCSV ("CSVTable/" + fileName);

			foreach (var record in table.Records) {
				DALTALINCurFailTimesLevelDifficultyDynamicChangeModel item = new DALTALINCurFailTimesLevelDifficultyDynamicChangeModel ();
				foreach (var header in table.Headers) {
					if (string.Equals (header, "ID")) {
						item.ID = System.Convert.ToInt32 (record.GetField (header));
					} else if (string.Equals (header, "MinFailTimes")) {
						item.MinFailTimes = System.Convert.ToInt32 (record.GetField (header));
					} else if (string.Equals (header, "MaxFailTimes")) {
						item.MaxFailTimes = System.Convert.ToInt32 (record.GetField (header));
					} else if (string.Equals (header, "BrickLaunchWaitForSecondsForLastBrickCrash")) {
						// Headers are compared whole and exactly, so this longer name never
						// collides with the shorter "BrickLaunchWaitForSecondsForLast" below.
						item.BrickLaunchWaitForSecondsForLastBrickCrash = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "BrickLaunchWaitForSecondsForLast")) {
						item.BrickLaunchWaitForSecondsForLast = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "DegreeOfDifficulty")) {
						// A float cell such as "1.25" parses the same on every device locale; an
						// empty cell throws FormatException.
						item.DegreeOfDifficulty = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					}
				}
				resultList.Add (item);
			}
			return resultList;
		}
	}
    #endregion
}
