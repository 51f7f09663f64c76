using UnityEngine;

public class ss_NguiSpriteLocus : MonoBehaviour
{
}
