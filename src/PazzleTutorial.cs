using UnityEngine;

public class PazzleTutorial : MonoBehaviour
{
}
