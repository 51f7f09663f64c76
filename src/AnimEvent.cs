using UnityEngine;

public class AnimEvent : MonoBehaviour
{
}
