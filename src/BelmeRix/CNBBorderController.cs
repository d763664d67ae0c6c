/*
 * Turns the objects named Left, Top, Right and Bottom into CNBBorder components at Awake, tagging
 * each as a border with its matching edge. Bricks later recognise the Bottom edge by its
 * BorderType when they bounce.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace BelmeRix
{
    public class CNBBorderController : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;

        private CNBBorder Left;
        private CNBBorder Top;
        private CNBBorder Right;
        private CNBBorder Bottom;
        private void Awake()
        {
            // The map is keyed by object name, so each lookup below throws KeyNotFoundException if
            // that name is absent.
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

            Left = _allObjects["Left"].AddComponent<CNBBorder>();
            Left.GameObjectType = BelmeRixObjectType.Border;
            Left.BorderType = CNBBorderType.Left;
            
            Top = _allObjects["Top"].AddComponent<CNBBorder>();
            Top.GameObjectType = BelmeRixObjectType.Border;
            Top.BorderType = CNBBorderType.Top;
            
            Right = _allObjects["Right"].AddComponent<CNBBorder>();
            Right.GameObjectType = BelmeRixObjectType.Border;
            Right.BorderType = CNBBorderType.Right;
            
            Bottom = _allObjects["Bottom"].AddComponent<CNBBorder>();
            Bottom.GameObjectType = BelmeRixObjectType.Border;
            Bottom.BorderType = CNBBorderType.Bottom;
        }
    }
}
