/*
 * Holds an ordered queue of Transaction objects and moves it to and from JSON under the
 * transactionQueue key. Each element goes through Transaction's own DeserializeJson and
 * SerializeJson.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class TransactionContainer : RequestDecoder<TransactionContainer> {

    /// <summary>
    /// Starts as an empty list, so a new container, or one parsed from JSON without the key,
    /// reports a count of 0 instead of failing.
    /// </summary>
    public List<Transaction> transactionQueue = new List<Transaction>();

    public TransactionContainer() { }

    public static TransactionContainer Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static TransactionContainer DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        TransactionContainer result = new TransactionContainer();
        JSONArray transactionQueueArray = source.GetArray("transactionQueue");
        if (transactionQueueArray != null)
        {
            // Replaces the initial list only when the array exists; elements are appended in array
            // order.
            result.transactionQueue = new List<Transaction>();
            foreach (JSONValue element in transactionQueueArray)
            {
                Transaction transaction = Transaction.DeserializeJson(element.Obj)  ;
                result.transactionQueue.Add(transaction);
            }
        }
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        if (transactionQueue != null)
        {
            JSONArray transactionQueueArray = new JSONArray();
            foreach (Transaction transaction in transactionQueue)
            {
                transactionQueueArray.Add(transaction.SerializeJson()); 
            }
            result.Add("transactionQueue", transactionQueueArray); 
        }
        return result;
    }

    public int GetUnreportedTransactionsCount()
    {
        // Counts every queued transaction. Nothing in this class removes entries, so the count
        // changes only when callers edit the list.
        return transactionQueue.Count;
    }
}
