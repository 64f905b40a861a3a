/*
 * Drives a two-door UI transition. A singleton measures the left door's width and starts with both
 * doors slid apart, and the doors can then be opened or closed instantly or through a coroutine
 * that blocks clicks on the parent Image while it runs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneTransection : MonoBehaviour
{
    public static SceneTransection Instance;
    public Image partsParent;
    public RectTransform leftDoor, RightDoor;
    public GameObject doorCenter;
    /// <summary>
    /// doorWidth is captured once in Init from the left door; the open positions are minus and plus
    /// this value for the left and right door.
    /// </summary>
    private float openAnimTime = 0.5f, closeAnimTime = 1f, doorWidth;
    private bool isAnimateInProcess;

    void Awake()
    {
        if (Instance == null) { Instance = this; Init(); }
        else { Destroy(gameObject); }
    }
    
    void Init()
    {
        doorWidth = leftDoor.sizeDelta.x;
        OpenDoorsInstantly();
    }

    // This Function animates door when open or Close
    public IEnumerator AnimateDoors(bool isOpen)
    {
        // Must run through StartCoroutine. raycastTarget stays true for the whole animation, so
        // the Image takes clicks until the doors finish.
        partsParent.raycastTarget = true;
        isAnimateInProcess = true;

        if (isOpen)
        {
            leftDoor.DOAnchorPosX(-doorWidth, openAnimTime).SetEase(Ease.Linear);
            RightDoor.DOAnchorPosX(doorWidth, openAnimTime).SetEase(Ease.Linear);
            doorCenter.transform.DORotate(new Vector3(0, 0, 360), openAnimTime, RotateMode.LocalAxisAdd).SetEase(Ease.Linear);

            yield return new WaitForSeconds(openAnimTime);

            partsParent.raycastTarget = false;
        }
        else
        {
            // Closing takes closeAnimTime in two steps. First a linear third (about 0.33 s) brings
            // each door to 2% of the width from center, for example 8 units for a 400-wide door.
            // Then a bouncing two thirds (about 0.67 s) brings it to exactly 0 while the center
            // turns a further -45 degrees.
            leftDoor.DOAnchorPosX(-doorWidth * 0.02f, closeAnimTime / 3).SetEase(Ease.Linear);
            RightDoor.DOAnchorPosX(doorWidth * 0.02f, closeAnimTime / 3).SetEase(Ease.Linear);
            doorCenter.transform.DORotate(new Vector3(0, 0, -360), closeAnimTime / 3, RotateMode.LocalAxisAdd).SetEase(Ease.Linear);

            yield return new WaitForSeconds(closeAnimTime / 3);

            leftDoor.DOAnchorPosX(0, 2 * closeAnimTime / 3).SetEase(Ease.OutBounce);
            RightDoor.DOAnchorPosX(0, 2 * closeAnimTime / 3).SetEase(Ease.OutBounce);
            doorCenter.transform.DORotate(new Vector3(0, 0, -45), 2 * closeAnimTime / 3, RotateMode.LocalAxisAdd).SetEase(Ease.OutBounce);

            yield return new WaitForSeconds(2 * closeAnimTime / 3);

            partsParent.raycastTarget = false;
        }

        isAnimateInProcess = false;
    }
    // This function instantly Open the Doors
    public void OpenDoorsInstantly()
    {
        partsParent.raycastTarget = false;
        leftDoor.anchoredPosition = new Vector2(-doorWidth, 0);
        RightDoor.anchoredPosition = new Vector2(doorWidth, 0);
    }

    //This function Instantly Close the Door
    public void CloseDoorInstantly()
    {
        // Unlike OpenDoorsInstantly, this leaves raycastTarget unchanged.
        leftDoor.anchoredPosition = new Vector2(0, 0);
        RightDoor.anchoredPosition = new Vector2(0, 0);
    }
}
