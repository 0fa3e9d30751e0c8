using UnityEngine;

/// <summary>
/// Counter-rotates this sprite against a "Husband" object.
/// </summary>
public class HusbandSpriteController : MonoBehaviour
{
    private GameObject parentRotation;
    // Use this for initialization
    void Start()
    {
        parentRotation = GameObject.FindGameObjectWithTag("Husband");
    }

    // Update is called once per frame
    void Update()
    {
        transform.eulerAngles = new Vector3(0, 0, -parentRotation.transform.eulerAngles.z);
    }
}
