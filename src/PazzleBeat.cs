using UnityEngine;

public class PazzleBeat : MonoBehaviour
{
}
