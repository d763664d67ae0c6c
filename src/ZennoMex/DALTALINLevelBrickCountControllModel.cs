/*
 * Defines the per-level brick count table row and a static loader that returns the rows in a
 * dictionary keyed by Level. The short headers S, M, L and XL are read as integer counts into the
 * small, middle, large and very large brick fields.
 */
using System.Collections.Generic;
namespace ZennoMex
{
    #region LevelBrickCountControll data model

	public class DALTALINLevelBrickCountControllModel
	{
		public int Level;
		public int SmallBricksCount;
        public int MiddleBricksCount;
		public int LargeBricksCount;
		public int VeryLargeBricksCount;
        

        public static Dictionary<int, DALTALINLevelBrickCountControllModel> GetLevelBrickCountControllModels(string fileName)
        {
            Dictionary<int, DALTALINLevelBrickCountControllModel> resultList = new Dictionary<int, DALTALINLevelBrickCountControllModel>();

            var loader = new CSVLoader();
            var table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in table.Records)
            {

                DALTALINLevelBrickCountControllModel item = new DALTALINLevelBrickCountControllModel();
                foreach (var header in table.Headers)
                {
                    if (string.Equals(header, "Level"))
                    {
                        item.Level = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "S"))
                    {
                        // Counts must be whole numbers; a cell like "2.5" or an empty cell throws
                        // FormatException.
                        item.SmallBricksCount = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "M"))
                    {
                        item.MiddleBricksCount = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "L"))
                    {
                        item.LargeBricksCount = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "XL"))
                    {
                        item.VeryLargeBricksCount = System.Convert.ToInt32(record.GetField(header));
                    }
                }
                // Dictionary.Add throws ArgumentException on a repeated Level, so each level may
                // appear in only one row; a missing Level column keys every row to 0 and the
                // second row throws.
                resultList.Add(item.Level, item);
            }
            return resultList;
        }
	}
    #endregion
}
