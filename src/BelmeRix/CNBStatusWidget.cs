/*
 * HUD badge for one timed bonus: double coins, double fire speed or magnet force. Init picks the
 * icon, shows the remaining seconds and subscribes to the bonus manager's finish and
 * remaining-time events, which OnDestroy removes. Time updates for the matching type refresh the
 * mm:ss text, which turns red at five seconds or fewer. The finish event for its type removes the
 * type from the saved list and destroys the badge.
 */
using System.Collections.Generic;
using CNBData;
using ZalleZa;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
public class CNBStatusWidget : MonoBehaviour
{
    private Image icon;
    [SerializeField]private Text timeText;
    private CountDownUtil countDownController;

    private CNBTimeLimitAdditionFunctionManager.DoubleFunctionType curType;
    private bool hasDestory;


    private string redColor = "#ff4f4fFF";
    private int remindTime = -1;
    public void Init(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
    {
        InitSpinRewardIcon(type, time);

        MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
        MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionRemainTimeChange += OnAdditionFunctionRemainTimeChange;
    }

	public void InitSpinRewardIcon(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
    {
        // The icon is the Image on this same object.
        icon = GetComponent<Image>();
        
        curType = type;
        switch (type)
        {
            case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins:
                icon.sprite = CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_double_coins");
                break;
            case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed:
                icon.sprite = CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_double_fire_speed");
                break;
            case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce:
                icon.sprite = CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_magnet_force");
                break;
        }

        // -1 marks "no time set yet", which Update uses to skip the red colouring.
        remindTime = (int)time;
        RefreshTime(remindTime);
    }

	void OnDestroy()
    {
		MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
		MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionRemainTimeChange -= OnAdditionFunctionRemainTimeChange;
    }

    public void RefreshTime(long second)
    {
        remindTime = (int)second;
        // Above five seconds the text is reset to white. Update applies the red for five or fewer
        // every frame.
        if(remindTime > 5){
            timeText.color = Color.white;
        }
        
        // Hours are split off but not shown. Example: 3725 s gives hour 1, then 125 s left gives
        // minute 2 and second 5, displayed as "02:05".
        int hour = (int)(second / 3600);
        second = second - hour * 3600;
        int minute = (int)(second / 60);
        second = second - minute * 60;

        if (timeText)
        {
            timeText.text = string.Format("{0:D2}:{1:D2}", minute, second);
        }
    }

    void Update(){
        if(remindTime <= 5 && remindTime != -1){
            timeText.color = ColorUtil.HexToColor(redColor);
        }
    }
    void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
    {
        // hasDestory stops a second finish event from running this again before Destroy takes
        // effect at the end of the frame.
        if (curType == type && !hasDestory)
        {
            if (BelmeRixData.Instance.doubleFunctionTypeList.Contains(type))
            {
                BelmeRixData.Instance.doubleFunctionTypeList.Remove(type);
            }
			hasDestory = true;
            Destroy(gameObject);
        }
    }

    void OnAdditionFunctionRemainTimeChange(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
    {
        if (curType == type)
        {
            RefreshTime(time);
        }
    }
}
}
