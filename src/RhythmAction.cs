using UnityEngine;

public class RhythmAction : MonoBehaviour
{
}
