using System.Collections;
using UnityEngine;

/// <summary>
/// Hit-pauses and slowdowns. It sits on the GameManager prefab, so it lives as long as the
/// GameManager does.
/// </summary>
public class TimeMaster : MonoBehaviour
{
    public static TimeMaster instance;

    private Coroutine slowTime;

    private void Awake()
    {
        // The first one is kept; a later copy goes away with its GameManager object.
        if (instance == null)
        {
            instance = this;
        }
    }

    public void SlowTimeFor(float duration, float scale)
    {
        // A new slowdown replaces a running one, so the older one cannot reset time early.
        if (slowTime != null)
        {
            StopCoroutine(slowTime);
        }
        slowTime = StartCoroutine(SlowTime(duration, scale));
    }

    private IEnumerator SlowTime(float duration, float scale)
    {
        Time.timeScale = scale;
        // Real seconds, since a scaled wait never ends at a scale of 0.
        yield return new WaitForSecondsRealtime(duration);
        Time.timeScale = 1;
        slowTime = null;
    }
}
