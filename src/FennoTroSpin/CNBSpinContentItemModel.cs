/*
 * Holds one prize row of the spin table and loads all rows from a CSV resource into a list sorted
 * by Order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using CNBData;

namespace FennoTroSpin
{
    public class CNBSpinContentItemModel
    {
        public int ID;
        public int Order;
        public CNBSpinDataManager.SpinContentType ContentType;
        public float Count;
        public string ContentDesc;
        public float WeightNormal;
        public float WeightSpecial;


        //加载整个活动配置项
        public static List<CNBSpinContentItemModel> GetSpinContentItemConfig(string fileName)
        {
            List<CNBSpinContentItemModel> itemList = new List<CNBSpinContentItemModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable table = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord record in table.Records)
            {
                CNBSpinContentItemModel model = new CNBSpinContentItemModel();
                // Columns are matched by exact header name. Unknown columns are ignored, and
                // absent ones leave the field at its default, such as 0 or null.
                foreach (string header in table.Headers)
                {
                    if (string.Equals(header, "ID"))
                    {
                        model.ID = Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Order"))
                    {
                        model.Order = Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "ContentType"))
                    {
                        // Enum.Parse throws when the cell holds a name that is not a
                        // SpinContentType member.
                        model.ContentType = (CNBSpinDataManager.SpinContentType)Enum.Parse(typeof(CNBSpinDataManager.SpinContentType),record.GetField(header));
                    }
                    else if (string.Equals(header, "Count"))
                    {
                        // Invariant culture makes "0.5" parse the same way on devices whose locale
                        // uses a decimal comma.
                        model.Count = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "ContentDesc"))
                    {
                        model.ContentDesc = record.GetField(header);
                    }
                    else if (string.Equals(header, "WeightNormal"))
                    {
                        model.WeightNormal = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "WeightSpecial"))
                    {
                        model.WeightSpecial = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                }

                itemList.Add(model);
            }                        
            
            // Sorting by Order makes each list index equal Order - 1 when the orders run 1 to N
            // without gaps, which the holder's fixed-type results rely on. For example, rows with
            // orders 3, 1, 2 end up at indexes 2, 0, 1.
            itemList.Sort((a, b) => a.Order - b.Order);
            return itemList;
        }
    }
}
