/*
 * Reads a CSV table under CSVTable/ into one model per row, pairing a SmallBricksCount with a
 * single Density, and returns the models keyed by that count.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 该文件是根据 令牌补充规则未击中方块时方块出现密度数据规律.csv导出的类文件
/// 该类的功能为解析配置表，将数据存为Model
/// </summary>
namespace ZennoMex
{
    /// <summary>
    /// 这是一个数据模型类
    /// </summary>
    public class BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel
    {
        /// <summary>
        /// Key of the returned dictionary. A repeated count in the table makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public int SmallBricksCount;

        public float Density;

        /// <summary>
        /// 此方法解析配置表“令牌补充规则未击中方块时方块出现密度数据规律.csv”中的数据
        /// 并按照SmallBricksCount逐个存入model储存库
        /// </summary>
        public static Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel> GetBrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig(string fileName)
        {
            Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel> _tableList = new Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel>();
            CSVLoader _loader = new CSVLoader();
            CSVTable _table = _loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord _record in _table.Records)
            {
                var _model = new BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel();
                // Headers other than SmallBricksCount and Density are skipped, and a missing
                // column leaves its field at 0.
                foreach (var _title in _table.Headers)
                {
                    if (string.Equals(_title, "SmallBricksCount"))
                    {
                        // Convert.ToInt32 throws FormatException if the cell is not a whole
                        // number.
                        _model.SmallBricksCount = System.Convert.ToInt32(_record.GetField(_title));
                        continue;
                    }

                    if (string.Equals(_title, "Density"))
                    {
                        // float.Parse uses the invariant culture, so "0.5" reads the same in a
                        // locale with comma decimals.
                        _model.Density = float.Parse(_record.GetField(_title), CultureInfo.InvariantCulture);
                        continue;
                    }
                }

                _tableList.Add(_model.SmallBricksCount ,_model);
            }

            return _tableList;
        }
    }
}
