/*
 * Puts its object on the border layer at Awake; BorderType records which edge it is.
 */
using UnityEngine;

namespace BelmeRix
{
    public class CNBBorder : BelmeRixBaseObject
    {
        public CNBBorderType BorderType;

        private void Awake()
        {
            gameObject.layer = BelmeRixController.CNBBorderLayer;
        }
    }
}
