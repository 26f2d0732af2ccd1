/*
 * Pulls the coin toward a target for about 0.42 seconds (0.25 at 0.6 per second), then destroys
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Coin : MonoBehaviour
{

    private void Awake()
    {
    }

    public IEnumerator Attract(Transform tr)
    {
        float i = 0;

        while (i < 0.25f)
        {
            // If the target is gone, the coroutine stops and the coin stays where it is.
            if (tr == null)
                yield break;

            transform.position = Vector3.Lerp(transform.position, tr.position, i);

            yield return 0;
            i += Time.deltaTime * 0.6f;
        }

        Destroy(this.gameObject);
    }
}
