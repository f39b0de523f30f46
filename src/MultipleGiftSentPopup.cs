/*
 * Notice for gifts sent to several friends; it adds nothing to IngamePopup.
 */
using UnityEngine;

public class MultipleGiftSentPopup : IngamePopup {
}
