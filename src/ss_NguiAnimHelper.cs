using UnityEngine;

public class ss_NguiAnimHelper : MonoBehaviour
{
}
