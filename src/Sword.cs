/*
 * Holds a sword's team number, with -1 meaning no team.
 */
using UnityEngine;

public class Sword : MonoBehaviour
{
    public int teamNumber = -1;
    void Start()
    {
    }
}
