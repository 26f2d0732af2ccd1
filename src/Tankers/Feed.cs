/*
 * Pickup item whose sprite can be set and that is pulled into a collecting tank for about 0.42
 * seconds before it destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Tankers
{
    public class Feed : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _renderer;

        private void Awake()
        {

        }

        public IEnumerator Attract(Transform tr)
        {
            float i = 0;

            while (i < 0.25f)
            {
                // If the target is destroyed during the pull, the coroutine ends and the pickup
                // stays where it is.
                if (tr == null)
                    yield break;

                transform.position = Vector3.Lerp(transform.position, tr.position, i);

                yield return 0;
                i += Time.deltaTime * 0.6f;
            }

            Destroy(this.gameObject);
        }

        public void SetSkin(Sprite sprite)
        {
            _renderer.sprite = sprite;
        }

    }
}
