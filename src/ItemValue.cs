using UnityEngine;

// The nitro a pickup gives, in percent of the bar.
public class ItemValue : MonoBehaviour
{
    public int Value;
}
