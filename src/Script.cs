using UnityEngine;

/// <summary>
/// The project's base MonoBehaviour.
/// </summary>
public class Script : MonoBehaviour
{
}
