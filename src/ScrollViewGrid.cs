using UnityEngine;

/// <summary>
/// Sits on a list's ScrollRect. The lists turn it off while they fill and on again once a screen
/// of items exists.
/// </summary>
public class ScrollViewGrid : MonoBehaviour
{
}
