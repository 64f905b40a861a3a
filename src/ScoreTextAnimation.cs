using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pooled floating score text: rises 2 units and fades out over a second, then is free to be
/// reused.
/// </summary>
public class ScoreTextAnimation : MonoBehaviour
{
    public bool isFree = true;

    public void startMove()
    {
        isFree = false;
        Material textMaterial = GetComponent<MeshRenderer>().material;
        textMaterial.color = new Color(textMaterial.color.r, textMaterial.color.g, textMaterial.color.b, 1);
        transform.DOMoveY(transform.position.y + 2, 1);
        textMaterial.DOFade(0, 1).OnComplete(() => isFree = true);
    }
}
