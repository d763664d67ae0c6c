/*
 * Handler signature for named notifications; the parameter dictionary defaults to null.
 */
using System.Collections.Generic;

public delegate void GiftReceiveNotificationHandler(string notificationName, Dictionary<string, object> parameter = null);
