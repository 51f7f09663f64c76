using UnityEngine;

public class PazzleTensionGauge : MonoBehaviour
{
}
