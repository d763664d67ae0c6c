/*
 * Moves the main screen's background layers and gun carriage between layouts in response to game
 * notifications. It also ties the controller's event registration to this view's lifetime.
 */
using BelmeRix;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class BelmeRixView : MonoBehaviour
    {
        [SerializeField] private Image background;
        [SerializeField] private Image frontBG;
        [SerializeField] private Transform gunCarriage;
        
        /// <summary>
        /// Each registration here is undone in OnDestroy, so any new notification added here must
        /// also be removed there.
        /// </summary>
        private void Start()
        {
            MonoSingleton<BelmeRixController>.Instance.RegisterEvent();
            NotificationCenter.DefaultCenter.AddObserver(this,BelmeRixNotificationConst.OnGameStart);
            NotificationCenter.DefaultCenter.AddObserver(this,BelmeRixNotificationConst.OnBackToMainUI);
            NotificationCenter.DefaultCenter.AddObserver(this,"OnEnterCannonStore");
        }

        private void OnDestroy()
        {
            MonoSingleton<BelmeRixController>.Instance.RemoveEvent();
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnGameStart);
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnBackToMainUI);
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnEnterCannonStore");
        }

        /// <summary>
        /// Animates over 0.2 seconds to positions 80 units below the main menu layout.
        /// </summary>
        void OnGameStart()
        {
            background.gameObject.transform.DOLocalMoveY(10,0.2f);
            frontBG.gameObject.transform.DOLocalMoveY(-770,0.2f);
            gunCarriage.DOLocalMoveY(-600,0.2f);
        }

        /// <summary>
        /// A zero duration snaps everything back to the main menu layout at once.
        /// </summary>
        void OnBackToMainUI()
        {
            background.gameObject.transform.DOLocalMoveY(90,0);
            frontBG.gameObject.transform.DOLocalMoveY(-690,0);
            gunCarriage.DOLocalMoveY(-520,0);
        }
        
        /// <summary>
        /// Raises the background and front layer 150 units above the main menu layout, while the
        /// gun carriage keeps its position.
        /// </summary>
        void OnEnterCannonStore()
        {
            background.gameObject.transform.DOLocalMoveY(240,0);
            frontBG.gameObject.transform.DOLocalMoveY(-540,0);
        }
    }
}
