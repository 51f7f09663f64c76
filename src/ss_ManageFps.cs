using UnityEngine;

public class ss_ManageFps : MonoBehaviour
{
}
