/*
 * CNBMapController passes MapView to WindowManager to open and close the map.
 */
namespace FennoTroMap
{
    //预制体路径
    public class CNBMapViewConst
    {
        public const string MapItem = "Map/CNBMapItem";
        public const string MapView = "Map/CNBMapView";
    }
}
