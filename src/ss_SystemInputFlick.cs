using UnityEngine;

public class ss_SystemInputFlick : MonoBehaviour
{
}
