using UnityEngine;

public class ss_ManageValueCounter : MonoBehaviour
{
}
