using UnityEngine;
//ad_group_id	123456
//ad_group_name	广告组优惠机型A
//ad_id	777
//ad_name	广告TypeA
//adset_id	456
//adset_name	广告创意A
//agency	广告代理
//campaign_id	789
//campaign_name	推广1
//network	Facebook对象
//ntv	Facebook对象
//orig_cost	广告原始花费

public struct AppsFlyerConversionInfo
{
    /// <summary>
    /// Holds conversion attribution as plain strings. Nothing here parses or checks them.
    /// </summary>
    public string UserCategory;                  //用户类型：new：新用户
    public string AFChannel;                     //AppsFlyer回传的，如：Organic、Non-Organic
    public string CampaignID;                    //campaignID
    public string MediaSource;                   //渠道商来源，如：facebook、google
    public string AFSiteId;                      //article来源
}
