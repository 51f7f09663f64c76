using UnityEngine;

public class ss_NguiSpriteAnimFixed : MonoBehaviour
{
}
