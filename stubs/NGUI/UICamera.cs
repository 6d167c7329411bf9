// Stands in for NGUI's UICamera: the touch dispatcher; only its selected object is kept (null: nothing selected).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static GameObject selectedObject { get; set; }
}
