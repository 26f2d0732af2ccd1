using UnityEngine;
using DG.Tweening;
public class LoopScale : MonoBehaviour {
    [SerializeField]
    Vector3 scale;
    [SerializeField]
    float time,delay;
    [SerializeField]
    Ease _ease;
    /// <summary>
    /// Kills any old tween and goes back to the rest scale before starting a new one, so
    /// re-enabling restarts one loop from the rest scale.
    /// </summary>
    void OnEnable () {
        transform.DOKill(true);
        transform.localScale = Vector3.one;
        // The scale loops forever between its current scale and one plus the offset, time seconds
        // each way.
        transform.DOScale(Vector3.one + scale,time).SetDelay(delay).SetLoops(-1, LoopType.Yoyo).SetEase(_ease);
    }	
}
