/*
 * Prompt shown when no friend was chosen; it adds nothing to IngamePopup.
 */
using UnityEngine;

public class PickAFriendPopup : IngamePopup {
}
