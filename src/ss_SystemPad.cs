using UnityEngine;

public class ss_SystemPad : MonoBehaviour
{
}
