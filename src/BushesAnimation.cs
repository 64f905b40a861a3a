/*
 * Gives a bush an endless squash-and-stretch loop. A random start delay of 0.2–0.75 s keeps
 * neighbouring bushes out of step.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BushesAnimation : MonoBehaviour {
	public Sequence animSeq;
	Tween firstTween;
	Vector3 startingScale;
	float scaleFactor = 0.05f;
	float time = 3;
	// Use this for initialization
	void Start () {
		startingScale = transform.localScale;
		StartCoroutine(Animate());
	}

	IEnumerator Animate(){
		yield return new WaitForSeconds(Random.Range(0.2f,0.75f));
		// With time at 3, this picks a period between 2.7 and 3.3 s. The opening tween takes half
		// of that period.
		time = Random.Range(time - time/10, time + time/10);
		// The squashed pose scales x and z by 1.05 and y by 0.95. The stretched pose reverses
		// these factors.
		firstTween = transform.DOScale(new Vector3(startingScale.x * (1 + scaleFactor*1), startingScale.y*(1 - scaleFactor*1), startingScale.z*(1 + scaleFactor*1)), time/2);
		yield return firstTween.WaitForCompletion();
		animSeq = DOTween.Sequence();
		animSeq.Append(transform.DOScale(new Vector3(startingScale.x * (1 - scaleFactor*1), startingScale.y*(1 + scaleFactor*1), startingScale.z*(1 - scaleFactor*1)), time).SetEase(Ease.InOutCubic));
		animSeq.Append(transform.DOScale(new Vector3(startingScale.x * (1 + scaleFactor*1), startingScale.y*(1 - scaleFactor*1), startingScale.z*(1 + scaleFactor*1)), time).SetEase(Ease.InOutCubic));
		// Loops -1 repeats the sequence forever, and Yoyo plays it back and forth.
		animSeq.SetLoops(-1, LoopType.Yoyo);
		yield return new WaitForEndOfFrame();
	}
}
