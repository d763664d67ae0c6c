/*
 * Guide overlay that points the player at the lucky-spin button. Awake finds its children by name,
 * and SetTarget aims the circular mask at the spin image. Start loops a hand animation and makes a
 * click on the spin button close the guide and open the spin view behind a transition.
 */
using System.Collections.Generic;
using UnityEngine;
using CNBWindow;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

namespace FennoTro
{
    public class CNBSpinGuideView : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        
        //pefabs
        private GameObject _guideHand;
        private GameObject _guideOval;
        private CircleRectMaskController mask;
        
        
        // Use this for initialization

        void Awake()
        {
            // The name lookups throw if GuideHand, GuideOval, Mask or LuckySpin is missing.
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _guideHand = _allObjects["GuideHand"];
            _guideOval = _allObjects["GuideOval"];
            mask = _allObjects["Mask"].GetComponent<CircleRectMaskController>();
            spinContainer = _allObjects["LuckySpin"].GetComponent<Image>();
        }

        public void SetTarget()
        {
            // Awake must run first, because it sets both mask and spinContainer.
            mask.Target = spinContainer;
        }

        private bool _swipeLeft;


        private Image spinContainer;
        void Start()
        {
            CustomEventListener.Get(_allObjects["LuckySpin"]).onClick = (go) =>
            {
                Singleton<CNBTopWindow>.Instance.CloseView("CNBSpinGuideView");
                MonoSingleton<CNBRoot.CNBTransitionMask>.Instance.PlayOnce(() =>
                        {
                            Singleton<CNBNormalWindow>.Instance.ShowView("Spin/CNBSpinView");
                        },null
                );
            };
            _guideOval.transform.localScale=new Vector3(0.3f,0.3f,0.3f);
            // Both x targets are read once, when the sequence is built. The hand moves 80 units
            // right in 1 s, returns in 0.5 s, and repeats forever.
            DOTween.Sequence()
                .Append(_guideHand.transform.DOLocalMoveX(_guideHand.transform.localPosition.x + 80,1.0f))
                .Append(_guideHand.transform.DOLocalMoveX(_guideHand.transform.localPosition.x,0.5f))
                .SetLoops(-1);
        }
    }
}
