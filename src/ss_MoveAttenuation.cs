using UnityEngine;

public class ss_MoveAttenuation : MonoBehaviour
{
}
