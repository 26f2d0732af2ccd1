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
    /// Completes any old tween before starting a new one, so re-enabling does not stack scale
    /// loops.
    /// </summary>
    void OnEnable () {
        transform.DOKill(true);
        // The scale loops forever between its current scale and one plus the offset, one second
        // each way.
        transform.DOScale(Vector3.one + scale,1).SetDelay(delay).SetLoops(-1, LoopType.Yoyo).SetEase(_ease);
    }	
}
