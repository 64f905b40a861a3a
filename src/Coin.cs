/*
 * Moves the coin each physics step relative to a target: a push moves it briefly with the x part
 * of its heading to the target flipped, while a pull moves it straight toward the target until
 * something else stops it.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    // Target
    public Transform targetTransform;
    public float speed = 10f;

    // Moves
    public bool isMovePush;
    public bool isMovePull;
    float startTime;

    void Start()
    {
        startTime = Time.time;
    }

    void FixedUpdate()
    {
        if (!targetTransform)
            return;

        if (isMovePush)
        {
            Vector3 directionToGo = (targetTransform.position - transform.position).normalized;
            // Reflecting off Vector3.right flips only x, so direction (0.6, 0.8, 0) becomes (-0.6,
            // 0.8, 0).
            directionToGo = Vector3.Reflect(directionToGo, Vector3.right);

            transform.position += directionToGo * Time.fixedDeltaTime * speed;

            // Measured from Start, so the push stops once 0.2 seconds have passed since then.
            if (Time.time - startTime > 0.2f)
            {
                isMovePush = false;
                this.enabled = false;
            }
        }
        else if (isMovePull)
        {
            Vector3 directionToGo = (targetTransform.position - transform.position).normalized;

            transform.position += directionToGo * Time.fixedDeltaTime * speed;
        }
    }
}
