/*
 * At start, gives the object a random HSV colour on its own material instance.
 */
using UnityEngine;

public class RandomColor : MonoBehaviour
{
	void Start() {
      GetComponent<MeshRenderer>().material.color = Random.ColorHSV();
  }
}
