/*
 * Reads a CSV table under CSVTable/ into a list of stage rows, each with an ID and a start and an
 * end share. Rows keep file order, and IDs are not used for lookup, so repeated IDs are all kept.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 该文件是根据 令牌补发个数阶段对应分配比例.csv导出的类文件
/// 该类的功能为解析配置表，将数据存为Model
/// </summary>
namespace ZennoMex
{
    /// <summary>
    /// 这是一个数据模型类
    /// </summary>
    public class CNBBrickLaunchOpportunityStageCountModel
    {
        /// <summary>
        /// Only parsed and stored; the list is returned in file order, not sorted by ID.
        /// </summary>
        public int ID;

        /// <summary>
        /// 阶段占比（始）
        /// </summary>
        public float StartPercent;

        /// <summary>
        /// 阶段占比（终）
        /// </summary>
        public float EndPercent;

        /// <summary>
        /// 此方法解析配置表“令牌补发个数阶段对应分配比例.csv”中的数据
        /// 并按照ID逐个存入model储存库
        /// </summary>
        public static List<CNBBrickLaunchOpportunityStageCountModel> GetBrickLaunchOpportunityStageCountConfig(string fileName)
        {
            List<CNBBrickLaunchOpportunityStageCountModel> _tableList = new List<CNBBrickLaunchOpportunityStageCountModel>();
            CSVLoader _loader = new CSVLoader();
            CSVTable _table = _loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord _record in _table.Records)
            {
                var _model = new CNBBrickLaunchOpportunityStageCountModel();
                // Fields are matched by header name, so column order does not matter and an absent
                // column leaves its field at 0.
                foreach (var _title in _table.Headers)
                {
                    if (string.Equals(_title, "ID"))
                    {
                        _model.ID = System.Convert.ToInt32(_record.GetField(_title));
                        continue;
                    }
                    
                    if (string.Equals(_title, "StartPercent"))
                    {
                        // Parsed with the invariant culture, so the decimal separator in the table
                        // must be '.'.
                        _model.StartPercent = float.Parse(_record.GetField(_title), CultureInfo.InvariantCulture);
                        continue;
                    }
                    
                    if (string.Equals(_title, "EndPercent"))
                    {
                        _model.EndPercent = float.Parse(_record.GetField(_title), CultureInfo.InvariantCulture);
                        continue;
                    }
                }

                _tableList.Add(_model);
            }

            return _tableList;
        }
    }
}
