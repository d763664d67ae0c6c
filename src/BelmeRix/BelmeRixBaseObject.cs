/*
 * Base component whose GameObjectType field lets collision handlers tell what kind of object they
 * hit.
 */
using UnityEngine;

namespace BelmeRix {
    public class BelmeRixBaseObject : MonoBehaviour {
        public BelmeRixObjectType GameObjectType;
    }
}
