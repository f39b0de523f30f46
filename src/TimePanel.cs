/*
 * Sync has an empty body, so calling it changes nothing.
 */
using UnityEngine;

public class TimePanel : MonoBehaviour
{
	public void Sync()
	{
	}
}
