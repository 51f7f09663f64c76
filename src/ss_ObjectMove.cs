using UnityEngine;

public class ss_ObjectMove : MonoBehaviour
{
}
