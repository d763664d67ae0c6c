/*
 * Shows a loading bar that creeps toward the progress value posted in notifications and loads the
 * CNB_Main scene once the bar is full. Awake registers the observer and looks up child objects by
 * name. OnDestroy removes the observer, and Start sizes the background to cover the canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalleZa;
using UnityEngine.SceneManagement;

namespace FennoTro
{
public class CNBLoadingViewNotificationConst {
    /// <summary>
    /// Key in the notification Hashtable. Its value must be a boxed float, or the cast in
    /// OnLoadingProgressChange throws.
    /// </summary>
    public const string Progress = "progress";
}

public class CNBLoadingView : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects; 
        private RectTransform _canvas;
        
        //填充条
        private RectTransform process;
        //背面底图
        private RectTransform background;
        //填充条指针
        private Transform processUp;
        
        private float time;
        private float targetProgress;
        /// <summary>
        /// The bar starts at 10% before any notification arrives.
        /// </summary>
        private float currentProgress = 0.1f;
        private void Awake()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, "OnLoadingProgressChange");
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            process = _allObjects["Process"].GetComponent<RectTransform>();
            processUp = _allObjects["ProcessUp"].transform;
            background = _allObjects["Loading"].GetComponent<RectTransform>();
            _canvas = GetComponent<RectTransform>();
        }

        private void Start()
        {
            SetLoadingImgSize();
        }

        void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnLoadingProgressChange");
        }

        public void OnLoadingProgressChange(NotificationCenter.Notification notification)
        {
            Hashtable data = notification.data;

            if (data != null && data.ContainsKey(CNBLoadingViewNotificationConst.Progress))
            {
                 targetProgress = ((float)data[CNBLoadingViewNotificationConst.Progress]);
                 // Values above 0.9 snap to 1. That is the only way the bar reaches full and the
                 // scene loads.
                 if (targetProgress > 0.9f)
                 {
                     targetProgress = 1.0f;
                 }
            }
        }

        //动画结束并且加载完游戏场景则跳转到游戏场景
        private void StartMainSence()
        {
            SceneManager.LoadScene("CNB_Main");
        }
        
        // Update is called once per frame
        void Update()
        {

            if (currentProgress < targetProgress)
            {
                // Moves 0.01 per frame, so the speed depends on frame rate: going from 0.1 to 1.0
                // takes about 90 frames.
                currentProgress += 0.01f;
                if (currentProgress >= 1.0f)
                {
                    currentProgress = 1.0f;
                }
                
                float processLength = currentProgress * 846;
                process.sizeDelta = new Vector2(processLength, 56);
                // The exact comparison holds because currentProgress is clamped to 1.0 just above.
                if (currentProgress == 1)
                {
                    StartMainSence();
                }
                
            }
            
        }
        
         //设置Loading底图尺寸
        private void SetLoadingImgSize()
        {
            Vector2 realSize = new Vector2();
            Vector2 imageSize = new Vector2(1080, 1920);
            Vector2 canvasSize = _canvas.sizeDelta;
            // Cover fit for a 1080×1920 image. On a 1080×2340 canvas, the canvas ratio is the
            // taller one, so height becomes 2340 and width 1080×2340/1920 = 1316.25.
            if (((imageSize.y / imageSize.x) > (canvasSize.y / canvasSize.x)))
            {
                realSize.x = canvasSize.x;
                realSize.y = imageSize.y * (realSize.x / imageSize.x);
            }
            else
            {
                realSize.y = canvasSize.y;
                realSize.x = imageSize.x * (realSize.y / imageSize.y);
            }
            background.sizeDelta = realSize;
            
        }
    }
}
