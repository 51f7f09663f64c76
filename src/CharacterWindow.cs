using UnityEngine;

public class CharacterWindow : MonoBehaviour
{
}
