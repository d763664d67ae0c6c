/*
 * Turns a store receipt JSON string into a compact JSON record. The constructor keeps the text
 * under "Payload", and ToJson parses that payload's inner "json" fields into SubData and reads its
 * "signature", then serializes this object with both.
 */
using LitJson;
using UnityEngine;

public class SubReceipt
{
    public string data;
    public string signature;


    public SubReceipt(string receipt)
    {
        var receiptData = JsonMapper.ToObject(receipt);
        if (receiptData.Keys.Contains("Payload"))
        {
            data = receiptData["Payload"].ToString();
        }
    }

    public string ToJson()
    {
        var googleData = new SubData();
        var receiptData = JsonMapper.ToObject(data);
        
        // Without a "json" key, data becomes the JSON of a SubData whose fields all keep their
        // defaults.
        if (receiptData.Keys.Contains("json"))
        {
            string jsonStr = receiptData["json"].ToString();
            googleData = JsonMapper.ToObject<SubData>(jsonStr);
        }
        data = JsonMapper.ToJson(googleData);
        if (receiptData.Keys.Contains("signature"))
        {
            signature = receiptData["signature"].ToJson();
        }
        return JsonMapper.ToJson(this);
    }
}

public class SubData
{
    public string orderId;
    public string packageName;
    public string productId;
    public string purchaseToken;
    public int purchaseState;
    public bool autoRenewing;
}
