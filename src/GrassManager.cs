using UnityEngine;

/// <summary>
/// The range's ground condition: its look (the ground's material) and how far a landing ball
/// rolls on it.
/// </summary>
public class GrassManager : MonoBehaviour
{
    public static GrassManager instance;

    public Renderer ground;
    public Material normalMaterial;
    public Material softMaterial;
    public Material firmMaterial;

    /// <summary>
    /// Part of the landing speed along the ground that the first bounce keeps.
    /// </summary>
    public float bounceFactor = 0.65f;
    /// <summary>
    /// How fast a slowly rolling ball slows down, m/s per second.
    /// </summary>
    public float rollDeceleration = 0.7f;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// "SOFT", "FIRM", or anything else for a normal ground.
    /// </summary>
    public void ChangeMaterial(string newCondition)
    {
        Material material;
        switch (newCondition.ToUpper())
        {
            case "SOFT":
                material = softMaterial;
                bounceFactor = 0.5f;
                rollDeceleration = 1.6f;
                break;
            case "FIRM":
                material = firmMaterial;
                bounceFactor = 0.75f;
                rollDeceleration = 0.4f;
                break;
            default:
                material = normalMaterial;
                bounceFactor = 0.65f;
                rollDeceleration = 0.7f;
                break;
        }

        if (material != null)
        {
            ground.material = material;
        }
    }
}
