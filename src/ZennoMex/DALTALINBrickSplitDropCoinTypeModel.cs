/*
 * Defines the row type of the brick-split coin drop table and a static loader that reads it from
 * CSVTable/ into a dictionary keyed by ID. DropType is read as an integer and cast to the
 * launcher's DropType enum, the four drop-count values as invariant-culture floats, and
 * EffectiveCondition as an integer. Unknown columns are skipped and missing ones leave fields at
 * their defaults.
 */
using System.Collections.Generic;
using System.Globalization;
namespace ZennoMex
{
    #region BrickSplitDropCoinType data model

	public class CNBBrickSplitDropCoinTypeModel
	{
		public int ID;
		public BelmeRix.BelmeRixCoinCollectionLauncher.DropType DropType;
		public float DropCountMinBase;
		public float DropCountMinMagnification;
		public float DropCountMaxBase;
		public float DropCountMaxMagnification;
		public int EffectiveCondition;


		public static Dictionary<int, CNBBrickSplitDropCoinTypeModel> GetBrickSplitDropCoinTypeConfig (string fileName)
		{
			Dictionary<int, CNBBrickSplitDropCoinTypeModel> resultList = new Dictionary<int, CNBBrickSplitDropCoinTypeModel>();

			var loader = new CSVLoader ();
			var table = loader.LoadCSV ("CSVTable/" + fileName);

			foreach (var record in table.Records) {

				CNBBrickSplitDropCoinTypeModel item = new CNBBrickSplitDropCoinTypeModel ();
				foreach (var header in table.Headers) {
					if (string.Equals (header, "ID")) {
						item.ID = System.Convert.ToInt32 (record.GetField (header));
					} else if (string.Equals (header, "DropType")) {
						// The integer is cast straight to the enum, so a number with no named
						// member is kept as that raw value.
						item.DropType = (BelmeRix.BelmeRixCoinCollectionLauncher.DropType)System.Convert.ToInt32 (record.GetField (header));
					} else if (string.Equals (header, "DropCountMinBase")) {
						// float.Parse uses the invariant culture, so the sheet's decimal point
						// reads the same whatever the device's locale.
						item.DropCountMinBase = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
                    } else if (string.Equals(header, "DropCountMinMagnification")) {
                        item.DropCountMinMagnification = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    } else if (string.Equals (header, "DropCountMaxBase")) {
						item.DropCountMaxBase = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "DropCountMinMagnification")) {
						item.DropCountMinMagnification = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "DropCountMaxMagnification")) {
						item.DropCountMaxMagnification = float.Parse (record.GetField (header), CultureInfo.InvariantCulture);
					} else if (string.Equals (header, "EffectiveCondition")) {
						// EffectiveCondition must be a whole number, or Convert.ToInt32 throws
						// FormatException.
						item.EffectiveCondition = System.Convert.ToInt32 (record.GetField (header));
					}
				}
				// Dictionary.Add throws ArgumentException when two rows share an ID; if the ID
				// column is missing every row keys to 0, so the second row throws.
				resultList.Add (item.ID, item);
			}
			return resultList;
		}
	}
    #endregion
}
