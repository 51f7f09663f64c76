// Stand-in for NGUI's UIDragCamera: a cell that drags its scroll camera while enabled.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
}
