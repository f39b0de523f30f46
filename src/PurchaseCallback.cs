/// <summary>
/// Callback signatures for purchase results (item, balance, amount added) and for raw or wrapped
/// request responses.
/// </summary>
public delegate void PurchaseCallback(ItemType type, int balance, int amountAdded);
public delegate void ResponseDataCallback(byte[] responseData);
public delegate void ResponseCallback(WWWRequest request);
