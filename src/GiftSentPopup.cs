/*
 * Gift-sent notice that adds no behaviour to IngamePopup.
 */
using UnityEngine;

public class GiftSentPopup : IngamePopup {
}
