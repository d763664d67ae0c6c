/*
 * Singleton that opens and closes the map view through WindowManager and keeps its CNBMapView so
 * the view can be slid in and out.
 */
namespace FennoTroMap
{
    public class CNBMapController : Singleton<CNBMapController>
    {
        private CNBMapView _mapView;
        
        public void LoadMapView()
        {
            _mapView = WindowManager.ShowView(CNBMapViewConst.MapView, WindowManager.NormalWindowDistance).GetComponent<CNBMapView>();
        }

        public void DestroyMapView()
        {
            WindowManager.CloseView(CNBMapViewConst.MapView);
        }

        public void ShowMapView()
        {
            // Showing and hiding do nothing until LoadMapView has run.
            if (_mapView != null)
            {
                _mapView.Show();
            }
        }

        public void HidemapView()
        {
            if (_mapView != null)
            {
                _mapView.Hide();
            }
        }
    }
}
