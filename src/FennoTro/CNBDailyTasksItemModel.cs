/*
 * Holds one configured daily task and builds the task list from a CSV table under "CSVTable/".
 * Each record becomes one model. Its fields are filled by exact, case-sensitive header matches, so
 * unknown columns are skipped and missing ones keep default values. The list is returned sorted by
 * Order.
 */
using System.Collections.Generic;
using System.Globalization;
using CNBData;
using UnityEngine;

namespace FennoTro
{
    public class CNBDailyTasksItemModel
    {
        public int Order;
        public DailyTasksType Type;
        public string Description;
        public float Condition;
        public float Reward;


        public static List<CNBDailyTasksItemModel> GetDailyTasksItemConfig(string fileName)
        {
            var list = new List<CNBDailyTasksItemModel>();
            var csvLoader = new CSVLoader();
            var csvTable = csvLoader.LoadCSV("CSVTable/" + fileName);
            foreach (var record in csvTable.Records)
            {
                var dailyTasksItemModel = new CNBDailyTasksItemModel();
                foreach (var header in csvTable.Headers)  //每条记录具体数值
                {
                    if (string.Equals(header,"Order"))
                    {
                         dailyTasksItemModel.Order =  System.Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header,"Type"))
                    {
                         // Enum.Parse is case-sensitive here and throws if the text names no
                         // DailyTasksType member.
                         dailyTasksItemModel.Type =  (DailyTasksType)System.Enum.Parse(typeof(DailyTasksType),record.GetField(header));
                    }
                    else if (string.Equals(header,"Description"))
                    {
                         dailyTasksItemModel.Description = record.GetField(header);
                    }
                    else if (string.Equals(header,"Condition"))
                    {
                        // Invariant culture makes "1.5" parse the same way under any device
                        // locale.
                        dailyTasksItemModel.Condition = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header,"Reward"))
                    {
                        dailyTasksItemModel.Reward = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                }
                list.Add(dailyTasksItemModel);
            }
            // Sorts ascending by Order, so orders 3, 1, 2 become 1, 2, 3.
            list.Sort((a, b) => a.Order - b.Order);

            return list;
        }
        
        
    }
}
