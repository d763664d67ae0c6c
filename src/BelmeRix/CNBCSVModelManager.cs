/*
 * Reads three unlock-condition tables from CSV files under the CSVTable/ folder and turns each
 * data row into a background, cannon or bullet condition model. All three static methods follow
 * the same path: a fresh CSVLoader loads the table, each record becomes one new model, and for
 * each header the matching cell is copied into the field of the same name. Numeric columns go
 * through Convert.ToInt32 and text columns are stored as read. The methods share no state and need
 * no call order, and being static they use no instance of the Singleton base.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeRix
{
    /// <summary>
    /// 解锁条件
    /// </summary>
    public class CNBCSVModelManager : Singleton<CNBCSVModelManager>
    {
        /// <summary>
        /// 获取解锁条件
        /// </summary>
        /// <returns>The unlock background condition models.</returns>
        /// <param name="fileName">File name.</param>
        public static IEnumerable<CNBBackgroundConditionModel> GetUnlockBackGroundConditionModels(string fileName)
        {
            // Rows are appended in the order the table returns them, so the list follows the
            // file's row order; nothing here sorts by ID or Order.
            List<CNBBackgroundConditionModel> resultList = new List<CNBBackgroundConditionModel>();

            var loader = new CSVLoader();
            // fileName is joined to the CSVTable/ prefix with no check or extension added, and a
            // new loader is made on every call, so nothing is cached between calls.
            var table = loader.LoadCSV("CSVTable/" + fileName);

            // A table with no records yields an empty list, not null.
            foreach (var record in table.Records)
            {

                CNBBackgroundConditionModel item = new CNBBackgroundConditionModel();
                // Headers are matched by exact, case-sensitive ordinal comparison. A column whose
                // header matches none of these names is skipped, and a field whose column is
                // missing keeps its default of 0 or null.
                foreach (var header in table.Headers)
                {
                    if (string.Equals(header, "ID"))
                    {
                        // Convert.ToInt32 throws FormatException on an empty or non-numeric cell
                        // such as "" or "3.5", which stops the whole load; a cell of "12" gives
                        // 12.
                        item.ID = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Order"))
                    {
                        item.Order = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Name"))
                    {
                        // Text cells are stored exactly as returned, with no trimming or
                        // conversion.
                        item.Name = record.GetField(header);
                    }
                    else if (string.Equals(header, "Type"))
                    {
                        item.Type = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "UnlockNumber"))
                    {
                        item.UnlockNumber = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Description"))
                    {
                        item.Description = record.GetField(header);
                    }
                    else if (string.Equals(header, "Color"))
                    {
                        // Color is read as a plain integer, not parsed as a color; ShadowColor
                        // below stays raw text.
                        item.Color = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "BrickParticle"))
                    {
                        item.BrickParticle = record.GetField(header);
                    }
                    else if (string.Equals(header, "ShadowColor"))
                    {
                        item.ShadowColor = record.GetField(header);
                    }

                }
                resultList.Add(item);
            }
            return resultList;
        }

        /// <summary>
        /// 获取炮台解锁条件
        /// </summary>
        /// <returns>The unlock cannon condition models.</returns>
        /// <param name="fileName">File name.</param>
        public static IEnumerable<CNBCannonConditionModel> GetUnlockCannonConditionModels(string fileName)
        {
            // Same pattern as the background loader, with FireSpeed, FirePower and Coins read as
            // integers in place of the background's text and color columns.
            List<CNBCannonConditionModel> resultList = new List<CNBCannonConditionModel>();

            var loader = new CSVLoader();
            var table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in table.Records)
            {

                CNBCannonConditionModel item = new CNBCannonConditionModel();
                foreach (var header in table.Headers)
                {
                    if (string.Equals(header, "ID"))
                    {
                        item.ID = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Order"))
                    {
                        item.Order = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Name"))
                    {
                        item.Name = record.GetField(header);
                    }
                    else if (string.Equals(header, "Type"))
                    {
                        item.Type = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "UnlockNumber"))
                    {
                        item.UnlockNumber = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "FireSpeed"))
                    {
                        // These three columns must be whole numbers; a decimal cell like "1.5"
                        // throws rather than rounding.
                        item.FireSpeed = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "FirePower"))
                    {
                        item.FirePower = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Coins"))
                    {
                        item.Coins = System.Convert.ToInt32(record.GetField(header));
                    }

                }
                resultList.Add(item);
            }
            return resultList;
        }

        /// <summary>
        /// Gets the unlock bullet condition models.
        /// </summary>
        /// <returns>The unlock bullet condition models.</returns>
        /// <param name="fileName">File name.</param>
        public static IEnumerable<CNBBulletConditionModel> GetUnlockBulletConditionModels(string fileName)
        {
            // Bullet rows carry only ID, Order and Name, so any other column in the file is
            // ignored.
            List<CNBBulletConditionModel> resultList = new List<CNBBulletConditionModel>();

            var loader = new CSVLoader();
            var table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in table.Records)
            {

                CNBBulletConditionModel item = new CNBBulletConditionModel();
                foreach (var header in table.Headers)
                {
                    if (string.Equals(header, "ID"))
                    {
                        item.ID = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Order"))
                    {
                        item.Order = System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Name"))
                    {
                        item.Name = record.GetField(header);
                    }
                }
                resultList.Add(item);
            }
            return resultList;
        }
    }
}
