/*
 * Spins a UI element endlessly around Y with a linear DOTween rotation, pausing while disabled and
 * resuming when enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIRotate : MonoBehaviour
{
    public float speed = 0.6f;
    public Image image;
    public enum DirectionEnum { left, right }
    public DirectionEnum direction;
    Tweener tween;
    void Start ()
    {
         image = gameObject.GetComponent<Image>();
         // left (0) turns +359.999 degrees and right turns the negative amount; speed is seconds
         // per turn, and FastBeyond360 keeps the full turn.
         tween = transform.DOLocalRotate(new Vector3(0, 359.999f * ( (int)direction == 0 ? 1 : -1), 0), speed, RotateMode.FastBeyond360).SetEase(Ease.Linear);
         // -1 loops forever; Incremental continues each cycle from where the last ended instead of
         // snapping back.
         tween.SetLoops(-1, LoopType.Incremental);

    }

 
    private void OnEnable()
    {
        tween.Play();
    }
    private void OnDisable()
    {
        tween.Pause();
    }
}
