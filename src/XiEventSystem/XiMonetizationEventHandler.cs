/*
 * Tracks in-app monetization events and posts them as one batch. Each Track method fills a fresh
 * XiMonetizationEventModel with only the fields of its kind and hands it to the
 * XiEventsSendController made in the constructor. The controller calls the nested sender with the
 * batch text. The sender encrypts that text, posts it through XiEventRequest, and reports true or
 * false back through the result callback. Interval setting, backgrounding and explicit submission
 * are passed straight on to the same controller.
 */
namespace XiEventSystem
{
    /// <summary>
    /// One record type serves both event kinds: ad events leave the product, price and receipt
    /// fields unset, and purchase events leave the ad fields unset, so price stays 0 for ads.
    /// </summary>
    [System.Serializable]
    public class XiMonetizationEventModel : XiEventModel
    {
        public string ad_platform;
        public string placement_key;
        public string placement_id;
        public string scenario;
        public string product_id;
        public string product_name;
        public double price;
        public string currency_code;
        public string receipt;
    }

    [System.Serializable]
    class XiMonetizationEventInput : XiEventApiInput
    {
        /// <summary>
        /// Holds the encrypted Base64 batch; ToString returns it, which is what XiEventRequest
        /// sends as the raw body.
        /// </summary>
        public string data;

        public override string ToString()
        {
            return data;
        }
    }

    [System.Serializable]
    class XiMonetizationEventOperation : XiEventApiOperation
    {
        public XiMonetizationEventOperation()
        {
            method = XiEventNetworkConst.POST;
            // Appended to the server base URL by XiEventRequest.
            route = "/in-app-monetization";
        }
    }

    /// <summary>
    /// Decoded from the answer as TOut, but the sender never reads status or msg.
    /// </summary>
    [System.Serializable]
    class XiMonetizationEventOutput
    {
        public int status;
        public string msg;
    }

    /// <summary>
    /// Queues launch, ad and purchase events through its own send controller. A batch is sent at 4
    /// records by default, and on every scheduler pass.
    /// </summary>
    public class XiMonetizationEventHandler
    {
        /// <summary>
        /// Copied into the controller in the constructor; ConfigSendingInterval later changes both
        /// together.
        /// </summary>
        private int Events_Sending_Trigger_Count = 4;

        private XiEventsSendController<XiMonetizationEventModel> mSenderController;

        public XiMonetizationEventHandler()
        {
            mSenderController = new XiEventsSendController<XiMonetizationEventModel>(new XiMonetizationEventSender());
            mSenderController.EventSendingTriggerCount = Events_Sending_Trigger_Count;
        }

        /// <summary>
        /// Despite its name, interval is a record count: it becomes the controller's
        /// EventSendingTriggerCount, so passing 10 means a batch at 10 records.
        /// </summary>
        public void ConfigSendingInterval(int interval)
        {
            Events_Sending_Trigger_Count = interval;
            mSenderController.EventSendingTriggerCount = interval;
        }

        public void AppEnterBackground()
        {
            mSenderController.HandleAppEnterBackground();
        }

        public void SubmitRecords()
        {
            // Asks the controller to send the records it holds now rather than waiting for the
            // trigger count.
            mSenderController.SendCurrentEvents(false);
        }

        public void TrackAppSessionLaunchEvent()
        {
            // Session and first-launch records carry only event_name.
            mAddNewRecord(new XiMonetizationEventModel { event_name = XiMonetizationEventEnum.launch.ToString() });
        }

        public void TrackAppFirstLaunchEvent()
        {
            mAddNewRecord(new XiMonetizationEventModel { event_name = XiMonetizationEventEnum.first_launch.ToString() });
        }

        /// <summary>
        /// Event and platform names are the enum member names, so ad_click on admob is stored as
        /// "ad_click" and "admob"; scenario stays null unless given.
        /// </summary>
        public void TrackAdEvent(XiMonetizationEventEnum adEvent, XiEventAdPlatformEnum adPlatform, string placementKey, string placementId, string scenario = null)
        {
            var model = new XiMonetizationEventModel();
            model.event_name = adEvent.ToString();
            model.ad_platform = adPlatform.ToString();
            model.placement_key = placementKey;
            model.placement_id = placementId;
            model.scenario = scenario;
            mAddNewRecord(model);
        }

        /// <summary>
        /// Any member of the enum is accepted here, not only Purchase or Spend; the receipt and
        /// currency code are stored as given.
        /// </summary>
        public void TrackPurchaseEvent(XiMonetizationEventEnum purchaseEvent, string productName, string productId, double price, string currencyCode, string receipt)
        {
            var model = new XiMonetizationEventModel();
            model.event_name = purchaseEvent.ToString();
            model.product_name = productName;
            model.product_id = productId;
            model.price = price;
            model.currency_code = currencyCode;
            model.receipt = receipt;
            mAddNewRecord(model);
        }

        void mAddNewRecord(XiMonetizationEventModel record)
        {
            mSenderController.AddNewRecord(record);
        }

        /// <summary>
        /// Posts an encrypted batch to /in-app-monetization. Any answer counts as success; an error
        /// makes the controller requeue the batch.
        /// </summary>
        public class XiMonetizationEventSender : XiEventsSendController<XiMonetizationEventModel>.XiEventsSender
        {
            public void SendEventsData(string eventsData, System.Action<bool> resultHandler)
            {
                // A null or empty batch is reported as sent without any network call.
                if (string.IsNullOrEmpty(eventsData))
                {
                    if (resultHandler != null)
                        resultHandler(true);
                    return;
                }

                var requester = new XiEventRequest<XiMonetizationEventOperation, XiMonetizationEventInput, XiMonetizationEventOutput>();
                requester.API.input.data = SimpleEncryption.EncryptString(eventsData);
                requester.Request((output) =>
                {
                    if (resultHandler != null)
                        resultHandler(true);
                }, (error) =>
                {
                    // The NetworkError and its status code are dropped; the controller learns only
                    // false.
                    if (resultHandler != null)
                        resultHandler(false);
                });
            }
        }
    }
}
