/*
 * Settings window that toggles the vibrate, sound, music and particle flags on the data manager
 * singleton. It also opens a prefilled feedback email and restores the no-ads purchase from the
 * server. Start first refreshes all four labels from the stored flags, then wires each button.
 * Each toggle flips its flag and reruns the matching refresh method; the sound and music refreshes
 * also set the global volume to 1 or 0. The restore button shows a loading view and reports the
 * server result through it.
 */
using UnityEngine;
using UnityEngine.UI;
using GiftClient;
using GiftUnityNetwork;

namespace FennoTro
{
    public class CNBSettingView : CNBWindowBase
    {
        #region UI

        [SerializeField] private Button back;
        [SerializeField] private Button feedback;
        [SerializeField] private Button remind;
        [SerializeField] private Button restoreBtn;
        [SerializeField] private Button sound;
        [SerializeField] private Button music;
        [SerializeField] private Button gameParticle;
        [SerializeField] private Text virbrateText;
        [SerializeField] private Text soundText;
        [SerializeField] private Text musicText;
        [SerializeField] private Text particleText;

        #endregion

        #region LifeCycle

        void Awake()
        {
            OnAwake();
        }
        // Use this for initialization
        void Start()
        {
            OnStart();
            

            // Labels and global volumes are set from the saved flags before any click, so they are
            // correct when the window opens.
            OnChangeVibrateStatu();
            OnChangeSoundStatu();
            OnChangeMusicStatu();
            OnChangeParticleStatu();

            back.onClick.AddListener(() =>
            {
                Close();
            });

            feedback.onClick.AddListener(()=>
            {
                SendEmail();
            });

            remind.onClick.AddListener(()=>
            {
                Singleton<CNBData.CNBDataMananger>.Instance.VibrateStatu = !Singleton<CNBData.CNBDataMananger>.Instance.VibrateStatu;
                OnChangeVibrateStatu();
            });

            sound.onClick.AddListener(()=>
            {
                Singleton<CNBData.CNBDataMananger>.Instance.SoundStatus = !Singleton<CNBData.CNBDataMananger>.Instance.SoundStatus;
                OnChangeSoundStatu();
            });

            music.onClick.AddListener(()=>
            {
                Singleton<CNBData.CNBDataMananger>.Instance.MusicStatus = !Singleton<CNBData.CNBDataMananger>.Instance.MusicStatus;
                OnChangeMusicStatu();
            });

            gameParticle.onClick.AddListener(()=>
            {
                Singleton<CNBData.CNBDataMananger>.Instance.ShowGameParticle = !Singleton<CNBData.CNBDataMananger>.Instance.ShowGameParticle;
                OnChangeParticleStatu();
            });
            restoreBtn.onClick.AddListener(()=>{            
                // The same loading view instance shows the spinner now and the result message
                // later, in both callbacks.
                CNBInternetLoadingView loading = Singleton<CNBWindow.CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView")
                    .GetComponent<CNBInternetLoadingView>();
                loading.GetComponent<CNBInternetLoadingView>().ShowLoading();
                GiftClient.Client.GetUserData((GiftClient.GetUserDataAPIOutput onSuccess)=>{
                    // Only a non-null response with is_Purchase_NoAds set turns on isNoAds; any
                    // other success reports that nothing was restored.
                    if (onSuccess!= null && onSuccess.is_Purchase_NoAds )
                    {
                        Singleton<CNBData.CNBDataMananger>.Instance.isNoAds = true;
                        loading.GetComponent<CNBInternetLoadingView>().Init("CONGRATULATION!","Your purchases are restored.");
                    }
                    else
                    {
                        loading.GetComponent<CNBInternetLoadingView>().Init("NOTICE!","No purchase restored.");
                    }
                    loading.GetComponent<CNBInternetLoadingView>().OpenTip();
                },onFail => {
                    // Failure code 601 is reported like a successful call with no purchase; every
                    // other code shows a generic failure.
                    if (onFail.code == 601 )
                    {
                        loading.GetComponent<CNBInternetLoadingView>().Init("NOTICE!","No purchase restored.");
                    }
                    else
                    {
                        loading.GetComponent<CNBInternetLoadingView>().Init("OOPS!","Restore failed.");
                    }
                    loading.GetComponent<CNBInternetLoadingView>().OpenTip();
                }, true);
            });
        }

        ///override this method if you have to add some destroy action when this window be Destroyed
        protected override void DestroyAction()
        {
            // When this window is destroyed, its entry is also closed in the CNBTopWindow
            // singleton.
            Singleton<CNBWindow.CNBTopWindow>.Instance.CloseView("CNBSettingView");

        }


        #endregion

        #region Action

        private void OnChangeVibrateStatu()
        {
            virbrateText.text = "Vibrate: " + (Singleton<CNBData.CNBDataMananger>.Instance.VibrateStatu == true ? "ON" : "OFF");
        }

        private void OnChangeSoundStatu()
        {
            soundText.text = "Sound: " + (Singleton<CNBData.CNBDataMananger>.Instance.SoundStatus == true ? "ON" : "OFF");
            EazyTools.SoundManager.SoundManager.globalSoundsVolume = Singleton<CNBData.CNBDataMananger>.Instance.SoundStatus == true ? 1 : 0;
        }

        private void OnChangeMusicStatu()
        {
            musicText.text = "Music: " + (Singleton<CNBData.CNBDataMananger>.Instance.MusicStatus == true ? "ON" : "OFF");
            EazyTools.SoundManager.SoundManager.globalMusicVolume = Singleton<CNBData.CNBDataMananger>.Instance.MusicStatus == true ? 1 : 0;
        }

        private void OnChangeParticleStatu()
        {
            particleText.text = "Particle: " + (Singleton<CNBData.CNBDataMananger>.Instance.ShowGameParticle == true ? "ON" : "OFF");
        }



        private void SendEmail(){
            // If RemoteConfig is null the whole chain yields null, and the next line falls back to
            // the built-in address.
            string email = Singleton<GiftConfigCache>.Instance.RemoteConfig?.misc_config.feedback_email;
            email = email == null ?  "feedback@mail.example" : email;
            // Product name and version are joined with no separator before escaping, e.g.
            // "Feedback for MyGame1.2".
            string subject = MyEscapeURL("Feedback for " + Application.productName + Application.version);
            string body = EmailBody();
            // Subject and body are escaped already; the address is inserted as it is.
            Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
        }
        
        private string EmailBody(){
            // An empty user_id is reported as "Anonymous".
            string user_id = Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id.Length > 0 ? Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id : "Anonymous";
            string deviceModel = SystemInfo.deviceModel;
            // deviceName holds the operating system string, which is printed on the "Os version"
            // line.
            string deviceName = SystemInfo.operatingSystem;
            // Printed as width*height, e.g. 1080*1920.
            var width = Screen.currentResolution.width;
            var height= Screen.currentResolution.height;
            return MyEscapeURL("Please write your own message here.\n\n\n\n\n" +
                                    "User ID: " + user_id + "\n" + 
                                    "Os version: " + deviceName + "\n" +
                                    "Device Model: " + deviceModel + "\n" + 
                                    "Device Resolution: " + width.ToString() + "*" + height.ToString());
        }
        private string MyEscapeURL (string url){
            return WWW.EscapeURL(url).Replace("+","%20");
        }



        #endregion
    }


}
