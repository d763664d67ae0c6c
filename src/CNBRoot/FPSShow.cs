/*
 * Shows frames per second in a UI Text: Update counts frames and, once more than 0.5 s of real
 * time has passed, divides the count by the elapsed seconds and restarts the count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CNBRoot {
    public class FPSShow : MonoBehaviour {
        private double lastInterval;
        private int frames = 0; //上次统计时的帧数
        private float fps = 0; //当前的FPS
        private float updateInterval = 0.5f;//多久记录一次fps
        void Start() {
            lastInterval = Time.realtimeSinceStartup;//从游戏开始到现在运行的总秒数
            frames = 0;
        }
        void Update() {
            ++frames;
            float timeNow = Time.realtimeSinceStartup;
            if (timeNow > lastInterval + updateInterval) {
                // E.g. 31 frames over 0.52 s gives about 59.6.
                fps = (float)(frames / (timeNow - lastInterval));
                frames = 0;
                lastInterval = timeNow;
            }
        }
        void OnGUI() {
            GetComponent<Text>().text = "FPS: " + fps.ToString("F"); ;//把当前FPS显示到一个文本成员上
        }
    }
}
