/*
 * Reads the spin content item table from CSV and turns each record into a CNBMapContentModel,
 * returned sorted by Order. Each field is matched to a table header by exact name. Unknown columns
 * are ignored, and a missing column leaves its field at the default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using CNBData;
using static CNBData.CNBSpinDataManager;

namespace FennoTroMap
{
    public class CNBMapContentModel
    {
        public int ID;
        public int Order;
        public SpinContentType ContentType;
        public float Count;
        public string ContentDesc;
        public float WeightNormal;
        public float WeightSpecial;

        /// <summary>
        /// Builds a new list on every call. Enum.Parse throws if a ContentType cell is not a
        /// SpinContentType name, and float.Parse throws on a cell that is not numeric.
        /// </summary>
        public static List<CNBMapContentModel> GetMapContentConfig()
        {
            string itemConfigCsvPath = "Spin/CNBSpinContentItemConfig";

            // construct config
            List<CNBMapContentModel> itemConfig = new List<CNBMapContentModel>();
            CSVLoader ldr = new CSVLoader();
            // The full resource path is CSVTable/Spin/CNBSpinContentItemConfig.
            CSVTable tbl = ldr.LoadCSV("CSVTable/" + itemConfigCsvPath);
            foreach (var record in tbl.Records)
            {
                CNBMapContentModel curConfigItem = new CNBMapContentModel();
                foreach (string key in tbl.Headers)
                {
                    if (string.Equals(key, "ID"))
                    {
                        // Convert.ToInt32 parses with the current culture and throws on text that
                        // is not an integer.
                        curConfigItem.ID = Convert.ToInt32(record.GetField(key));
                    }
                    else if (string.Equals(key, "Order"))
                    {
                        curConfigItem.Order = Convert.ToInt32(record.GetField(key));
                    }
                    else if (string.Equals(key, "ContentType"))
                    {
                        curConfigItem.ContentType =
                            (SpinContentType)Enum.Parse(typeof(SpinContentType), record.GetField(key));
                    }
                    else if (string.Equals(key, "Count"))
                    {
                        // float.Parse uses the invariant culture, so a decimal point is read
                        // the same regardless of device locale.
                        curConfigItem.Count = float.Parse(record.GetField(key), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(key, "ContentDesc"))
                    {
                        curConfigItem.ContentDesc = record.GetField(key);
                    }
                    else if(string.Equals(key, "WeightNormal"))
                    {
                        curConfigItem.WeightNormal = float.Parse(record.GetField(key), CultureInfo.InvariantCulture);
                    }
                    else if(string.Equals(key, "WeightSpecial"))
                    {
                        curConfigItem.WeightSpecial = float.Parse(record.GetField(key), CultureInfo.InvariantCulture);
                    }
                }

                itemConfig.Add(curConfigItem);
            }

            // Subtracting the orders sorts them in ascending order: orders 3 and 1 give 2, so the
            // item with Order 1 comes first.
            itemConfig.Sort((CNBMapContentModel a, CNBMapContentModel b) => a.Order - b.Order);
            return itemConfig;
        }
    }
}
