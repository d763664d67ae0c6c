/*
 * Guide overlay for the fire-speed upgrade. Start logs a level-start event named
 * upgrade_fire_speed, then swings the hand between its current x and 150 in 0.2 s each way,
 * forever. It runs on unscaled time, so it keeps moving when Time.timeScale is zero.
 */
using System.Collections.Generic;
using UnityEngine;
using CNBWindow;
using UnityEngine.SceneManagement;
using GiftClient;
using DG.Tweening;

namespace FennoTro
{
    public class CNBUpgradeGuideView : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;

        //pefabs
        private GameObject _guideHand;
        private GameObject _guideOval;


        // Use this for initialization
        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _guideHand = _allObjects["GuideHand"];
            _guideOval = _allObjects["GuideOval"];
        }

        private bool _swipeLeft;
        void Start()
        {
            Singleton<EventLogger>.Instance.OnStartGameLevel("upgrade_fire_speed");

            _guideHand.transform.DOLocalMoveX(150, 0.2f).SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Yoyo)
                .SetUpdate(true)
                .Play();
        }
    }
}
