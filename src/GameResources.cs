using UnityEngine;

/// <summary>
/// Holds the prefabs, sprites and materials shared by the game's scenes.
/// </summary>
public class GameResources : MonoBehaviour
{
    public static GameResources Instance;

    public GameObject fireBall, sphereArmor;                    //gift pickups
    public GameObject FireBallEffect, sphereArmorEffect;        //cast spells
    public Sprite fireBallImage, sphereArmorImage;
    public Material playerVisibleMat, playerTransparentMat, playerInvisibleMat, plantsInvisibleMat;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this.gameObject);
    }
}
