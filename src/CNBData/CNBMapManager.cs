/*
 * Holds the current stage number and a per-stage item count that defaults to 10.
 */
namespace CNBData
{
    using UnityEngine;

    public class CNBMapManager : MonoSingleton<CNBMapManager>
    {
        public int CurStage;
        public int StageItems = 10;
    }
}
