using UnityEngine;

/// <summary>
/// Component referenced by Items and Sets for asynchronous loading. Nothing calls it yet.
/// </summary>
public class AsyncLoading : MonoBehaviour
{
}
