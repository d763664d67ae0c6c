/*
 * Reads a CSV table under CSVTable/ into a list of stage rows, each holding an ID, a start and an
 * end share, and seven integer DropCoinType columns. Rows keep file order and repeated IDs are all
 * kept. Columns are matched by exact header name: extra columns are ignored and a missing one
 * leaves its field at 0.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 该文件是根据 小方块分裂掉落分数阶段密度.csv导出的类文件
/// 该类的功能为解析配置表，将数据存为Model
/// </summary>
namespace ZennoMex
{
    /// <summary>
    /// 这是一个数据模型类
    /// </summary>
    public class CNBBrickSplitDropCoinStageDensityModel
    {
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
        /// 小方块分裂1个大方块段位掉落金币数的权重均分值，如8个小方块由于均为各1个小方块分裂，分数限定为1，8颗金币，因此该权重为1/(8*8)
        /// </summary>
        public int DropCoinType1;

        /// <summary>
        /// 小方块分裂2个大方块段位掉落金币数的权重均分值，如9个小方块由于均为各2个小方块分裂，分数限定为2，9颗金币，因此该权重为2/(9*9)
        /// </summary>
        public int DropCoinType2;

        /// <summary>
        /// 小方块分裂3个大方块段位掉落金币数的权重均分值，如10个小方块由于均为各3个小方块分裂，分数限定为3，10颗金币，因此该权重为3/(10*10)
        /// </summary>
        public int DropCoinType3;

        /// <summary>
        /// 小方块分裂4个大方块段位掉落金币数的权重均分值，如11个小方块由于均为各4个小方块分裂，分数限定为4，11颗金币，因此该权重为4/(11*11)
        /// </summary>
        public int DropCoinType4;

        /// <summary>
        /// 小方块分裂5个大方块段位掉落金币数的权重均分值，如12个小方块由于均为各5个小方块分裂，分数限定为5，12颗金币，因此该权重为5/(12*12)
        /// </summary>
        public int DropCoinType5;

        /// <summary>
        /// 小方块分裂6个大方块段位掉落金币数的权重均分值，如13个小方块由于均为各6个小方块分裂，分数限定为6，13颗金币，因此该权重为6/(13*13)
        /// </summary>
        public int DropCoinType6;

        /// <summary>
        /// 小方块分裂7个大方块段位掉落金币数的权重均分值，如14个小方块由于均为各7个小方块分裂，分数限定为7，14颗金币，因此该权重为7/(14*14)
        /// </summary>
        public int DropCoinType7;

        /// <summary>
        /// 此方法解析配置表“小方块分裂掉落分数阶段密度.csv”中的数据
        /// 并按照ID逐个存入model储存库
        /// </summary>
        public static List<CNBBrickSplitDropCoinStageDensityModel> GetBrickSplitDropCoinStageDensityConfig(string fileName)
        {
            // A list rather than a dictionary, so rows stay in file order and nothing checks that
            // IDs are unique.
            List<CNBBrickSplitDropCoinStageDensityModel> _tableList = new List<CNBBrickSplitDropCoinStageDensityModel>();
            CSVLoader _loader = new CSVLoader();
            CSVTable _table = _loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord _record in _table.Records)
            {
                var _model = new CNBBrickSplitDropCoinStageDensityModel();
                // Each header is tested against the field names in turn, and continue skips the
                // remaining tests once a field has been set.
                foreach (var _title in _table.Headers)
                {
                    if (string.Equals(_title, "ID"))
                    {
                        // Convert.ToInt32 throws FormatException on text that is not a whole
                        // number.
                        _model.ID = System.Convert.ToInt32(_record.GetField(_title));
                        continue;
                    }
                    
                    if (string.Equals(_title, "StartPercent"))
                    {
                        // The invariant culture makes '.' the decimal separator on any locale.
                        _model.StartPercent = float.Parse(_record.GetField(_title), CultureInfo.InvariantCulture);
                        continue;
                    }
                    
                    if (string.Equals(_title, "EndPercent"))
                    {
                        _model.EndPercent = float.Parse(_record.GetField(_title), CultureInfo.InvariantCulture);
                        continue;
                    }
                    
                    if (string.Equals(_title, "DropCoinType1"))
                    {
                        // The DropCoinType fields are int and read with Convert.ToInt32, so each
                        // of these cells must hold a whole number. A fraction such as 0.015 throws
                        // FormatException rather than rounding.
                        _model.DropCoinType1 = System.Convert.ToInt32(_record.GetField(_title));
                        continue;
                    }
                    
                    if (string.Equals(_title, "DropCoinType2"))
                    {
                        _model.DropCoinType2 = System.Convert.ToInt32(_record.GetField(_title));
                        continue;
                    }
                    
                    if (string.Equals(_title, "DropCoinType3"))
                    {
                        _model.DropCoinType3 = System.Convert.ToInt32(_record.GetField(_title));
                        continue;
                    }
                    
                    if (string.Equals(_title, "DropCoinType4"))
                    {
                        _model.DropCoinType4 = System.Convert.ToInt32(_record.GetField(_title));
                        continue;
                    }
                    
                    if (string.Equals(_title, "DropCoinType5"))
                    {
                        _model.DropCoinType5 = System.Convert.ToInt32(_record.GetField(_title));
                        continue;
                    }
                    
                    if (string.Equals(_title, "DropCoinType6"))
                    {
                        _model.DropCoinType6 = System.Convert.ToInt32(_record.GetField(_title));
                        continue;
                    }
                    
                    if (string.Equals(_title, "DropCoinType7"))
                    {
                        _model.DropCoinType7 = System.Convert.ToInt32(_record.GetField(_title));
                        continue;
                    }
                }

                // Every row is added, even one whose cells matched no header; such a row holds all
                // zeros.
                _tableList.Add(_model);
            }

            return _tableList;
        }
    }
}
