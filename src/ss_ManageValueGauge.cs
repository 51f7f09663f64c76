using UnityEngine;

public class ss_ManageValueGauge : MonoBehaviour
{
}
