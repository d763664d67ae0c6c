/*
 * Two random picks: one chooses a key in proportion to its weight, the other returns true with a
 * given probability, and both log their roll to the Unity console.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalleZa
{
    public class CNBHitTarggetByWeightUtil
    {
        public static string Grab(Dictionary<string,float> weightDic, string defaultValue)
        {
            if (weightDic == null || weightDic.Count <= 0)
            {
                return defaultValue;
            }
            float total_weight = 0.0f;
            foreach (var kv in weightDic)
            {
                total_weight += kv.Value;
            }
            var random_value = Random.Range(0.0f, total_weight);
            Debug.Log("[DALTALINHitTarggetByWeightUtil] : total -> " + total_weight + "; random -> " + random_value);
            float accumulation_value = 0;
            // Example: weights a=1 and b=3 give a total of 4, and a roll of 2.5 passes a's running
            // sum of 1 and stops at b's 4, so b is returned; dictionary enumeration order decides
            // which key covers which range.
            foreach (var kv in weightDic)
            {
                accumulation_value += kv.Value;

                if (random_value <= accumulation_value)
                {
                    return kv.Key;
                }
            }
            return defaultValue;
        }
        
        public static bool Grab(float probability)
        {
            System.Random r = new System.Random();
            // The roll is one of 0.00 to 0.99 in steps of 0.01, so probability 0.3 succeeds on 30
            // of 100 values, 0 never succeeds and 1 always does.
            var random_value = r.Next(0, 100) * 0.01f;
            Debug.Log("[DALTALINHitTarggetByWeightUtil] : total -> " + probability + "; random -> " + random_value);
            
            return random_value < probability;
            
        }
    }
}
