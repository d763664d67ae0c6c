/*
 * One row of the upgrade table: a level, its property value and its level-up cost, as filled by
 * CNBPropertyModelManager.
 */
using UnityEngine;
namespace BelmeRix
{
    /// <summary>
    /// 炮台升级属性数据
    /// </summary>
    public class CNBUpgradePropertyModel
    {
        public int Level;
        public float Property;
        public int Cost;
    }
}
