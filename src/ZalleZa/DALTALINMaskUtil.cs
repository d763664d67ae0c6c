/*
 * Shows and closes a single mask view on window layer 4 through WindowManagerV2.
 */
namespace ZalleZa
{
    public static class CNBMaskUtil
    {
        private const int MaskWindowLayer = 4;

        public static void ShowMask()
        {
            var maskView = WindowManagerV2.GetView("DALTALINMaskView", MaskWindowLayer);
            // Returning when the view already exists keeps repeated ShowMask calls from opening a
            // second mask.
            if (maskView)
            {
                return;
            }
            WindowManagerV2.ShowView("DALTALINMaskView", MaskWindowLayer, true, true, true, 99);
        }

        public static void CloseMask()
        {
            // Passes only the layer, not the view name.
            WindowManagerV2.CloseView(MaskWindowLayer);
        }
    }
}
