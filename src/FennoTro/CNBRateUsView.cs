/*
 * Rate-us popup whose close button calls Dismiss.
 */
using UnityEngine;
using UnityEngine.UI;
namespace FennoTro
{
    public class CNBRateUsView :  CNBWindowBase
    {
        [SerializeField]
        Button close;
        void Awake()
        {
            OnAwake();
            close.onClick.AddListener(Dismiss);
        }
        void OnEnable()
        {
            // OnStart runs on every enable, so showing the object again repeats it.
            OnStart();
        }
    }
}
