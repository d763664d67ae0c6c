/*
 * Reads a CSV table under CSVTable/ into one model per row, holding a SmallBricksCount and a
 * density for each of the four stages S1 to S4, and returns the models keyed by that count.
 * Columns are matched to fields by exact header name, so unknown columns are ignored and a missing
 * column leaves its field at 0.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 该文件是根据 令牌补充规则撞击方块后出现方块密度数据规律.csv导出的类文件
/// 该类的功能为解析配置表，将数据存为Model
/// </summary>
namespace ZennoMex
{
    /// <summary>
    /// 这是一个数据模型类
    /// </summary>
    public class BrickLaunchOpportunityAfterCrashBrickAppearDensityModel
    {
        /// <summary>
        /// 击中的小砖块数
        /// </summary>
        public int SmallBricksCount;

        /// <summary>
        /// S1阶段方块密度
        /// </summary>
        public float S1_Density;

        /// <summary>
        /// S2阶段方块密度
        /// </summary>
        public float S2_Density;

        /// <summary>
        /// S3阶段方块密度
        /// </summary>
        public float S3_Density;

        /// <summary>
        /// S4阶段方块密度
        /// </summary>
        public float S4_Density;

        /// <summary>
        /// 此方法解析配置表“令牌补充规则撞击方块后出现方块密度数据规律.csv”中的数据
        /// 并按照SmallBricksCount逐个存入model储存库
        /// </summary>
        public static Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel> GetBrickLaunchOpportunityAfterCrashBrickAppearDensityConfig(string fileName)
        {
            // Keyed by SmallBricksCount. Dictionary.Add throws ArgumentException when two rows
            // share a count, so each count must appear only once.
            Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel> _tableList = new Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel>();
            CSVLoader _loader = new CSVLoader();
            CSVTable _table = _loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord _record in _table.Records)
            {
                var _model = new BrickLaunchOpportunityAfterCrashBrickAppearDensityModel();
                // Walking the headers ties each value to its column name rather than its position,
                // so the columns may come in any order.
                foreach (var _title in _table.Headers)
                {
                    if (string.Equals(_title, "SmallBricksCount"))
                    {
                        // Convert.ToInt32 throws FormatException if the cell is not a whole
                        // number.
                        _model.SmallBricksCount = System.Convert.ToInt32(_record.GetField(_title));
                        continue;
                    }
                    
                    if (string.Equals(_title, "S1_Density"))
                    {
                        // The invariant culture fixes '.' as the decimal separator, whatever the
                        // device locale.
                        _model.S1_Density = float.Parse(_record.GetField(_title), CultureInfo.InvariantCulture);
                        continue;
                    }
                    
                    if (string.Equals(_title, "S2_Density"))
                    {
                        _model.S2_Density = float.Parse(_record.GetField(_title), CultureInfo.InvariantCulture);
                        continue;
                    }
                    
                    if (string.Equals(_title, "S3_Density"))
                    {
                        _model.S3_Density = float.Parse(_record.GetField(_title), CultureInfo.InvariantCulture);
                        continue;
                    }
                    
                    if (string.Equals(_title, "S4_Density"))
                    {
                        _model.S4_Density = float.Parse(_record.GetField(_title), CultureInfo.InvariantCulture);
                        continue;
                    }
                }

                // Rows are added even when no header matched, in which case the model is all zeros
                // and sits under key 0.
                _tableList.Add(_model.SmallBricksCount ,_model);
            }

            return _tableList;
        }
    }
}
